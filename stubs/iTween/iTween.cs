// Stand-in for the iTween tweening library (global namespace): MoveTo and ScaleFrom add a tween
// component to the target that, on the player loop, moves (to a position or along a path of straight
// segments, world or local) or scales it over its "time" with its "easetype", turns
// it toward "looktarget", and at the end sends "oncomplete" to "oncompletetarget" (default: the target)
// with "oncompleteparams". Stop, Pause and Resume act on every tween of a target. Argument keys are
// matched without regard to case.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeOutQuad,
		easeInQuart,
		easeOutQuint,
		easeOutExpo,
		easeInBack,
		easeOutElastic
	}

	private enum TweenKind
	{
		Move,
		Scale
	}

	private const float DefaultTime = 1.0f;
	private const EaseType DefaultEase = EaseType.easeOutExpo;

	private TweenKind mKind;
	private Hashtable mArgs;
	private float mTime;
	private EaseType mEase;
	private bool mIsLocal;
	private bool mBegun;
	private bool mStopped;
	private bool mPaused;
	private float mElapsed;
	private Vector3 mFrom;
	private Vector3 mTo;
	private Vector3[] mPath;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable tTable = NewArgs();
		if (args.Length % 2 != 0) {
			Debug.LogError("iTween.Hash: the arguments must come in key and value pairs.");
			return tTable;
		}
		for (int i = 0; i < args.Length; i += 2) {
			tTable[args[i]] = args[i + 1];
		}
		return tTable;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, TweenKind.Move);
	}

	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		iTween tTween = Launch(target, args, TweenKind.Scale);
		// The tween runs from the given scale back to the scale the target has now.
		Transform tTrans = target.transform;
		tTween.mTo = tTrans.localScale;
		object tScale = tTween.mArgs["scale"];
		tTween.mFrom = (tScale is Vector3) ? (Vector3)tScale : tTween.mTo;
		tTrans.localScale = tTween.mFrom;
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tTween in target.GetComponents<iTween>()) {
			if (!tTween.mStopped) {
				tTween.Dispose();
			}
		}
	}

	public static void Pause(GameObject target)
	{
		foreach (iTween tTween in target.GetComponents<iTween>()) {
			tTween.mPaused = true;
		}
	}

	public static void Resume(GameObject target)
	{
		foreach (iTween tTween in target.GetComponents<iTween>()) {
			tTween.mPaused = false;
		}
	}

	private static Hashtable NewArgs()
	{
		return new Hashtable(StringComparer.OrdinalIgnoreCase);
	}

	private static iTween Launch(GameObject pTarget, Hashtable pArgs, TweenKind pKind)
	{
		Hashtable tArgs = NewArgs();
		foreach (DictionaryEntry tEntry in pArgs) {
			tArgs[tEntry.Key] = tEntry.Value;
		}
		// A new tween of a kind replaces the running one of that kind.
		foreach (iTween tOld in pTarget.GetComponents<iTween>()) {
			if (tOld.mKind == pKind && !tOld.mStopped) {
				tOld.Dispose();
			}
		}
		iTween tTween = pTarget.AddComponent<iTween>();
		tTween.mKind = pKind;
		tTween.mArgs = tArgs;
		tTween.mTime = tArgs.Contains("time") ? Convert.ToSingle(tArgs["time"]) : DefaultTime;
		tTween.mEase = tArgs.Contains("easetype") ? (EaseType)tArgs["easetype"] : DefaultEase;
		tTween.mIsLocal = tArgs.Contains("islocal") && (bool)tArgs["islocal"];
		return tTween;
	}

	private void Dispose()
	{
		mStopped = true;
		Destroy(this);
	}

	private void Update()
	{
		if (mStopped || mPaused) {
			return;
		}
		if (!mBegun) {
			Begin();
		}
		mElapsed += Time.deltaTime;
		float tPercent = (mTime > 0.0f) ? Mathf.Clamp01(mElapsed / mTime) : 1.0f;
		Apply(Ease(mEase, tPercent));
		if (tPercent >= 1.0f) {
			Complete();
		}
	}

	// Takes the start values on the tween's first frame.
	private void Begin()
	{
		mBegun = true;
		if (mKind != TweenKind.Move) {
			return;
		}
		Vector3 tCurrent = mIsLocal ? transform.localPosition : transform.position;
		mFrom = tCurrent;
		if (mArgs.Contains("path")) {
			List<Vector3> tNodes = new List<Vector3>();
			bool tMoveToPath = !mArgs.Contains("movetopath") || (bool)mArgs["movetopath"];
			if (tMoveToPath) {
				tNodes.Add(tCurrent);
			}
			IEnumerable tPath = (IEnumerable)mArgs["path"];
			foreach (object tNode in tPath) {
				tNodes.Add(ToVector(tNode, mIsLocal, tCurrent));
			}
			mPath = tNodes.ToArray();
		} else {
			mTo = mArgs.Contains("position") ? ToVector(mArgs["position"], mIsLocal, tCurrent) : tCurrent;
		}
	}

	private void Apply(float pValue)
	{
		if (mKind == TweenKind.Scale) {
			transform.localScale = mFrom + (mTo - mFrom) * pValue;
			return;
		}
		Vector3 tPosition = (mPath != null) ? PointOnPath(mPath, pValue) : mFrom + (mTo - mFrom) * pValue;
		if (mIsLocal) {
			transform.localPosition = tPosition;
		} else {
			transform.position = tPosition;
		}
		if (mArgs.Contains("looktarget")) {
			object tLook = mArgs["looktarget"];
			if (tLook is Transform) {
				transform.LookAt((Transform)tLook);
			} else if (tLook is Vector3) {
				transform.LookAt((Vector3)tLook);
			}
		}
	}

	private void Complete()
	{
		mStopped = true;
		Destroy(this);
		if (!mArgs.Contains("oncomplete")) {
			return;
		}
		GameObject tTarget = mArgs["oncompletetarget"] as GameObject;
		if (tTarget == null) {
			tTarget = gameObject;
		}
		string tMethod = (string)mArgs["oncomplete"];
		if (mArgs.Contains("oncompleteparams")) {
			tTarget.SendMessage(tMethod, mArgs["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		} else {
			tTarget.SendMessage(tMethod, SendMessageOptions.DontRequireReceiver);
		}
	}

	// A position given as a Vector3 or a Transform (its world or local position).
	private static Vector3 ToVector(object pValue, bool pIsLocal, Vector3 pDefault)
	{
		if (pValue is Vector3) {
			return (Vector3)pValue;
		}
		Transform tTrans = pValue as Transform;
		if (tTrans != null) {
			return pIsLocal ? tTrans.localPosition : tTrans.position;
		}
		return pDefault;
	}

	// The point at pPercent of the path's length, along straight segments between its nodes.
	private static Vector3 PointOnPath(Vector3[] pNodes, float pPercent)
	{
		if (pNodes.Length == 0) {
			return Vector3.zero;
		}
		float tTotal = 0.0f;
		for (int i = 1; i < pNodes.Length; i++) {
			tTotal += Vector3.Distance(pNodes[i - 1], pNodes[i]);
		}
		float tLeft = Mathf.Clamp01(pPercent) * tTotal;
		for (int i = 1; i < pNodes.Length; i++) {
			float tLength = Vector3.Distance(pNodes[i - 1], pNodes[i]);
			if (tLeft <= tLength && tLength > 0.0f) {
				return Vector3.Lerp(pNodes[i - 1], pNodes[i], tLeft / tLength);
			}
			tLeft -= tLength;
		}
		return pNodes[pNodes.Length - 1];
	}

	// The eased value (0 at the start, 1 at the end; some easings overshoot) for pT in [0, 1].
	private static float Ease(EaseType pEase, float pT)
	{
		switch (pEase) {
		case EaseType.easeOutQuad:
			return 1.0f - (1.0f - pT) * (1.0f - pT);
		case EaseType.easeInQuart:
			return pT * pT * pT * pT;
		case EaseType.easeOutQuint:
			return 1.0f - Mathf.Pow(1.0f - pT, 5.0f);
		case EaseType.easeOutExpo:
			return (pT >= 1.0f) ? 1.0f : 1.0f - Mathf.Pow(2.0f, -10.0f * pT);
		case EaseType.easeInBack: {
			const float tOvershoot = 1.70158f;
			return pT * pT * ((tOvershoot + 1.0f) * pT - tOvershoot);
		}
		case EaseType.easeOutElastic: {
			if (pT <= 0.0f || pT >= 1.0f) {
				return Mathf.Clamp01(pT);
			}
			const float tPeriod = 0.3f;
			return Mathf.Pow(2.0f, -10.0f * pT) * Mathf.Sin((pT - tPeriod / 4.0f) * (2.0f * Mathf.PI) / tPeriod) + 1.0f;
		}
		default:
			return pT;
		}
	}
}
