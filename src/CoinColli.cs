/*
 * Handles a coin or fuel pickup: fuel pickups publish their position to CarLogic so the HUD can
 * show the distance, and a pickup collected during a live run adds a coin or fuel, plays a sound
 * and removes its parent after the animation.
 */
using UnityEngine;

public class CoinColli : MonoBehaviour {

	[SerializeField] private AudioClip mAudioClip1,mAudioClip2,mAudioClip3;
	private AudioSource mSource;

	void Start () {
		mSource=gameObject.AddComponent<AudioSource>();

		if(transform.gameObject.tag=="Fuel"){
			CarLogic.isPetrolTaken=true;
			CarLogic.mPetrolPos=transform.position;
		}
	}

	void OnTriggerEnter2D(Collider2D coll) {
		if(CarLogic.mCrash==0 && GameUi.Scr==GameUi.GameScr.GamePlay){
			if(coll.tag=="Road"){
				// Touching the road removes the Rigidbody2D, so the falling pickup stops where it
				// lands.
				Destroy(transform.GetComponent<Rigidbody2D>());
			}else{
				// A playing parent animation means the pickup was already collected, which stops
				// it being counted twice.
				if(!transform.GetComponentInParent<Animation>().isPlaying){
						if(transform.gameObject.tag=="Fuel"){
							CarLogic.mFuel+=12;
							CarLogic.isPetrolTaken=false;
							if(GameUi.isSound){mSource.PlayOneShot(mAudioClip1);}
						}else{
							if(GameUi.isSound){
								if(Random.Range(0,2)==0){
									mSource.PlayOneShot(mAudioClip2);
								}else{
									mSource.PlayOneShot(mAudioClip3);
								}
							}
							CarLogic.mCoinCollect+=1;
						}
				}
				transform.GetComponentInParent<Animation>().Play();
				Destroy(transform.parent.gameObject,4);
			}
		}
	}

	void Update () {
		if(transform.gameObject.tag=="Fuel"){
			CarLogic.mPetrolPos=transform.position;
		}
	}
}
