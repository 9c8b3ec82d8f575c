using UnityEngine;

/// <summary>
/// The detail view: one child model a planet, in Solar's order. It shows the selected model, turns
/// it by drags and flips, and opens the info panel once the camera has arrived.
/// </summary>
public class StarDetailControl : MonoBehaviour {
    public float swipAngle = 90f;

    private Camera mCamera;
    private int mCurrentPosition;
    private Transform mCurrentStar;
    private bool isIntroShown;
    private float mLastSwipValue;
    private bool isSwipAboutUp;

    public void setCurrentPosition(Camera camera, int position) {
        mCamera = camera;
        mCurrentPosition = position;
        for (int i = 0; i < transform.childCount; i++) {
            transform.GetChild(i).gameObject.SetActive(i == position);
        }
        mCurrentStar = transform.GetChild(position);
    }

    // Drag deltas are divided by 3 to give degrees, as in the SOLAR view.
    public void slowFlip(double x, double y) {
        rotateStar(mCamera.transform.up, (float)x / 3);
        rotateStar(mCamera.transform.right, (float)y / 3);
    }

    // Flips 1 and 2 spin the model about the camera's up axis, 3 and 4 about its right axis.
    public void Swip(bool isTouch, int dir) {
        if (dir < 1 || dir > 4) return;
        mLastSwipValue = 0;
        float to = (dir == 1 || dir == 3) ? -swipAngle : swipAngle;
        isSwipAboutUp = dir <= 2;
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", to, "time", 0.5F, "onupdate", "swipStar", "onupdatetarget", gameObject, "easetype", iTween.EaseType.easeOutExpo));
    }

    // Turns by the step since the previous value, so a spin turns by its target.
    private void swipStar(float theValue) {
        rotateStar(isSwipAboutUp ? mCamera.transform.up : mCamera.transform.right, theValue - mLastSwipValue);
        mLastSwipValue = theValue;
    }

    private void rotateStar(Vector3 axis, float angle) {
        mCurrentStar.Rotate(axis * angle, Space.World);
    }

    // Called every frame once the camera has arrived; the panel opens once a visit, as soon as the
    // records are loaded.
    public void OnCameraAnimatorEnd() {
        if (isIntroShown || UICtrl.Singleton.dataList.Count <= mCurrentPosition) return;
        isIntroShown = true;
        UICtrl.Singleton.enterIntro(UICtrl.Singleton.getData(mCurrentPosition).chineseName);
    }

    void OnDisable() {
        if (isIntroShown) {
            isIntroShown = false;
            UICtrl.Singleton.closeIntor();
        }
    }
}
