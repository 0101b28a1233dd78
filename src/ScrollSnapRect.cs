using UnityEngine;

/// <summary>
/// The shop's scroll view. Its child 0 is the content, holding one page per car laid out a page
/// width apart; the content is eased to the page nearest its position.
/// </summary>
public class ScrollSnapRect : MonoBehaviour {

	[SerializeField] private float mSnapSpeed=10f;

	/// <summary>
	/// The content moves left to show later pages, so page n sits at x = -n * page width.
	/// </summary>
	public int CurrentPage(){
		Transform nContent=transform.GetChild(0);
		return Mathf.Clamp(Mathf.RoundToInt(-nContent.localPosition.x/PageWidth()),0,nContent.childCount-1);
	}

	private void Update () {
		Vector2 nPos=transform.GetChild(0).localPosition;
		nPos.x=Mathf.Lerp(nPos.x,-CurrentPage()*PageWidth(),Time.deltaTime*mSnapSpeed);
		transform.GetChild(0).localPosition=nPos;
	}

	float PageWidth(){
		Transform nContent=transform.GetChild(0);
		return nContent.GetChild(1).localPosition.x-nContent.GetChild(0).localPosition.x;
	}
}
