/*
 * Keeps a batch of pickups ahead of the chosen car: during gameplay, whenever this object has no
 * children, it spawns 2 to 4 coins, 1 unit apart, starting 30 units ahead of the car at height 15.
 */
using UnityEngine;

public class CoinGen : MonoBehaviour {

	[SerializeField] private GameObject mPlayerRoot;
	[SerializeField] private GameObject mCoin;
	private GameObject mPlayer;

	void Start () {
		mPlayer=mPlayerRoot.transform.GetChild(CarShop.CarSel).gameObject;
	}
	
	void Update () {
		// CoinColli destroys each collected coin's parent, which empties this object and triggers
		// the next batch.
		if(GameUi.Scr==GameUi.GameScr.GamePlay && transform.childCount==0){
			CreateCoin();
		}
	}

	void CreateCoin(){
		int rnd=Random.Range(2, 5);		
		for(int i=0;i<rnd;i++){
			Vector3 pos=mPlayer.transform.position;
			pos.x=pos.x+30f+i;
			pos.z=2;
			pos.y=15;
			GameObject mGameObject=Instantiate(mCoin,new Vector3(0,0,0),Quaternion.identity);
			mGameObject.transform.GetChild(0).transform.localPosition=pos;
			mGameObject.transform.SetParent(transform);
		}
	}
}
