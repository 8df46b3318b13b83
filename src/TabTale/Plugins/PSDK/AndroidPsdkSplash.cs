/*
 * Android splash backend that registers a native splash delegate object with the platform SDK's
 * Java class, which the Android service manager holds, so the native side takes over the splash
 * display.
 */
namespace TabTale.Plugins.PSDK
{
    using UnityEngine;

    public class AndroidPsdkSplash : IPsdkService, IPsdkAndroidService, IPsdkSplash
    {
        private AndroidPsdkServiceMgr _sm;

        public AndroidPsdkSplash(IPsdkServiceManager sm)
        {
            // sm must be an AndroidPsdkServiceMgr; otherwise the cast leaves _sm null and
            // SetupSplash throws when it reads JavaClass.
            _sm = sm as AndroidPsdkServiceMgr;
        }

        public bool SetupSplash()
        {
            AndroidJavaObject psdkClass = _sm.JavaClass;

            AndroidJavaObject unitySplashDelegate = new AndroidJavaObject("com.tabtale.publishingsdk.unity.UnitySplashDelegate");
            psdkClass.CallStatic("setSplashDelegate", unitySplashDelegate);

            return true;
        }

        public IPsdkSplash GetImplementation()
        {
            return this;
        }

        public AndroidJavaObject GetUnityJavaObject()
        {
            return null;
        }

        public void psdkStartedEvent()
        {
            AndroidJavaObject unityJavaObj = GetUnityJavaObject();

        }

	}
}
