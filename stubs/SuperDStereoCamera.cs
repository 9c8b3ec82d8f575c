// Stand-in for the stereo camera of the display's SDK (a renderer, not rebuilt): it holds the stereo
// settings and passes the field of view on to the Camera beside it; nothing is drawn.
using UnityEngine;

public class SuperDStereoCamera : MonoBehaviour {
    public static Camera MainSuperdCamera;
    public float zeroParallax;
    public float separation;

    public float fieldOfView => getCamera().fieldOfView;

    void Awake() {
        MainSuperdCamera = getCamera();
    }

    public Camera getCamera() => GetComponent<Camera>();

    public void SetFieldOfView(float fieldOfView) => getCamera().fieldOfView = fieldOfView;

    public void setZeroParallaxAndSeperation(float zeroParallax, float separation) {
        this.zeroParallax = zeroParallax;
        this.separation = separation;
    }
}
