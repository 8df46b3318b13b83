/*
 * Holds one store product's bundle id, title, UI data and preview texture, a price and currency
 * symbol filled in from outside, and the contents it grants. Purchase grants the contents as a new
 * purchase and writes a PlayerPrefs marker derived from the bundle id. LoadPurchaseStatus
 * recomputes that marker and, when it matches, re-grants the contents as a restore.
 */
using UnityEngine;

namespace RenreRia.GlobalCommon
{
    public class TallenorStoreProductItemData
    {
        public TallenorStoreProductItemData(string pPrefix, string pBundleId, string pTitle, TallenorUIWidgetData pUiData, string pUiPreviewTexture, TallenorStoreProductItemContentBaseData[] pContents)
        {
            mEncryptPrefix = pPrefix;

            mBundleId = pBundleId;
            mTitle = pTitle;
            mUiData = pUiData;
            mUIPreviewTexture = pUiPreviewTexture;

            mContents = pContents;

            mPrice = string.Empty;
            mCurrencySymbol = string.Empty;
            mPurchased = false;
        }

        public string BundleId
        {
            get
            {
                return mBundleId;
            }
        }

        public string Title
        {
            get
            {
                return mTitle;
            }
        }

        public TallenorUIWidgetData UIData
        {
            get
            {
                return mUiData;
            }
        }

        public string UIPreviewTexture
        {
            get
            {
                return mUIPreviewTexture;
            }
        }

        public string Price
        {
            get
            {
                return mPrice;
            }

            set
            {
                mPrice = value;
            }
        }

        public string CurrencySymbol
        {
            get
            {
                return mCurrencySymbol;
            }

            set
            {
                mCurrencySymbol = value;
            }
        }

        /// <summary>
        /// Calls after the first do nothing, so contents are granted once per object. The key is
        /// the hash of the bundle id and the value is the hash of prefix plus bundle id, so a
        /// stored value only matches for the same prefix.
        /// </summary>
        public void Purchase()
        {
            if (mPurchased)
            {
                return;
            }
            mPurchased = true;

            ObtainProductContents(true);

            {
                string key = mBundleId.GetHashCode().ToString();
                int value = (mEncryptPrefix + mBundleId).GetHashCode();
                PlayerPrefs.SetInt(key, value);
            }
        }

        /// <summary>
        /// An absent key or a different stored value leaves the product unpurchased. A match marks
        /// it purchased and grants the contents with pIsPurchasedNew false.
        /// </summary>
        public void LoadPurchaseStatus()
        {
            string key = mBundleId.GetHashCode().ToString();
            if (PlayerPrefs.HasKey(key))
            {
                int storedValue = PlayerPrefs.GetInt(key);
                int value = (mEncryptPrefix + mBundleId).GetHashCode();
                if (storedValue == value)
                {
                    mPurchased = true;

                    ObtainProductContents(false);
                }
            }
        }

        /// <summary>
        /// True when there are no contents or every content reports itself obtained.
        /// </summary>
        public virtual bool IsContentsObtained
        {
            get
            {
                if (mContents != null)
                {
                    foreach (var m in mContents)
                    {
                        if (!m.IsObtained())
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
        }

        protected void ObtainProductContents(bool pIsPurchasedNew)
        {
            if (mContents != null)
            {
                foreach (var m in mContents)
                {
                    m.Obtain(pIsPurchasedNew);
                }
            }
        }

        private string mEncryptPrefix;

        private string mBundleId;
        private string mTitle;
        private string mPrice;
        private string mCurrencySymbol;

        private TallenorUIWidgetData mUiData;
        private string mUIPreviewTexture;
        private bool mPurchased;

        private TallenorStoreProductItemContentBaseData[] mContents;

    }
}
