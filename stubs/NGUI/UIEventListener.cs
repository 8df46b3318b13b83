// Stand-in for NGUI's UIEventListener: a component that turns the OnClick / OnDrag messages
// UICamera sends its object into delegate calls.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public VoidDelegate onClick;
	public VectorDelegate onDrag;

	void OnClick()
	{
		if (onClick != null) onClick(gameObject);
	}

	void OnDrag(Vector2 delta)
	{
		if (onDrag != null) onDrag(gameObject, delta);
	}

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener tListener = go.GetComponent<UIEventListener>();
		if (tListener == null) tListener = go.AddComponent<UIEventListener>();
		return tListener;
	}
}
