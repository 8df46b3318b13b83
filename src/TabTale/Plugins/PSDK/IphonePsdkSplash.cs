/*
 * iOS splash backend that passes splash setup to a native function linked into the app and does
 * nothing when the SDK starts.
 */
namespace TabTale.Plugins.PSDK
{
    using UnityEngine;
    using System.Runtime.InteropServices;

	internal class IphonePsdkSplash : IPsdkService, IPsdkSplash
    {
        public IphonePsdkSplash(IPsdkServiceManager sm)
        {
        }

        /// <summary>
        /// "__Internal" binds to a function compiled into the iOS app binary itself, and
        /// SetupSplash returns its result unchanged.
        /// </summary>
        [DllImport("__Internal")]
        private static extern bool psdkSetupUnitySplash();

        public bool SetupSplash()
        {
            return psdkSetupUnitySplash();
        }

        public IPsdkSplash GetImplementation()
        {
            return this;
        }

        public void psdkStartedEvent()
        {
        }

	}


}
