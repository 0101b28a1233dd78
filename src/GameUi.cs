using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On the menu scene's Canvas, above the shop. It holds which screen the game is on, reads the
/// saved progress back, starts the ads and runs the menu's own panels and buttons.
/// </summary>
public class GameUi : MonoBehaviour {

	public enum GameScr { Menu, GamePlay, GameOver }
	public static GameScr Scr=GameScr.Menu;
	public static bool isSound=true, isVideoShow;

	[SerializeField] private Text mTotalCoinTxt,mDisTxt,mCoinTxt;
	[SerializeField] private GameObject mGameOver,mVideoOffer;
	[SerializeField] private CarShop mShop;

	/// <summary>
	/// Reads back what CarShop and CarLogic save, under their keys; a missing key keeps the value
	/// the game starts with.
	/// </summary>
	private void Start () {
		CarLogic.mTotalCoin=PlayerPrefs.GetInt("TotalCoin",CarLogic.mTotalCoin);
		for(int i=0;i<4;i++){
			CarShop.CarPrize[i]=PlayerPrefs.GetInt("CarPrize"+i,CarShop.CarPrize[i]);
			CarShop.ENGINE[i]=PlayerPrefs.GetInt("ENGINE"+i,CarShop.ENGINE[i]);
			CarShop.GRIP[i]=PlayerPrefs.GetFloat("GRIP"+i,CarShop.GRIP[i]);
			CarShop.SUS[i]=PlayerPrefs.GetFloat("SUS"+i,CarShop.SUS[i]);
			CarShop.AWR[i]=PlayerPrefs.GetFloat("AWR"+i,CarShop.AWR[i]);
			CarLogic.mWorldBest[i]=PlayerPrefs.GetInt("WorldBest"+i,CarLogic.mWorldBest[i]);
			for(int j=0;j<4;j++){
				CarShop.UpGradePrize[i,j]=PlayerPrefs.GetInt(i+"UpGradePrize"+j,CarShop.UpGradePrize[i,j]);
				CarShop.UpdateCnt[i,j]=PlayerPrefs.GetInt(i+"UpdateCnt"+j,CarShop.UpdateCnt[i,j]);
				// CarBest is indexed [world, car], as CarLogic saves it.
				CarShop.CarBest[i,j]=PlayerPrefs.GetInt(i+"CarBest"+j,CarShop.CarBest[i,j]);
			}
		}

		AdManager.Instance.Init();
		AdManager.Instance.LoadBanner();
		AdManager.Instance.ShowBanner();
		AdManager.Instance.LoadInterstitial();
		AdManager.Instance.LoadRewardVideo();
	}

	private void Update () {
		mTotalCoinTxt.text=CarLogic.mTotalCoin+string.Empty;

		mGameOver.SetActive(Scr==GameScr.GameOver);
		mDisTxt.text=CarLogic.mCurDis.ToString("f0")+" M";
		mCoinTxt.text=CarLogic.mCoinCollect+string.Empty;

		mVideoOffer.SetActive(isVideoShow);
	}

	public void OnClick(string str){
		switch(str){
			case "Video":	AdManager.Instance.ShowRewardVideo();	break;
			case "NoVideo":	isVideoShow=false;	break;
			case "Home":	Scr=GameScr.Menu;	break;
			case "Sound":	isSound=!isSound;	break;
		}
	}

	/// <summary>
	/// Called by the shop as a run starts: the shop's play clip (when sound is on) and no banner
	/// during the run.
	/// </summary>
	public void PlayStart(){
		mShop.PlayClip();
		AdManager.Instance.HideBanner();
	}
}
