/*
 * Chooses a splash backend for the running platform and forwards every call to it. iOS and Android
 * get native-bridge backends, and the macOS and Windows editors get the Unity-drawn one. Any other
 * platform throws during construction, so the service can never exist there.
 */
namespace TabTale.Plugins.PSDK
{
    using System;
    using UnityEngine;

	public class PsdkSplashService : IPsdkService, IPsdkSplash
    {
        private IPsdkSplash _impl;

        public PsdkSplashService(IPsdkServiceManager sm)
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    // Each backend gets the manager's underlying implementation, not sm itself;
                    // the Android backend's cast needs its own manager type.
                    _impl = new IphonePsdkSplash(sm.GetImplementation());
                    break;

                case RuntimePlatform.Android:
                    _impl = new AndroidPsdkSplash(sm.GetImplementation());
                    break;


                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.WindowsEditor:
                    _impl = new UnityEditorPsdkSplash(sm.GetImplementation());
                    break;

                default:
                    throw new Exception("Platform not supported for Splash.");
            }
        }

        public bool SetupSplash()
        {
            return _impl.SetupSplash();
        }

        public IPsdkSplash GetImplementation()
        {
            return _impl;
        }

        public void psdkStartedEvent()
        {
            _impl.psdkStartedEvent();
        }
    }
}
