/*
 * Moves the camera through three views: the whole system (SOLAR), choosing a planet (FOCUS_OPER),
 * and one body up close (FOCUS_DETAIL). Remote handlers for click, back and flips call
 * changeState, which shows or hides scene objects and passes the new state to each Planet. Update
 * then eases the camera every frame toward the pose, field of view and stereo settings of the
 * current state, as captured in Start. Each assignment to mState also reports the state name to
 * the Android activity. Flips in SOLAR run as iTween value animations whose update callbacks
 * rotate the camera around the world origin.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CameraController : MonoBehaviour {

    public GameObject Solar;
    /// <summary>
    /// Direct children of Solar, in hierarchy order, filled in Start; mCurrentSelectPlanet indexes
    /// into this list.
    /// </summary>
    private ArrayList mPlanetList;
	public GameObject RoundLine;
	public GameObject starDetail;
	public GameObject mStarList;
	private StarDetailControl mStarDetailControl;
    private SuperDStereoCamera mSuperDStereoCamera;


	private Transform mtransform;
	
	private bool isRotateCamY;
	private int stepCamY;
	private bool isUp;

    private float moveStep = 0.12F;

    float speed = 0.6f;

    /// <summary>
    /// Per-second rate for the FOCUS_DETAIL position and field-of-view lerps; it is multiplied by
    /// deltaTime, so 5 at 60 fps closes about a twelfth of the gap each frame.
    /// </summary>
    public float damping = 5.0f;
    /// <summary>
    /// Same kind of rate, used only for the FOCUS_DETAIL rotation toward identity.
    /// </summary>
    public float rotationDamping = 10.0f;

    public float detailFieldOfView = 35f;

    //start map
    private Vector3 mStartCameraPosition;
    /// <summary>
    /// With the position above, these are the camera pose and field of view read in Start, which
    /// SOLAR eases back to.
    /// </summary>
    private Quaternion mStartRotation;
    private float mStartFiledView;

    //solar map
    private Vector3 mFocusOperCameraPosition;
    /// <summary>
    /// Copied from the CameraFocusOper scene object in Start before that object is destroyed;
    /// FOCUS_OPER eases toward them.
    /// </summary>
    private Quaternion mFocusOperRotation;
    private float mFocusOperFiledView;
    /// <summary>
    /// Selected planet index, kept in 0..8 by setSelectPlanet; it persists across state changes, so
    /// re-entering FOCUS_OPER raises the same planet again.
    /// </summary>
    private int mCurrentSelectPlanet = 0;

    public Canvas mDrawStarName;
    private ShowStarName mShowStarName;

    /// <summary>
    /// Degrees the camera turns about world up during one left or right flip in SOLAR.
    /// </summary>
    float flipSpeed = 32;

    public GameObject sunLight;
    public enum State { SOLAR, FOCUS_OPER, FOCUS_DETAIL, NONE }

    /// <summary>
    /// When true, Update sets smaller stereo separations for every state, right after the default
    /// ones.
    /// </summary>
    public static bool isInCellPhone = false;

    /// <summary>
    /// Android activity, looked up once on the first state report and then reused.
    /// </summary>
    private static AndroidJavaObject activity;

    private static State mPrivState;
    /// <summary>
    /// Static, so all instances share one state; the setter pushes every change to Java, including
    /// the first assignment in Start.
    /// </summary>
    public static State mState {
        get {
            return mPrivState;
        }
        set {
            mPrivState = value;
            sendCurrentStateToJava();
        }
    }

    /// <summary>
    /// The start pose is captured before anything moves the camera. CameraFocusOper must exist at
    /// this point, because GameObject.Find returns null otherwise and the next line would then
    /// throw.
    /// </summary>
    void Start() {
        mState = State.SOLAR;
        mShowStarName = mDrawStarName.GetComponent<ShowStarName>();

        mtransform = transform;

        mSuperDStereoCamera = GetComponent<SuperDStereoCamera>();
        mStartCameraPosition = mtransform.position;
        mStartRotation = mtransform.rotation;
        mStartFiledView = mSuperDStereoCamera.fieldOfView;

        GameObject cameraFocusOper = GameObject.Find("CameraFocusOper");

        mFocusOperCameraPosition = cameraFocusOper.transform.position;
        mFocusOperRotation = cameraFocusOper.transform.rotation;
        mFocusOperFiledView = cameraFocusOper.camera.fieldOfView;

        mStarDetailControl = starDetail.GetComponent<StarDetailControl>();
        starDetail.SetActive(false);
        Destroy(cameraFocusOper);
        int planetCount = Solar.transform.childCount;
        Debug.Log("mStartFiledView=" + mStartFiledView + ",mFocusOperFiledView=" + mFocusOperFiledView + ",planetCount=" + planetCount + "  " + (mtransform == null));

        mPlanetList = new ArrayList(planetCount);
        for (int i = 0; i < planetCount; i++) {
            Transform t = Solar.transform.GetChild(i);
            mPlanetList.Add(t);
        }
    }

    /// <summary>
    /// Set once the return to the SOLAR pose is within 1 unit; from then on Update stops steering
    /// the camera in SOLAR, so flips are not pulled back. The other states clear it so that the
    /// next return eases again.
    /// </summary>
    public bool isFinishFocusOperToSolor = false;
    /// <summary>
    /// Each branch lerps by a fraction of deltaTime per frame, so the camera approaches its target
    /// exponentially and never lands exactly; completion is detected with distance thresholds.
    /// </summary>
    void Update() {
        switch (mState) {
            case State.FOCUS_OPER:
                mtransform.position = Vector3.Lerp(mtransform.position, mFocusOperCameraPosition, Time.deltaTime);
                transform.rotation = Quaternion.Slerp(mtransform.rotation, mFocusOperRotation, Time.deltaTime);
                mSuperDStereoCamera.SetFieldOfView(Mathf.Lerp(mSuperDStereoCamera.fieldOfView, mFocusOperFiledView, Time.deltaTime));

                // Stereo settings are reapplied every frame while in this state; the phone branch
                // below overrides only the separation.
                mSuperDStereoCamera.setZeroParallaxAndSeperation(40, 0.4F);

                if (isInCellPhone) {
                    mSuperDStereoCamera.setZeroParallaxAndSeperation(40, 0.16F);
                }

                isFinishFocusOperToSolor = false;
                break;
            case State.SOLAR:

                // Before the threshold is reached, any rotation from flips would be undone by the
                // Slerp toward mStartRotation.
                if (!isFinishFocusOperToSolor) {
                    mtransform.position = Vector3.Lerp(mtransform.position, mStartCameraPosition, Time.deltaTime);
                    transform.rotation = Quaternion.Slerp(mtransform.rotation, mStartRotation, Time.deltaTime);
                    mSuperDStereoCamera.SetFieldOfView(Mathf.Lerp(mSuperDStereoCamera.fieldOfView, mStartFiledView, Time.deltaTime));
                    mSuperDStereoCamera.setZeroParallaxAndSeperation(56, 3F);
                    if (isInCellPhone) {
                        mSuperDStereoCamera.setZeroParallaxAndSeperation(56, 1.5F);
                    }
                    float dis = Vector3.Distance(mtransform.position, mStartCameraPosition);
                    Debug.Log("dis  " + dis);
                    if (dis <= 1) {
                        isFinishFocusOperToSolor = true;
                    }
                }
                break;
            case State.FOCUS_DETAIL:
                // The detail view sits at the world origin with identity rotation.
                transform.position = Vector3.Lerp(transform.position, Vector3.zero, damping * Time.deltaTime);
                transform.rotation = Quaternion.Slerp(mtransform.rotation, Quaternion.identity, Time.deltaTime * rotationDamping);
                mSuperDStereoCamera.SetFieldOfView(Mathf.Lerp(mSuperDStereoCamera.fieldOfView, detailFieldOfView, Time.deltaTime * damping));


                mSuperDStereoCamera.setZeroParallaxAndSeperation(28.2F, 2.65F);

                if (isInCellPhone) {
                    mSuperDStereoCamera.setZeroParallaxAndSeperation(28.2F, 1.3F);
                }
                // This fires on every frame the camera stays within 0.1 units of the origin, not
                // just once.
                if (Vector3.Distance(transform.position, Vector3.zero) <= 0.1F) {
                    mStarDetailControl.OnCameraAnimatorEnd();
                }
                isFinishFocusOperToSolor = false;
                break;
        }
    }

    /// <summary>
    /// Advances SOLAR to FOCUS_OPER to FOCUS_DETAIL; a click in FOCUS_DETAIL does nothing.
    /// </summary>
    internal void OnRemoteClick() {
        switch (mState) {
            case State.SOLAR:
                changeState(State.FOCUS_OPER);
                break;
            case State.FOCUS_DETAIL:
                break;
            case State.FOCUS_OPER:
                changeState(State.FOCUS_DETAIL);
                break;
        }
    }

    /// <summary>
    /// The order differs by state. From SOLAR it enters FOCUS_OPER first, which reselects the old
    /// planet, then selects position, and it stays in FOCUS_OPER. From FOCUS_OPER it selects first,
    /// so FOCUS_DETAIL opens on the requested planet. In FOCUS_DETAIL the request is ignored.
    /// </summary>
    public void openDetailOfStar(int position) {
        switch (mState) {
            case State.SOLAR:
                OnRemoteClick();
                setSelectPlanet(position);
                break;
            case State.FOCUS_OPER:
                setSelectPlanet(position);
                OnRemoteClick();
                break;
        }
    }
    
    /// <summary>
    /// mState is assigned first, so Java hears of the change before the scene objects are toggled
    /// and before each child with a Planet component gets the new state.
    /// </summary>
    private void changeState(State state) {
        Debug.Log("changeState state=" + state);
        mState = state;
        switch (state) {
            case State.SOLAR:
                removeSelect();
                sunLight.SetActive(true);
                break;
            case State.FOCUS_OPER:
                for (int i = 0; i < mPlanetList.Count; i++) {
                    Transform t = (Transform)mPlanetList[i];
                    t.gameObject.SetActive(true);
                }

                RoundLine.SetActive(true);
                starDetail.SetActive(false);
                Solar.SetActive(true);

                // Reapplies the stored selection so one planet is raised on entry.
                setSelectPlanet(mCurrentSelectPlanet);
                sunLight.SetActive(true);
                break;
            case State.FOCUS_DETAIL:
                removeSelect();
                RoundLine.SetActive(false);
                starDetail.SetActive(true);
                Solar.SetActive(false);
                // The detail control receives the camera and the selected index, which must
                // already be set by setSelectPlanet.
                mStarDetailControl.setCurrentPosition(mSuperDStereoCamera.getCamera(), mCurrentSelectPlanet);
                sunLight.SetActive(false);
                break;
        }

        foreach (Transform t in mPlanetList) {
            Planet planet = t.GetComponent<Planet>();
            if (planet != null) {
                planet.changeState(state);
            }
        }
    }

    private void setSelectPlanet(int position) {
        // Clamped to 0..8 whatever the list length: 12 becomes 8 and -1 becomes 0.
        position = Mathf.Clamp(position, 0, 8);
        mCurrentSelectPlanet = position;
        Debug.Log("mCurrentSelectPlanet=" + mCurrentSelectPlanet + ",mPlanetList.Count=" + mPlanetList.Count);
        mShowStarName.changeSelectPosition(mCurrentSelectPlanet);
        for (int i = 0; i < mPlanetList.Count; i++) {
            Transform t = (Transform)mPlanetList[i];
            Vector3 pos = t.position;
            // Only the selected planet sits at world y 0.5, and every other planet is put back at
            // y 0, so the previous selection drops when a new one is made.
            pos.y = ((i == mCurrentSelectPlanet) ? 0.5F : 0F);
            t.position = pos;
        }
    }

    private void removeSelect() {
        mShowStarName.clearSelection();
    }

    /// <summary>
    /// Steps back FOCUS_DETAIL to FOCUS_OPER to SOLAR; back in SOLAR quits the application.
    /// </summary>
    internal void OnRemoteBackPress() {
        switch (mState) {
            case State.SOLAR:
                Application.Quit();
                break;
            case State.FOCUS_DETAIL:
                changeState(State.FOCUS_OPER);
                break;
            case State.FOCUS_OPER:
                changeState(State.SOLAR);
                break;
        }
    }

    /// <summary>
    /// In SOLAR, orbits the camera about the origin by a third of the input: y tilts about the
    /// camera's right axis and x turns about world up, so x = 9 gives 3 degrees. Unlike the tween
    /// flips, this path does not call checkRotate. FOCUS_DETAIL passes the values on to the detail
    /// control.
    /// </summary>
    public void OnRemoteSlowFlip(double x, double y) {
        Debug.Log("OnRemoteSlowFlip x=" + x + ",y=" + y + "  " + (mtransform == null));
        switch (mState) {
            case State.SOLAR:
                float angelY = (float)y / 3;
                mtransform.RotateAround(Vector3.zero, mtransform.right, angelY);
                mtransform.RotateAround(Vector3.zero, Vector3.up, (float)x / 3);
                break;
            case State.FOCUS_DETAIL:

                mStarDetailControl.slowFlip(x, y);
                break;
            case State.FOCUS_OPER:
                break;
        }

    }

    /// <summary>
    /// Reverts a tilt step when the camera's local position direction ends up less than 16 or more
    /// than 83 degrees from straight up. For example, a step that brings the angle to 15 is rotated
    /// back by -y.
    /// </summary>
    private void checkRotate(float y) {
        float angle = Vector3.Angle(Vector3.up, mtransform.localPosition.normalized);
        Debug.Log("angle   " + angle);
        if (angle < 16 || angle > 83) {
            mtransform.RotateAround(Vector3.zero, mtransform.right, -y);
        }
    }

    /// <summary>
    /// In SOLAR, dir 1 and 2 turn about world up by -flipSpeed and +flipSpeed, and dir 3 and 4 tilt
    /// by -4 and +4 degrees. In FOCUS_OPER, dir 1 and 2 move the selection down or up by one. In
    /// FOCUS_DETAIL, dir is passed to Swip.
    /// </summary>
    internal void OnRemoteFlip(int dir) {
        Debug.Log("OnRemoteFlip dir=" + dir + ",mState=" + mState + "  flipSpeed:" + flipSpeed);
        switch (mState) {
            case State.SOLAR:
                // Reset so the first callback of the new tween measures its step from 0.
                mLastFlipValue = 0;
                switch (dir) {
                    case 1:
						// Each flip animates from 0 to the target over 0.5 s, and every update
						// rotates by the step since the previous value, so the whole flip turns
						// by the target whatever the frame rate.
						iTween.ValueTo(gameObject, iTween.Hash("from", 0,"to",-flipSpeed,"time",0.5F, "onupdate", "rotateUpToValue", "onupdatetarget", gameObject, "easetype", iTween.EaseType.linear));
                        break;
                    case 2:
						iTween.ValueTo(gameObject, iTween.Hash("from", 0,"to",flipSpeed,"time",0.5F, "onupdate", "rotateUpToValue", "onupdatetarget", gameObject, "easetype", iTween.EaseType.linear));
                        break;
                    case 3:
						iTween.ValueTo(gameObject, iTween.Hash("from", 0,"to",-4,"time",0.5F, "onupdate", "rotateRightValue", "onupdatetarget", gameObject, "easetype", iTween.EaseType.linear));
                        break;
                    case 4:
						iTween.ValueTo(gameObject, iTween.Hash("from", 0,"to",4,"time",0.5F, "onupdate", "rotateRightValue", "onupdatetarget", gameObject, "easetype", iTween.EaseType.linear));
                        break;
                    default:
                        break;
                }

                break;
            case State.FOCUS_DETAIL:
                mStarDetailControl.Swip(false, dir);
                break;
            case State.FOCUS_OPER:
                switch (dir) {
                    case 1:
                        setSelectPlanet(Mathf.Clamp(mCurrentSelectPlanet - 1, 0, 8));
                        break;
                    case 2:
                        setSelectPlanet(Mathf.Clamp(mCurrentSelectPlanet + 1, 0, 8));
                        break;
                    default:
                        break;
                }
                break;
        }
    }
	
	/// <summary>
	/// Last tween value passed to a flip callback; the next callback rotates by the difference.
	/// </summary>
	private float mLastFlipValue;

	/// <summary>
	/// For values 0, 1.2 and 2.5 the steps are 1.2 and 1.3, summing to the tween's end value; each
	/// step is checked against the tilt limits right after it is applied.
	/// </summary>
	private void rotateRightValue(float theValue)
	{
		float step = theValue - mLastFlipValue;
		mLastFlipValue = theValue;
		mtransform.RotateAround(Vector3.zero, mtransform.right, step);
		checkRotate(step);
	}

	/// <summary>
	/// Turns about world up, so these flips have no angle limit.
	/// </summary>
	private void rotateUpToValue(float theValue)
	{
        Debug.Log("theValue " + theValue);
		float step = theValue - mLastFlipValue;
		mLastFlipValue = theValue;
		mtransform.RotateAround(Vector3.zero, Vector3.up, step);
	}

    /// <summary>
    /// Calls the activity's onStateChanged with the enum name, such as "FOCUS_OPER".
    /// </summary>
    private static void sendCurrentStateToJava() {
        if (activity == null) {
            AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            activity = up.GetStatic<AndroidJavaObject>("currentActivity");
        }
        activity.Call("onStateChanged", mState.ToString());
    }

    private void pinchOp() {
        if (Input.touchCount == 2) {
            Touch touch1 = Input.GetTouch(0);
            Touch touch2 = Input.GetTouch(1);
            Vector2 touch1PreviousPosition = touch1.position - touch1.deltaPosition;
            Vector2 touch2PreviousPosition = touch2.position - touch2.deltaPosition;
            float preMagnitude = (touch1PreviousPosition - touch2PreviousPosition).magnitude;
            float curMagnitude = (touch1.position - touch2.position).magnitude;
            float diff = preMagnitude - curMagnitude;
            Vector2 operPosition = (touch1.position + touch2.position) / 2f;

            float dis = 1000;
            Transform selectTransform = (Transform)mPlanetList[0];
            foreach (Transform planetTransform in mPlanetList) {
                Vector2 screenPos = SuperDStereoCamera.MainSuperdCamera.WorldToScreenPoint(planetTransform.position);
                float tempDis = Vector2.Distance(operPosition, screenPos);
                if (tempDis < dis) {
                    dis = tempDis;
                    selectTransform = planetTransform;
                    focusTrans = selectTransform;
                }
            }
            transform.position += new Vector3(0, -diff / 20, diff / 20);
        }
        if (Input.GetAxis("Mouse X") != 0) {
            float angle = Vector3.Angle(Vector3.up, transform.up);
            Debug.Log(angle);
            float oneStep = 0.05f;
            float r = oneStep / Mathf.Sin(angle);
            int flag = Input.GetAxis("Mouse X") > 0 ? 1 : -1;
            transform.position += new Vector3(0, oneStep, r) * flag;
        }
    }


    private Vector3 theSpeed;

    public Transform focusTrans;

	public UnityEngine.UI.Text text;
}
