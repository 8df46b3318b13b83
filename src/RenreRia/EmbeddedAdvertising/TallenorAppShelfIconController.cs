/*
 * Runs the shared ad controller flow under a fixed controller name for app-shelf icons. Each
 * downloaded image goes to a display coroutine supplied from outside through a static property,
 * and until that property is set NeedDisplay reports false and nothing is shown.
 */
using UnityEngine;
using System.Collections;

namespace RenreRia.EmbeddedAdvertising
{
    public class TallenorAppShelfIconController : TallenorAdControllerBase<TallenorAppShelfIconController>
    {
        public delegate IEnumerator ImageDisplayCoroutneFunc(Texture2D pNewImage);

	    public static void InitAd(string pUrl)
	    {
		    InitAd(pUrl, "_AppShelfController");
        }

	    public static ImageDisplayCoroutneFunc DisplayAdCoroutneFunc
        {
	        get;
            set;
        }

        protected override bool NeedDisplay
        {
            get
            {
                return DisplayAdCoroutneFunc != null;
            }
        }

        protected override IEnumerator DisplayAdImage(Texture2D pTexture)
        {
            if (DisplayAdCoroutneFunc != null)
            {
                yield return StartCoroutine(DisplayAdCoroutneFunc(pTexture));
            }
        }
    }
}
