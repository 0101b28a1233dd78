using UnityEngine;

/// <summary>
/// On the play scene's PlayerRoot, the parent of the cars: it shows the car chosen in the shop and
/// plays the level's sounds.
/// </summary>
public class SetLevel : MonoBehaviour {

	[SerializeField] private AudioClip mThemeClip,mCarBgClip,mLowClip,mManClip;
	private AudioSource mTheme,mCarBg,mLow;

	/// <summary>
	/// The sources come first, because activating the car runs its OnEnable, which plays the theme
	/// and the engine sound.
	/// </summary>
	private void Awake () {
		mTheme=gameObject.AddComponent<AudioSource>();
		mCarBg=gameObject.AddComponent<AudioSource>();
		mLow=gameObject.AddComponent<AudioSource>();

		for(int i=0;i<transform.childCount;i++){
			transform.GetChild(i).gameObject.SetActive(i==CarShop.CarSel);
		}
	}

	public void PlayTheme(){
		PlayLoop(mTheme,mThemeClip);
	}

	public void PlayCarBg(){
		PlayLoop(mCarBg,mCarBgClip);
	}

	public void PlayLow(bool isLow){
		if(!isLow){
			mLow.Stop();
		}else if(!mLow.isPlaying){
			PlayLoop(mLow,mLowClip);
		}
	}

	public void PlayMan(){
		if(GameUi.isSound){
			mTheme.PlayOneShot(mManClip);
		}
	}

	public void StopBg(){
		mTheme.Stop();
		mCarBg.Stop();
		mLow.Stop();
	}

	void PlayLoop(AudioSource source, AudioClip clip){
		if(GameUi.isSound){
			source.clip=clip;
			source.loop=true;
			source.Play();
		}
	}
}
