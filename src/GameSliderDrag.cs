/*
 * Drives an NGUI slider and a scroll view from drags on this object. A mostly vertical drag
 * scrolls the view. A mostly horizontal drag moves the object along x, clamped to 12..292, and
 * sets the slider to match. Changing the slider moves the object back to the matching x.
 */
using UnityEngine;

public class GameSliderDrag : MonoBehaviour {

    public UISlider mSlider;
    public UIScrollView mScrollView;
    public bool isNeedReset;
    public float mDragDisValue;
    float mScrollValue;
    float mSliderDragFactorValue = 15f;
    // Use this for initialization
    void Start () {
        mSlider.onChange.Add(new EventDelegate(OnSliderValueChange));

        // Scales horizontal drag speed by screen width: at 1024 pixels wide the factor is 2048 /
        // 1024 * 15 = 30.
        mSliderDragFactorValue = 2048f / Screen.width * 15f;

        UIEventListener.Get(gameObject).onDrag = OnDragThumb;
    }
	
    void OnDragThumb (GameObject pObj, Vector2 pPos) {
        float lAbsY = Mathf.Abs(pPos.y);
        float lAbsX = Mathf.Abs(pPos.x);
        if (lAbsY >= lAbsX) {
            mScrollValue = pPos.y / 300f;
            mScrollView.Scroll(mScrollValue);
        }
        else {
            mDragDisValue += Time.deltaTime * pPos.x * mSliderDragFactorValue;
            mDragDisValue = Mathf.Clamp(mDragDisValue, 12f, 292f);
            // Maps x from 12..292 onto slider values 0..1, so x = 152 gives (152 - 12) / 280 =
            // 0.5.
            mSlider.value = (mDragDisValue - 12f) / 280f;
            transform.localPosition = new Vector3(mDragDisValue, transform.localPosition.y, transform.localPosition.z);
        }
    }

    void OnSliderValueChange () {
        // The inverse of the drag mapping: a slider value of 0.5 puts the object at 0.5 * 280 + 12
        // = 152.
        mDragDisValue = mSlider.value * 280f + 12f;
        transform.localPosition = new Vector3(mDragDisValue, transform.localPosition.y, transform.localPosition.z);

    }


}
