using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The full-screen fade on the "Fade" object, which DontDestroy keeps across scenes.
/// </summary>
public class FadeIn : MonoBehaviour {

	public static FadeIn Instance;

	private void Awake () {
		// The menu scene makes a new Fade each time it loads; the one already kept stays.
		if(Instance!=null){
			Destroy(gameObject);
			return;
		}
		Instance=this;
	}

	/// <summary>
	/// Fades to black over the given seconds, then back. With isHold it stays black until the
	/// scene has changed, so the change is hidden.
	/// </summary>
	public void FadeTransition(bool isHold, float time){
		StartCoroutine(Fade(isHold,time));
	}

	IEnumerator Fade(bool isHold, float time){
		string nScene=SceneManager.GetActiveScene().name;
		for(float t=0;t<time;t+=Time.deltaTime){
			SetAlpha(t/time);
			yield return null;
		}
		SetAlpha(1);
		while(isHold && SceneManager.GetActiveScene().name==nScene){
			yield return null;
		}
		for(float t=time;t>0;t-=Time.deltaTime){
			SetAlpha(t/time);
			yield return null;
		}
		SetAlpha(0);
	}

	void SetAlpha(float alpha){
		GetComponent<Image>().color=new Color(0,0,0,alpha);
	}
}
