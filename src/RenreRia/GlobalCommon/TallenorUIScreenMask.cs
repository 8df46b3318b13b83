/*
 * A mask whose UITexture colour can be set directly or faded over time along fadeCurve, with a
 * callback for clicks and a switch for its collider. It also runs in edit mode.
 */
using UnityEngine;
using System.Collections;

namespace RenreRia.GlobalCommon
{
    [ExecuteInEditMode]
    [AddComponentMenu("RenreRia/Global Common/UI/Screen Mask")]
    public class TallenorUIScreenMask : MonoBehaviour
    {
        public System.Action onMaskClicked;
        public AnimationCurve fadeCurve;
        private UITexture mMaskUiTexture;

        /// <summary>
        /// Does nothing when no listener is set.
        /// </summary>
        private void OnClick()
        {
            if (onMaskClicked != null)
            {
                onMaskClicked();
            }
        }

        public Color MaskColor
        {
            get
            {
                return MaskUiTexture.color;
            }

            set
            {
                MaskUiTexture.color = value;
            }
        }

        /// <summary>
        /// Reads false, and ignores writes, when there is no Collider.
        /// </summary>
        public bool ColliderEnabled
        {
            get
            {
                return GetComponent<Collider>() != null && GetComponent<Collider>().enabled;
            }

            set
            {
                if (GetComponent<Collider>() != null)
                {
                    GetComponent<Collider>().enabled = value;
                }
            }
        }

        private UITexture MaskUiTexture
        {
            get
            {

                if (mMaskUiTexture == null)
                {
                    mMaskUiTexture = GetComponent<UITexture>();
                }

                return mMaskUiTexture;
            }
        }

        /// <summary>
        /// Maps the curve's start-to-end change onto the alpha change: alpha = target - (curveEnd -
        /// curveValue) / (curveEnd - curveStart) * (target - startAlpha). Example: fading alpha 0
        /// to 1 along a linear 0-to-1 curve gives 1 - 0.5 / 1 * 1 = 0.5 halfway. The curve needs
        /// keys and different start and end values. RGB jumps to pToColor on the first frame, and
        /// the final assignment sets the exact target after time overshoots pDuration.
        /// </summary>
        public IEnumerator FadeMask(Color pToColor, float pDuration)
        {
            float targetAlpha = pToColor.a;
            Color color = pToColor;
            color.a = MaskColor.a;
            float curveLength = fadeCurve.keys[fadeCurve.keys.Length - 1].time;
            float curveTargetValue = fadeCurve.Evaluate(curveLength);
            float curveVar = curveTargetValue - fadeCurve.Evaluate(0);
            float alphaVar = targetAlpha - color.a;
            float time = 0f;
            while (time < pDuration)
            {
                yield return new WaitForEndOfFrame();

                time += Time.deltaTime;

                float curveValue = fadeCurve.Evaluate(time / pDuration * curveLength);
                color.a = targetAlpha - (curveTargetValue - curveValue) / curveVar * alphaVar;
                MaskColor = color;
            }

            color.a = targetAlpha;
            MaskColor = color;
        }

    }
}
