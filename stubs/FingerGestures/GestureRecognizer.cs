// Stand-in for the FingerGestures library's gesture recognizer bases (global namespace): components on
// the FingerGestures object that, each frame, read the fingers from the engine stand-in's Input and
// raise their OnGesture event (and send it as a message to their own object when UseSendMessage is set).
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
	// When set, each gesture is also sent as a message (DefaultEventMessageName) to this object.
	public bool UseSendMessage = true;

	private int mRequiredFingerCount = 0;
	private readonly FingerTracker mTracker = new FingerTracker();
	protected RecognizerState mState = RecognizerState.Ready;
	// Where the recognizer's fingers were (their mean) and when, as they went down.
	private protected Vector2 mStartPosition;
	private protected float mStartTime;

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
				mStartPosition = tTracker.Centroid(tRequired);
				mStartTime = Time.time;
				OnBegin(tTracker);
			}
		}
		if (mState == RecognizerState.Possible || mState == RecognizerState.Active) {
			Process(tTracker, tRequired, tTooMany);
		}
		if (mState == RecognizerState.WaitRelease && tTracker.TouchCount == 0) {
			mState = RecognizerState.Ready;
		}
	}

	// The recognizer's fingers are down (mStartPosition and mStartTime are set): keep what else it needs.
	private protected virtual void OnBegin(FingerTracker pTracker)
	{
	}

	// One frame while Possible or Active; sets mState to WaitRelease when the gesture is over.
	private protected abstract void Process(FingerTracker pTracker, int pRequired, bool pTooMany);

	// Sets the gesture's positions (start: mStartPosition) and what the ray from Camera.main through
	// pPosition hits.
	protected void FillGesture(Gesture pGesture, Vector2 pPosition)
	{
		pGesture.Position = pPosition;
		pGesture.StartPosition = mStartPosition;
		ScreenRaycastData tData = new ScreenRaycastData();
		Camera tCamera = Camera.main;
		if (tCamera != null) {
			RaycastHit tHit;
			if (Physics.Raycast(tCamera.ScreenPointToRay(pPosition), out tHit)) {
				tData.Hit3D = tHit;
			}
		}
		pGesture.Raycast = tData;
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
		if (UseSendMessage) {
			gameObject.SendMessage(DefaultEventMessageName, pGesture, SendMessageOptions.DontRequireReceiver);
		}
	}
}

public abstract class DiscreteGestureRecognizer<T> : GestureRecognizerTS<T> where T : DiscreteGesture, new()
{
	// The gesture is made at pPosition: the recognizer waits for release, and the gesture is returned
	// filled, for the caller to add its own values and raise.
	private protected T Recognize(Vector2 pPosition)
	{
		mState = RecognizerState.WaitRelease;
		T tGesture = new T();
		FillGesture(tGesture, pPosition);
		return tGesture;
	}
}

// The shared life of a continuous gesture: Started once its fingers have moved far enough, Updated
// each frame they change, Ended when one is lifted (or, if exclusive, another finger comes down).
public abstract class ContinuousGestureRecognizer<T> : GestureRecognizerTS<T> where T : ContinuousGesture, new()
{
	private T mGesture;

	// One frame while Possible or Active: pOver ends the gesture, pStarts starts it, pChanged updates it.
	private protected void Advance(bool pOver, bool pStarts, bool pChanged)
	{
		if (mState == RecognizerState.Possible) {
			if (pOver) {
				mState = RecognizerState.WaitRelease;
			} else if (pStarts) {
				mState = RecognizerState.Active;
				mGesture = new T();
				Raise(ContinuousGesturePhase.Started);
			}
		} else if (pOver) {
			mState = RecognizerState.WaitRelease;
			Raise(ContinuousGesturePhase.Ended);
			mGesture = null;
		} else if (pChanged) {
			Raise(ContinuousGesturePhase.Updated);
		}
	}

	// Sets the gesture's values for this frame (after FillGesture).
	private protected abstract void Fill(T pGesture);

	private void Raise(ContinuousGesturePhase pPhase)
	{
		Fill(mGesture);
		mGesture.Phase = pPhase;
		RaiseGesture(mGesture);
	}
}
