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

        mSliderDragFactorValue = 2048f / Screen.width * 15f;

        UIEventListener.Get(gameObject).onDrag = OnDragThumb;
    }
	
    void OnDragThumb (GameObject pObj, Vector2 pPos) {
        float mTempY = Mathf.Abs(pPos.y);
        float mTempX = Mathf.Abs(pPos.x);
        if (mTempY >= mTempX) {
            mScrollValue = pPos.y / 300f;
            mScrollView.Scroll(mScrollValue);
        }
        else {
            mDragDisValue += Time.deltaTime * pPos.x * mSliderDragFactorValue;
            mDragDisValue = Mathf.Clamp(mDragDisValue, 12f, 292f);
            float mTempProc = (mDragDisValue - 12f) / 280f;
            mSlider.value = mTempProc;
            transform.localPosition = new Vector3(mDragDisValue, transform.localPosition.y, transform.localPosition.z);
        }
    }

    void OnSliderValueChange () {
        mDragDisValue = mSlider.value * 280f + 12f;
        transform.localPosition = new Vector3(mDragDisValue, transform.localPosition.y, transform.localPosition.z);

    }


}
