/*
 * Follows the selected car with a smoothed offset and zooms the orthographic camera according to
 * the car's height. At start it asks for a 1280x720 fullscreen resolution and sizes the view to
 * that aspect. Each frame it also reapplies a 60 fps target.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public GameObject mPlayerRoot;
    private GameObject mPlayer;

    [SerializeField]
    private Vector2 oFfset = Vector2.zero;
    public float offsetSmoothing;

    private Vector3 mPos;
    int mTargetRate = 60;

    // Use this for initialization
    void Start()
    {
        mPlayer = mPlayerRoot.transform.GetChild(CarShop.CarSel).gameObject;
        SetScreen();
    }

    void LateUpdate()
    {

    }

    void Update()
    {
        // Reapplied every frame so a frame rate changed elsewhere is set back to 60.
        if (Application.targetFrameRate != mTargetRate)
        {
            Application.targetFrameRate = mTargetRate;
        }

        // Zoom is six times the ratio of (CarPos.y − 2) to the car's y, clamped to 4–6.5. For
        // example, CarPos.y 8 with the car at y 6 gives 6.
        float nSz = Mathf.Abs((mPlayer.GetComponent<CarLogic>().CarPos.y - 2) / mPlayer.transform.position.y);
        nSz *= 6;
        if (nSz < 4)
        {
            nSz = 4;
        }
        if (nSz >= 6.5f)
        {
            nSz = 6.5f;
        }

        mPos = new Vector3(mPlayer.transform.position.x + oFfset.x, mPlayer.transform.position.y + oFfset.y,
                            transform.position.z);
        transform.position = Vector3.Lerp(transform.position,
                                          mPos,
                                          offsetSmoothing * Time.deltaTime);
        Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, nSz, Time.deltaTime*2);
    }

    private void SetScreen()
    {
        mTargetRate = 60;
        QualitySettings.vSyncCount = 0;
        float width = 1280.0f;
        float height = 720.0f;
        Screen.SetResolution((int)width, (int)height, true);
        int PTM_RATIO = 100;
        float desiredRatio = width / height;
        float currentRatio = (float)Screen.width / (float)Screen.height;

        if (currentRatio >= desiredRatio)
        {
            // 720 / 2 / 100 gives a half-height of 3.6 units.
            Camera.main.orthographicSize = height / 2 / PTM_RATIO;
        }
        else
        {
            // A narrower screen enlarges the view. At 4:3, 1.778 / 1.333 ≈ 1.333, which gives a
            // size of 4.8 so the full width stays visible.
            float diffRatio = desiredRatio / currentRatio;
            Camera.main.orthographicSize = height / 2 / PTM_RATIO * diffRatio;
        }
    }
}
