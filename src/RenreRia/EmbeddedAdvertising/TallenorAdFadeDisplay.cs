using UnityEngine;
using System.Collections;

namespace RenreRia.EmbeddedAdvertising
{
    /// <summary>
    /// The object the fade ad is shown on: its renderer's material takes each ad image as main
    /// texture, fading the old one out and the new one in through the material colour's alpha.
    /// It needs a collider for a touch to find it (see TestAd), and it stays hidden until the first
    /// image comes.
    /// </summary>
    public class TallenorAdFadeDisplay : MonoBehaviour
    {
        /// <summary>
        /// Seconds each fade takes.
        /// </summary>
        public float fadeTime = 0.5f;

        private Material mMaterial;
        private bool mHasImage;

        void Awake()
        {
            Renderer displayRenderer = GetComponent<Renderer>();
            if (displayRenderer == null)
            {
                Debug.LogWarning(GetType() + "->Awake: the ad display needs a Renderer.");
                return;
            }

            mMaterial = displayRenderer.material;
            SetAlpha(0f);
        }

        void OnEnable()
        {
            TallenorAdController.FadeDisplay = this;
        }

        void OnDisable()
        {
            if (TallenorAdController.FadeDisplay == this)
            {
                TallenorAdController.FadeDisplay = null;
            }
        }

        /// <summary>
        /// Fades the shown image out, puts pImage in its place and fades it in. The controller runs
        /// it; it stops early when the display is destroyed.
        /// </summary>
        public IEnumerator DisplayImage(Texture2D pImage)
        {
            if (mMaterial == null)
            {
                yield break;
            }

            if (mHasImage)
            {
                for (float time = 0f; time < fadeTime; time += Time.deltaTime)
                {
                    if (this == null)
                    {
                        yield break;
                    }
                    SetAlpha(1f - time / fadeTime);
                    yield return null;
                }
            }

            if (this == null)
            {
                yield break;
            }

            mMaterial.mainTexture = pImage;
            mHasImage = true;

            for (float time = 0f; time < fadeTime; time += Time.deltaTime)
            {
                if (this == null)
                {
                    yield break;
                }
                SetAlpha(time / fadeTime);
                yield return null;
            }

            if (this != null)
            {
                SetAlpha(1f);
            }
        }

        private void SetAlpha(float pAlpha)
        {
            if (mMaterial == null)
            {
                return;
            }

            Color color = mMaterial.color;
            color.a = pAlpha;
            mMaterial.color = color;
        }
    }
}
