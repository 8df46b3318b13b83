/*
 * Downloads and parses an advertising index JSON and fetches ad images as Unity coroutines. Each
 * method reports its result through a callback that receives null if any step fails. Images are
 * cached in the temporary cache folder under a name built from the URL's file name plus a version
 * number, so a later request with the same URL and version reads the local copy instead of the
 * network. Both methods must be run with StartCoroutine, and each callback runs after its WWW
 * request has been disposed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using Boomlagoon.JSON;
using RenreRia.GlobalCommon;

namespace RenreRia.EmbeddedAdvertising{
	class TallenorAdDownloadManager
    {
        public IEnumerator DownloadIndexData(string pUrl, Action<TallenorAdIndexData> pEndAction)
        {
            // Stays null unless the download, JSON parse and index parse all succeed, so the
            // callback receives null for whichever step fails.
            TallenorAdIndexData indexData = null;

            using (WWW www = new WWW(pUrl))
            {
                yield return www;
                if(!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogWarning(GetType() + "->DownloadIndexData: www error [" + www.error + "]");
                }
                else
                {
                    JSONObject jo = JSONObject.Parse(www.text);
                    // A null from the parser means the body was not valid JSON; the raw text is
                    // logged first to show what actually arrived.
                    if(jo == null)
                    {
                        Debug.LogWarning(www.text);
                        Debug.LogWarning(GetType() + "->DownloadIndexData: json parse failed.");
                    }
                    else
                    {
                        indexData = TallenorAdIndexData.PhaseData(jo);
                        if(indexData == null)
                        {
                            Debug.LogWarning(GetType() + "->DownloadIndexData: index data parse failed.");
                        }
                    }
                }
            }

            if(pEndAction != null)
            {
                pEndAction(indexData);
            }
        }

        public IEnumerator DownloadImage(string pUrl, int pVersion, Action<Texture2D> pEndAction)
        {
            Texture2D texture = null;

            // Example: for a URL ending in "ads/banner.png" with version 3 this gives
            // "<temporaryCachePath>/banner_3.png"; a new version yields a new name, so an older
            // cached image is not picked up.
            string cachePath = Application.temporaryCachePath + "/" + Path.GetFileNameWithoutExtension(pUrl) + "_" + pVersion + Path.GetExtension(pUrl);

            if(File.Exists(cachePath))
            {
                // When the cached file exists, the same WWW request loads it from disk through the
                // platform's local path prefix instead of the remote URL.
                pUrl = TallenorPlatformSpecialSettings.LocalPathProtocalHeader + cachePath;
            }

            using(WWW www = new WWW(pUrl))
            {
                yield return www;
                if(!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogWarning(GetType() + "->DownloadIndexData: www error [" + www.error + "]");
                }
                else
                {
                    // A non-readable texture keeps no CPU-side pixel copy, so it can be drawn but
                    // not read back with GetPixels.
                    texture = www.textureNonReadable;
                    // Writing the raw bytes lets the next call with the same URL and version find
                    // the cached file.
                    File.WriteAllBytes(cachePath, www.bytes);
                }
            }

            if(pEndAction != null)
            {
                pEndAction(texture);
            }
        }
	}
}
