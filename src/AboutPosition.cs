/*
 * Each frame, pins this object near the top-right corner of the main stereo camera's view at the
 * zero-parallax depth. Its scale follows that depth, and both shrink by 0.78 in the Star camera
 * state.
 */
using UnityEngine;

public class AboutPosition : MonoBehaviour {
    public SuperDStereoCamera superDCamera;


    void Start() {

    }

    // Update is called once per frame
    void Update() {
        float zeroParallax = superDCamera.zeroParallax;
        // Scale is 1 when zeroParallax is 40; at 56 it is 1.4.
        float scale = superDCamera.zeroParallax / 40;

        if (CameraManager.state == CameraManager.CState.Star) {
            zeroParallax *= 0.78f;
            scale *= 0.78f;
        }

        transform.position = SuperDStereoCamera.MainSuperdCamera.ScreenToWorldPoint(new Vector3(Screen.width * 0.96f, Screen.height * 0.95f, zeroParallax));


        transform.localScale = new Vector3(scale, scale, scale);
    }
}
