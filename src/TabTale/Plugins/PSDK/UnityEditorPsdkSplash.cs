/*
 * Shows splash images inside the Unity editor in place of the native SDK. SetupSplash reads the
 * "splash" section of the service manager's config JSON and registers each listed image, copying
 * URL-style sources into the temporary cache. psdkStartedEvent then runs a coroutine that shows
 * each registered image on an overlay canvas for its minimum time. It then tells the editor
 * lifecycle manager the splash is done and destroys the canvas. SetupSplash must run first, or
 * there is nothing to show and done is signalled straight away.
 */
namespace TabTale.Plugins.PSDK
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using UnityEngine.UI;

    using UnityEngine;
    using System.IO;

	public class UnityEditorPsdkSplash : IPsdkService, IPsdkSplash
    {

        private IPsdkServiceManager _psdkServiceManager;

        /// <summary>
        /// Maps the path each image will be read from to its minimum display time in milliseconds;
        /// being the key, a path can be registered only once.
        /// </summary>
        private Dictionary<string, long> _splashes = new Dictionary<string, long>();

        public UnityEditorPsdkSplash(IPsdkServiceManager sm)
        {
            _psdkServiceManager = sm;
        }

        public bool SetupSplash()
        {
            string jsonString = _psdkServiceManager.ConfigJson;
            // With no config text there is nothing to set up, which is reported as failure.
            if (jsonString == null)
            {
                return false;
            }

            Dictionary<string, object> configDic = Json.Deserialize(jsonString) as Dictionary<string, object>;
            if (configDic == null)
            {
                return false;
            }

            // A config without a splash section is valid and simply shows nothing, so this returns
            // true.
            if (!configDic.ContainsKey("splash"))
            {
                return true;
            }

            Dictionary<string, object> splashConfigDic = configDic["splash"] as Dictionary<string, object>;
            if (splashConfigDic == null)
            {
                return false;
            }

            // A splash section that lists no images counts as malformed.
            if (!splashConfigDic.ContainsKey("images"))
            {
                return false;
            }

            List<object> imageConfigArray = splashConfigDic["images"] as List<object>;

            foreach (object imageConfigObj in imageConfigArray)
            {
                Dictionary<string, object> imageConfigDic = imageConfigObj as Dictionary<string, object>;
                if (imageConfigDic == null)
                {
                    // Entries that are not JSON objects are skipped rather than failing the whole
                    // setup.
                    continue;
                }

                object objValue;
                // Defaults to one second when mintime is absent. The value goes through its string
                // form, so a number 2500 and a string "2500" both give 2500 ms.
                long mintime = 1000;
                if (imageConfigDic.TryGetValue("mintime", out objValue))
                {
                    mintime = System.Convert.ToInt64(objValue.ToString());
                }

                // Entries without imagepath are ignored. AddSplashImage's result is not checked,
                // so one bad image doesn't stop the rest and setup still returns true.
                if ( imageConfigDic.TryGetValue("imagepath", out objValue))
                {
                    AddSplashImage(objValue.ToString(), mintime);
                }
            }

            return true;
        }

		/// <summary>
		/// Resolves imagePath to a readable local file and registers it. By default the source is
		/// the path under StreamingAssets and the target is the same relative path under the
		/// temporary cache. A file that exists at imagePath itself is used directly, and a
		/// URL-style imagePath is downloaded as given. Returns false on timeout, download error,
		/// missing file, exception or duplicate path.
		/// </summary>
		public bool AddSplashImage(string imagePath, long minMillisecondsTime)
        {
            string resourcesFullPath = Path.Combine(Application.streamingAssetsPath, imagePath);
            string localCachedFullPath = Path.Combine(Application.temporaryCachePath, imagePath);
            string localDirectory = Path.GetDirectoryName(localCachedFullPath);
            Debug.Log("Local directory " + localDirectory);

            // Failures here are only logged; the later existence checks decide whether the image
            // is usable.
            try
            {
                if (File.Exists(imagePath))
                {
                    localCachedFullPath = imagePath;
                }

                if (imagePath.Contains("jar:file") || imagePath.Contains("://"))
                {
                    resourcesFullPath = imagePath;
                }

                if (!Directory.Exists(localDirectory))
                {
                    Directory.CreateDirectory(localDirectory);
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }

            // file doesn't exist
            if (!File.Exists(localCachedFullPath))
            {
                // Reached only when no usable copy exists at the target path yet; an earlier
                // cached file is reused without being checked against its source.
                try
                {
                    if (resourcesFullPath.Contains("jar:file") || resourcesFullPath.Contains("://"))
                    {
                        int timeout = 7; // seconds
                        System.DateTime startTime = System.DateTime.Now;
                        WWW downloadObj = new WWW(resourcesFullPath); // download WWW from the URL
                        Debug.Log("trying to read file: " + resourcesFullPath);
                        // Polls until the request finishes, blocking the caller. It gives up once
                        // the elapsed whole seconds exceed the timeout, so after about 8 seconds
                        // with a timeout of 7.
                        while (!downloadObj.isDone)
                        {
                            TimeSpan waitTime = System.DateTime.Now - startTime;
                            if (waitTime.Seconds > timeout)
                            {
                                Debug.LogWarning("Timout reading splash image file " + resourcesFullPath);
                                return false;
                            }
                        }

                        // A download error rejects the image and leaves nothing in the cache.
                        if (!string.IsNullOrEmpty(downloadObj.error))
                        {
                            Debug.Log("UnityEditorPsdkSplash::readingFileIntoString Error reading " + resourcesFullPath + ":" + downloadObj.error);
                            return false;
                        }

                        Debug.Log("UnityEditorPsdkSplash:: writing splash file: " + localCachedFullPath);
                        // Writes into the cache directory created above, so a later run finds the
                        // file and skips the download.
                        File.WriteAllBytes(localCachedFullPath, downloadObj.bytes);
                        if (File.Exists(localCachedFullPath))
                        {
                            Debug.Log("UnityEditorPsdkSplash:: file created: " + localCachedFullPath);
                        }
                    }
                    else // local copy exist, use it
                    {
                        // A plain file under StreamingAssets is used where it is rather than
                        // copied.
                        if (File.Exists(resourcesFullPath))
                        {
                            localCachedFullPath = resourcesFullPath;
                        }

                        // If neither the source nor the cache copy exists, the image is rejected.
                        if (!File.Exists(localCachedFullPath))
                        {
                            Debug.LogWarning("UnityEditorPsdkSplash:: file not found:" + localCachedFullPath);
                            return false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    return false;
                }
            }

            // Two entries that resolve to the same file are kept once; the second returns false
            // and its mintime is dropped.
            if (_splashes.ContainsKey(localCachedFullPath))
            {
                Debug.LogWarning("splash already exist " + localCachedFullPath);
                return false;

            }

            _splashes.Add(localCachedFullPath, minMillisecondsTime);

            return true;
        }

        public IPsdkSplash GetImplementation()
        {
            return this;
        }

        public void psdkStartedEvent()
        {
            // Runs on the shared event-system singleton, because this class is not a MonoBehaviour
            // and can't start a coroutine itself.
            PsdkSingleton<PsdkEventSystem>.Instance.StartCoroutine(showingSplashImagesCoro());
        }

        private IEnumerator showingSplashImagesCoro()
        {
            GameObject go = null;
            GameObject rawImageGO = null;
            RawImage rawImageScript = null;

            Debug.Log("showingSplashImagesCoro");

            // The initial texture size is twice the main camera's pixel size, with the height at
            // least width/6.9. For example, a 1000x100 view gives 2000 by max(200, 289.86), so
            // 290. LoadImage then resizes the texture to the image's own size.
            float screenWidth = Camera.main.pixelRect.width * 2f;
            float screenHeight = Math.Max(Camera.main.pixelRect.height * 2f, screenWidth/6.9f);

            foreach (KeyValuePair<string, long> splash in _splashes)
            {
                // Looked up or built on the first image only, then reused for every later image.
                if (null == go)
                {
                    go = GameObject.Find("splashes");
                    if (null == go)
                    {
                        go = new GameObject("splashes");
                        Canvas canvas = go.AddComponent<Canvas>();
                        canvas.renderMode = RenderMode.ScreenSpaceOverlay;

                        CanvasScaler canvasScaler = go.AddComponent<CanvasScaler>();
                        canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
                        // A reference resolution of one under ScaleWithScreenSize, with anchors 0
                        // to 1 and zero offsets, stretches the image over the whole screen.
                        canvasScaler.referenceResolution = Vector2.one;

                        rawImageGO = new GameObject("splashImage");
                        rawImageGO.transform.parent = go.transform;
                        rawImageScript = rawImageGO.AddComponent<RawImage>();
                        RectTransform rectTrandform = rawImageGO.GetComponent<RectTransform>();
                        rectTrandform.anchorMax = Vector2.one;
                        rectTrandform.anchorMin = Vector2.zero;
                        rectTrandform.position = Vector2.zero;
                        rectTrandform.offsetMax = Vector2.zero;
                        rectTrandform.offsetMin = Vector2.zero;
                    }
                    rawImageScript = go.GetComponentInChildren<RawImage>();
                }

                Debug.Log("Showing splash " + splash.Key + " for " + splash.Value/1000.0f + " seconds");

                Texture2D t2d = new Texture2D(Convert.ToInt32(screenWidth), Convert.ToInt32(screenHeight));
                t2d.LoadImage(File.ReadAllBytes(splash.Key));
                UnityEngine.Object.Destroy(rawImageScript.texture);
                rawImageScript.texture = t2d;

                // Converts milliseconds to seconds, so 1500 becomes 1.5 s.
                yield return new WaitForSeconds(splash.Value/1000.0f);
            }

            // Done is signalled only after every image has been shown, and the canvas is removed
            // after that.
            sendSplashIsDoneMessage();
            if (null != rawImageScript)
            {
                UnityEngine.Object.Destroy(rawImageScript.texture);
            }
            UnityEngine.Object.Destroy(go);
        }

        private void sendSplashIsDoneMessage()
        {
            IPsdkAppLifeCycleManager alMgr = _psdkServiceManager.GetAppLifecycleManager();
            // Only the editor lifecycle manager is told. With any other implementation the cast
            // gives null and the message is skipped.
            UnityEditorPsdkAppLifeCycleManager alEdtMgr = alMgr.GetImplementation() as UnityEditorPsdkAppLifeCycleManager;
            if (alEdtMgr != null)
            {
                alEdtMgr.SplashIsDone();
            }
        }
	}
}
