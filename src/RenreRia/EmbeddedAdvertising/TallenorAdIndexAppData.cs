using Boomlagoon.JSON;

namespace RenreRia.EmbeddedAdvertising
{
    /// <summary>
    /// One promoted app of the ad index (an element of the index's "AppDatas" array).
    /// </summary>
    public class TallenorAdIndexAppData
    {
        private const string mIdKey = "Id";
        private const string mBundleIdKey = "BundleId";
        private const string mUrlSchemeKey = "UrlScheme";
        private const string mIconKey = "Icon";
        private const string mPromotionUrlKey = "PromotionUrl";
        private const string mPromotionUrlDeepKey = "PromotionUrlDeep";

        public long Id
        {
            get;
            private set;
        }

        /// <summary>
        /// The app's package name, used to tell whether it is installed.
        /// </summary>
        public string BundleId
        {
            get;
            private set;
        }

        public string UrlScheme
        {
            get;
            private set;
        }

        /// <summary>
        /// URL of the image that the ad shows.
        /// </summary>
        public string Icon
        {
            get;
            private set;
        }

        /// <summary>
        /// Store page opened when the ad is touched.
        /// </summary>
        public string PromotionUrl
        {
            get;
            private set;
        }

        /// <summary>
        /// Store link opened instead of PromotionUrl when the device can open it.
        /// </summary>
        public string PromotionUrlDeep
        {
            get;
            private set;
        }

        /// <summary>
        /// Reads one app object. A missing id is 0 and a missing text empty; no object gives null.
        /// </summary>
        public static TallenorAdIndexAppData PhaseData(JSONObject pJson)
        {
            if (pJson == null)
            {
                return null;
            }

            TallenorAdIndexAppData appData = new TallenorAdIndexAppData();
            appData.Id = pJson.ContainsKey(mIdKey) ? (long)pJson.GetNumber(mIdKey) : 0;
            appData.BundleId = ReadString(pJson, mBundleIdKey);
            appData.UrlScheme = ReadString(pJson, mUrlSchemeKey);
            appData.Icon = ReadString(pJson, mIconKey);
            appData.PromotionUrl = ReadString(pJson, mPromotionUrlKey);
            appData.PromotionUrlDeep = ReadString(pJson, mPromotionUrlDeepKey);
            return appData;
        }

        private static string ReadString(JSONObject pJson, string pKey)
        {
            if (!pJson.ContainsKey(pKey))
            {
                return string.Empty;
            }

            return pJson.GetString(pKey) ?? string.Empty;
        }
    }
}
