/*
 * Tilts the object toward the mouse each frame by adding a smoothed rotation to the local rotation
 * captured in Start, which must run before Update reads mStart.
 */
using UnityEngine;

// Simple tilting window / object based on mouse position

public class TiltWindow : MonoBehaviour
{
    private Transform mTrans;
    private Quaternion mStart;
    public Vector2 range = new Vector2(5f, 3f);
    private Vector2 mRot = Vector2.zero;

    void Start()
    {
        mTrans = transform;
        mStart = mTrans.localRotation;
    }

    void Update()
    {
        Vector3 mp = Input.mousePosition;
        float halfWidth = Screen.width * 0.5f;
        float halfHeight = Screen.height * 0.5f;
        // The cursor at screen centre gives 0 and at either edge gives ±1, and positions outside
        // the window are clamped.
        float x = Mathf.Clamp((mp.x - halfWidth) / halfWidth, -1f, 1f);
        float y = Mathf.Clamp((mp.y - halfHeight) / halfHeight, -1f, 1f);
        mRot = Vector2.Lerp(mRot, new Vector2(x, y), Time.deltaTime * 5f);

        mTrans.localRotation = mStart * Quaternion.Euler(-mRot.y * range.y, mRot.x * range.x, 0f);
    }
}
