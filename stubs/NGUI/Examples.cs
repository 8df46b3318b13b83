// Stand-in for two of NGUI's example scripts: WindowAutoYaw turns its object about Y by up to yawAmount
// degrees as it sits left or right in uiCamera's view; LookAtTarget turns its object toward a target.
using UnityEngine;

public class WindowAutoYaw : MonoBehaviour
{
	public Camera uiCamera;
	public float yawAmount = 20f;

	void Start()
	{
		if (uiCamera == null) uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
	}

	void Update()
	{
		if (uiCamera == null) return;
		Vector3 tView = uiCamera.WorldToViewportPoint(transform.position);
		transform.localRotation = Quaternion.Euler(0f, (tView.x * 2f - 1f) * yawAmount, 0f);
	}
}

public class LookAtTarget : MonoBehaviour
{
	public Transform target;
	public float speed = 8f;

	void LateUpdate()
	{
		if (target == null) return;
		Vector3 tDir = target.position - transform.position;
		if (tDir.sqrMagnitude < 0.000001f) return;
		Quaternion tLook = Quaternion.LookRotation(tDir);
		transform.rotation = Quaternion.Slerp(transform.rotation, tLook, Mathf.Clamp01(speed * Time.deltaTime));
	}
}
