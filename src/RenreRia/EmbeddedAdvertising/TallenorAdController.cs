using UnityEngine;
using System.Collections;

namespace RenreRia.EmbeddedAdvertising
{
    /// <summary>
    /// The embedded fade ad: the shared ad process, showing each image on the TallenorAdFadeDisplay that
    /// is in the scene. The update time and version are shared with TallenorAppShelfIconController, as is
    /// the image cache they name.
    /// </summary>
    public class TallenorAdController : TallenorAdControllerBase<TallenorAdController>
    {
        public static void InitAd(string pUrl)
        {
            InitAd(pUrl, "_AdController");
        }

        /// <summary>
        /// The display the ads are shown on. A TallenorAdFadeDisplay sets itself here while it is
        /// enabled; with none, no image is downloaded.
        /// </summary>
        public static TallenorAdFadeDisplay FadeDisplay
        {
            get;
            set;
        }

        protected override bool NeedDisplay
        {
            get
            {
                return FadeDisplay != null;
            }
        }

        protected override IEnumerator DisplayAdImage(Texture2D pTexture)
        {
            if (FadeDisplay != null)
            {
                yield return StartCoroutine(FadeDisplay.DisplayImage(pTexture));
            }
        }
    }
}
