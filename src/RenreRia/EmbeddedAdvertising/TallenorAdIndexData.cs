using System.Collections.Generic;
using Boomlagoon.JSON;

namespace RenreRia.EmbeddedAdvertising
{
    /// <summary>
    /// The ad index (index.json), for example:
    /// {"MainAppId": -1, "UpdateTime": "2016-05-01 10:00:00", "LoopDelay": 30,
    ///  "AppDatas": [{"Id": 1, "BundleId": "...", "UrlScheme": "...", "Icon": "http://.../icon.png",
    ///                "PromotionUrl": "https://...", "PromotionUrlDeep": "market://..."}]}
    /// </summary>
    public class TallenorAdIndexData
    {
        private const string mMainAppIdKey = "MainAppId";
        private const string mUpdateTimeKey = "UpdateTime";
        private const string mLoopDelayKey = "LoopDelay";
        private const string mAppDatasKey = "AppDatas";

        /// <summary>
        /// Seconds between two ads when the index gives none.
        /// </summary>
        private const double mDefaultLoopDelay = 30;

        public List<TallenorAdIndexAppData> AppDatas
        {
            get;
            private set;
        }

        /// <summary>
        /// Id of the app to show every time; one that matches no app (-1 when missing) lets the ads
        /// take turns.
        /// </summary>
        public long MainAppId
        {
            get;
            private set;
        }

        /// <summary>
        /// When the index was last changed; a later time makes the controllers download the images again.
        /// </summary>
        public string UpdateTime
        {
            get;
            private set;
        }

        /// <summary>
        /// Seconds between two ads.
        /// </summary>
        public double LoopDelay
        {
            get;
            private set;
        }

        /// <summary>
        /// Reads the index. It gives null when there is no object or no "AppDatas" array; array
        /// elements that are not objects are skipped.
        /// </summary>
        public static TallenorAdIndexData PhaseData(JSONObject pJson)
        {
            if (pJson == null || !pJson.ContainsKey(mAppDatasKey))
            {
                return null;
            }

            JSONArray appArray = pJson.GetArray(mAppDatasKey);
            if (appArray == null)
            {
                return null;
            }

            TallenorAdIndexData indexData = new TallenorAdIndexData();
            indexData.MainAppId = pJson.ContainsKey(mMainAppIdKey) ? (long)pJson.GetNumber(mMainAppIdKey) : -1;
            indexData.UpdateTime = pJson.ContainsKey(mUpdateTimeKey) ? (pJson.GetString(mUpdateTimeKey) ?? string.Empty) : string.Empty;
            indexData.LoopDelay = pJson.ContainsKey(mLoopDelayKey) ? pJson.GetNumber(mLoopDelayKey) : mDefaultLoopDelay;

            indexData.AppDatas = new List<TallenorAdIndexAppData>();
            for (int i = 0; i < appArray.Length; i++)
            {
                JSONValue appValue = appArray[i];
                if (appValue == null || appValue.Type != JSONValueType.Object)
                {
                    continue;
                }

                indexData.AppDatas.Add(TallenorAdIndexAppData.PhaseData(appValue.Obj));
            }

            return indexData;
        }
    }
}
