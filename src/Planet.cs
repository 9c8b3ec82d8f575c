using UnityEngine;

/// <summary>
/// A planet under Solar: it orbits the origin about the up axis while the camera is in SOLAR and
/// holds still in the other states, so the selection row stays where it was set.
/// </summary>
public class Planet : MonoBehaviour {
    // Degrees a second.
    public float speed = 10f;

    private CameraController.State mState = CameraController.State.SOLAR;

    public void changeState(CameraController.State state) {
        mState = state;
    }

    void Update() {
        if (mState == CameraController.State.SOLAR) {
            transform.RotateAround(Vector3.zero, Vector3.up, speed * Time.deltaTime);
        }
    }
}
