using UnityEngine;

/// <summary>
/// On the main camera: tells the other scripts whether a star is in view and how far it is, and
/// brings the About label back when the About screen closes.
/// </summary>
public class CameraManager : MonoBehaviour {
    public enum CState { Solar, Star }

    public static CameraManager Singleton;
    public static CState state;
    public static float distanceToStar;

    public Transform starDetail;
    public GameObject aboutLabel;

    void Awake() {
        Singleton = this;
    }

    void Update() {
        state = CameraController.mState == CameraController.State.FOCUS_DETAIL ? CState.Star : CState.Solar;
        distanceToStar = Vector3.Distance(transform.position, starDetail.position);
    }

    public void OnCloseAbout() {
        aboutLabel.SetActive(true);
    }
}
