/*
 * Scrolls the child background tiles left at a speed that follows the selected car's horizontal
 * velocity, and recycles each tile that leaves the left edge to just past its neighbour.
 */
using UnityEngine;

public class BgScroll : MonoBehaviour {
    [SerializeField]
    private GameObject PlayerRoot;
    private GameObject mPlayer;

    private float mPlyrSpeed;

    // Use this for initialization
    void Start () {
        mPlayer = PlayerRoot.transform.GetChild(CarShop.CarSel).gameObject;
        for (int i = 0; i < transform.childCount; i++)
        {
            // Lays the tiles out 12.8 units apart, for example 0, 12.8 and 25.6 for three
            // children.
            transform.GetChild(i).localPosition =
                new Vector2(i * 12.8f, transform.GetChild(i).localPosition.y);
        }
        mPlyrSpeed = mPlayer.GetComponent<Rigidbody2D>().velocity.x;
    }
	
	// Update is called once per frame
	void Update () {
        if (GameUi.Scr == GameUi.GameScr.GamePlay)
        {
            // Eases toward a thousandth of the car's x velocity, so 20 units per second gives a
            // shift of 0.02 per frame.
            mPlyrSpeed = Mathf.Lerp(mPlyrSpeed,
                mPlayer.GetComponent<Rigidbody2D>().velocity.x*0.001f,Time.deltaTime*4);

            for (int i = 0; i < transform.childCount; i++)
            {
                Vector2 nPos = transform.GetChild(i).localPosition;

                if (nPos.x < -10.76f)
                {
                    // The wrapped tile goes 12.8 past the previous sibling, and child 0 goes past
                    // the last child, so the tiles stay in a loop.
                    nPos = transform.GetChild((i == 0) ? transform.childCount - 1 : i - 1).localPosition;
                    nPos.x += 12.8f;
                    transform.GetChild(i).localPosition = nPos;
                }

                nPos.x -= mPlyrSpeed;
                transform.GetChild(i).localPosition = nPos;
            }
        }
    }
}
