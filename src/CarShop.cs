/*
 * Runs the car selection screen and holds the car stats, prices and upgrade counts that CarLogic
 * reads during a run, all as static arrays indexed by car number. Update follows the snap-scroll
 * page to pick the shown car and toggles the price tag, lock icons and upgrade panel. OnClick buys
 * or starts the shown car, OnClickUpgrade buys stat upgrades, and each purchase saves the changed
 * values to PlayerPrefs. A price of 0 in CarPrize marks a car as owned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CarShop : MonoBehaviour {

	public static int CarSel=0;
	public static int[] CarPrize={0,7500,12000,20000}; //main,sports,muscle,supercar
	public static int[] mMaxSpd={1500,1800,2000,2500}; 
	public static int[] ENGINE={15000,18000,20000,25000}; //acc	
	public static float[] GRIP={1,1.2f,1.5f,1.8f};
	public static float[] SUS={0.02f,0.05f,0.08f,0.1f};
	public static float[] AWR={-0.1f,-0.1f,-0.1f,-0.1f};

	/// <summary>
	/// Upgrade price per car (row) and upgrade type (column): 0 engine, 1 grip, 2 suspension, 3
	/// centre of mass, matching the cases in OnClickUpgrade.
	/// </summary>
	public static int[,] UpGradePrize= {{1000,1250,1500,700},{1000,1250,1500,750},{1000,1250,1500,800},{1000,1250,1500,850}};

	public static int[,] CarBest=new int[4,4]; //world,carno
	/// <summary>
	/// Upgrade purchases per car and type; counts 0 to 9 allow another purchase, and above 9 the
	/// button shows Full.
	/// </summary>
	public static int[,] UpdateCnt=new int[4,4];

	public static int mWorldNo = 0;
	public static int[] WorldPrize={0,2500,6000,10000};

	private int mSelNo;
	[SerializeField] private GameObject mCar;
	private GameObject mCarUpgrade;

	[SerializeField] private Button mBtn_Play;
	[SerializeField] private Sprite mBuyImg,mPlayImg;

	[SerializeField] private AudioClip mClickClip,mBuyClip,mPlayClip;
	private AudioSource mSource;

	private void Start () {
		mSelNo=0;
		mCarUpgrade=transform.GetChild(transform.childCount-1).gameObject;
		mSource=gameObject.AddComponent<AudioSource>();
	}

	private void Update() {
		// mSelNo follows the scroll page each frame, so it is also the car that the buttons act
		// on.
		mSelNo=transform.GetChild(1).GetComponent<ScrollSnapRect>().CurrentPage();

		transform.GetChild(5).gameObject.SetActive((CarPrize[mSelNo]>0));
		transform.GetChild(5).GetChild(0).GetComponent<Text>().text=CarPrize[mSelNo]+string.Empty;

		mBtn_Play.GetComponent<Image>().sprite=CarPrize[mSelNo]>0? mBuyImg:mPlayImg;

		for(int i=0;i<mCar.transform.childCount;i++){
			// Child 4 of each car card stays visible while that car is unowned.
			mCar.transform.GetChild(i).GetChild(4).gameObject.SetActive((CarPrize[i]>0));
		}

		mCarUpgrade.SetActive(CarPrize[mSelNo]==0);

		for(int i=0;i<mCarUpgrade.transform.childCount;i++){
			mCarUpgrade.transform.GetChild(i).GetChild(2).GetChild(0).GetComponent<Text>().text=(UpdateCnt[mSelNo,i]>9)?"Full":UpGradePrize[mSelNo,i]+string.Empty;
		}
	}

	public void OnClick(string str){
		if(str=="PlayBuy"){
			// An owned car becomes CarSel, and the game scene loads after the fade.
			if(CarPrize[mSelNo]==0){	CarSel=mSelNo;	GetComponentInParent<GameUi>().PlayStart();	StartCoroutine(LoadScene()); 
			}else if(CarLogic.mTotalCoin>=CarPrize[mSelNo]){
				PlayClip(mBuyClip);
				CarLogic.mTotalCoin-=CarPrize[mSelNo];
				CarPrize[mSelNo]=0;		
				CarSel=mSelNo;
				PlayerPrefs.SetInt("TotalCoin", CarLogic.mTotalCoin);
				PlayerPrefs.SetInt("CarPrize"+CarSel, CarPrize[mSelNo]);
			}else{ GameUi.isVideoShow=true;
			}
		}
	}

	public void OnClickUpgrade(int no){
		// Upgrading an owned car also selects it for the next run.
		if(CarPrize[mSelNo]==0){ CarSel=mSelNo; }
		if(CarPrize[mSelNo]==0 && CarLogic.mTotalCoin>=UpGradePrize[CarSel,no]){
			// The coin check comes first, so a full upgrade with too few coins still sets
			// isVideoShow, while a full upgrade with enough coins only plays the click.
			bool isFull=UpdateCnt[CarSel,no]>9;
			switch(no){
				case 0:
					if(UpdateCnt[CarSel,0]<=9){
						CarLogic.mTotalCoin-=UpGradePrize[CarSel,no];
						// Ten engine purchases add 6500 torque, taking 15000 to 21500.
						ENGINE[CarSel]+=650;
						PlayerPrefs.SetInt("ENGINE"+CarSel,ENGINE[CarSel]);
						UpdateCnt[CarSel, 0]++;
						PlayClip(mBuyClip);
					}else{
						PlayClip(mClickClip);
					}
				break;
				case 1:
					if(UpdateCnt[CarSel,1]<=9){
						CarLogic.mTotalCoin-=UpGradePrize[CarSel,no];
						GRIP[CarSel]+=0.1f;
						PlayerPrefs.SetFloat("GRIP"+CarSel,GRIP[CarSel]);
						UpdateCnt[CarSel, 1]++;
						PlayClip(mBuyClip);
					}else{
						PlayClip(mClickClip);
					}
				break;
				case 2:
					if(UpdateCnt[CarSel,2]<=9){
						CarLogic.mTotalCoin-=UpGradePrize[CarSel,no];
						SUS[CarSel]+=0.01f;
						PlayerPrefs.SetFloat("SUS"+CarSel,SUS[CarSel]);
						UpdateCnt[CarSel, 2]++;
						PlayClip(mBuyClip);
					}else{
						PlayClip(mClickClip);
					}
				break;
				case 3:
					if(UpdateCnt[CarSel,3]<=9){
						CarLogic.mTotalCoin-=UpGradePrize[CarSel,no];
						// Ten purchases take AWR from -0.1 to -1.0.
						AWR[CarSel]-=0.09f;
						PlayerPrefs.SetFloat("AWR"+CarSel,AWR[CarSel]);
						UpdateCnt[CarSel, 3]++;
						PlayClip(mBuyClip);
					}else{
						PlayClip(mClickClip);
					}
				break;
			}

			// Each purchase raises that upgrade's price by 100 plus its index plus 1, for example
			// engine 1000 becomes 1101. A tap on a "Full" upgrade buys nothing and leaves it.
			if(!isFull){
				UpGradePrize[CarSel,no]+=100+(no+1);
				PlayerPrefs.SetInt(CarSel+"UpGradePrize"+no, UpGradePrize[CarSel,no]);
			}
			PlayerPrefs.SetInt(CarSel+"UpdateCnt"+no, UpdateCnt[CarSel,no]);
			PlayerPrefs.SetInt("TotalCoin", CarLogic.mTotalCoin);
		}else{ GameUi.isVideoShow=true;	}
	}

	void PlayClip(AudioClip clip){
		if(GameUi.isSound){
			mSource.PlayOneShot(clip);
		}
	}

	public void PlayClip(){
		if(GameUi.isSound){
			mSource.PlayOneShot(mPlayClip);
		}
	}

	IEnumerator LoadScene(){
		// The 1.2-second fade runs inside the 2-second wait before the scene load.
		FadeIn.Instance.FadeTransition(true, 1.2f);
		yield return new WaitForSeconds(2);
		SceneManager.LoadScene("GamePlay");
		GameUi.Scr=GameUi.GameScr.GamePlay;
	}
}
