// Stand-in for the FingerGestures library's gesture recognizer bases (global namespace): components on
// the FingerGestures object that, each frame, read the fingers from the engine stand-in's Input and
// raise their OnGesture event (and send EventMessageName by SendMessage when UseSendMessage is set).
using UnityEngine;

public abstract class GestureRecognizer : MonoBehaviour
{
	// The states a recognizer goes through for one touch of the screen.
	protected enum RecognizerState
	{
		Ready,      // no finger is down; the next fingers to go down may make the gesture
		Possible,   // fingers are down and may still make the gesture
		Active,     // a continuous gesture is running
		WaitRelease // done or failed; waits until every finger is lifted
	}

	// When set, the recognizer works only while exactly RequiredFingerCount fingers touch the screen.
	public bool IsExclusive = false;
	// When set, each gesture is also sent as a message to EventMessageTarget (default: this object).
	public bool UseSendMessage = true;
	public string EventMessageName;
	public GameObject EventMessageTarget;
	// Camera for the gesture's Raycast; Camera.main when none is set.
	public Camera Raycaster;

	private int mRequiredFingerCount = 0;
	private readonly FingerTracker mTracker = new FingerTracker();
	protected RecognizerState mState = RecognizerState.Ready;

	public int RequiredFingerCount
	{
		get { return (mRequiredFingerCount > 0) ? mRequiredFingerCount : DefaultRequiredFingerCount; }
		set { mRequiredFingerCount = value; }
	}

	protected virtual int DefaultRequiredFingerCount { get { return 1; } }

	protected abstract string DefaultEventMessageName { get; }

	protected void Update()
	{
		mTracker.Update();
		FingerTracker tTracker = mTracker;
		int tRequired = RequiredFingerCount;
		int tCount = tTracker.Fingers.Count;
		bool tTooMany = IsExclusive && tCount > tRequired;

		if (mState == RecognizerState.Ready && tCount >= tRequired) {
			if (tTooMany || tTracker.AnyUp(tRequired)) {
				mState = RecognizerState.WaitRelease;
			} else {
				mState = RecognizerState.Possible;
				OnBegin(tTracker, tRequired);
			}
		}
		if (mState == RecognizerState.Possible || mState == RecognizerState.Active) {
			Process(tTracker, tRequired, tTooMany);
		}
		if (mState == RecognizerState.WaitRelease && tTracker.TouchCount == 0) {
			mState = RecognizerState.Ready;
		}
	}

	// The recognizer's fingers are down: keep where and when they started.
	private protected abstract void OnBegin(FingerTracker pTracker, int pRequired);

	// One frame while Possible or Active; sets mState to WaitRelease when the gesture is over.
	private protected abstract void Process(FingerTracker pTracker, int pRequired, bool pTooMany);

	protected void FillGesture(Gesture pGesture, Vector2 pPosition, Vector2 pStartPosition)
	{
		pGesture.Position = pPosition;
		pGesture.StartPosition = pStartPosition;
		ScreenRaycastData tData = new ScreenRaycastData();
		GameObject tSelection = null;
		Camera tCamera = (Raycaster != null) ? Raycaster : Camera.main;
		if (tCamera != null) {
			RaycastHit tHit;
			if (Physics.Raycast(tCamera.ScreenPointToRay(pPosition), out tHit)) {
				tData.Hit3D = tHit;
				tSelection = tHit.collider.gameObject;
			}
		}
		pGesture.Raycast = tData;
		pGesture.Selection = tSelection;
	}

	protected void SendGestureMessage(Gesture pGesture)
	{
		if (!UseSendMessage) {
			return;
		}
		string tName = string.IsNullOrEmpty(EventMessageName) ? DefaultEventMessageName : EventMessageName;
		GameObject tTarget = (EventMessageTarget != null) ? EventMessageTarget : gameObject;
		tTarget.SendMessage(tName, pGesture, SendMessageOptions.DontRequireReceiver);
	}
}

public abstract class GestureRecognizerTS<T> : GestureRecognizer where T : Gesture, new()
{
	public delegate void GestureEventHandler(T gesture);

	public event GestureEventHandler OnGesture;

	protected void RaiseGesture(T pGesture)
	{
		if (OnGesture != null) {
			OnGesture(pGesture);
		}
		SendGestureMessage(pGesture);
	}
}

public abstract class DiscreteGestureRecognizer<T> : GestureRecognizerTS<T> where T : DiscreteGesture, new()
{
}

public abstract class ContinuousGestureRecognizer<T> : GestureRecognizerTS<T> where T : ContinuousGesture, new()
{
	protected T mGesture;

	protected void RaisePhase(ContinuousGesturePhase pPhase)
	{
		mGesture.Phase = pPhase;
		RaiseGesture(mGesture);
	}
}
