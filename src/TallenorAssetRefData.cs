/*
 * Tracks one downloadable resource whose download starts lazily the first time DownloadProgress is
 * read while no request is running. A negative version fetches without caching; any other version
 * goes through the cache. Subclasses extract their data in ObtainDatasFromWWW, which must call the
 * base to mark completion. They also report live use through HasUsingDatas, so CleanAllUnusedDatas
 * can reset the record for a later re-download.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TallenorAssetRefData
{
	protected TallenorAssetRefData(string pUrl, int pVersion)
	{
		this.mUrl = pUrl;
		this.mVersion = pVersion;
		this.mWWW = null;
		this.mIsDownloaded = false;
	}

	public bool IsDownloading
	{
		get {
			return this.mWWW != null;
		}
	}

	public bool IsDownloaded
	{
		get {
			return this.DownloadProgress >= 1f;
		}
	}

	public bool IsCleaned
	{
		get {
			if(!this.CanCleaned) {
				return false;
			}

			return this.IsDownloaded;
		}
	}

	public float DownloadProgress
	{
		get {
			if(mIsDownloaded) {
				return 1f;
			}

			if(this.mWWW != null) {
				// Progress is capped at 0.99, so 1 is reported only after the data has been
				// extracted, not merely received.
				return Mathf.Clamp(this.mWWW.progress, 0f, 0.99f);
			} else {
				// The coroutine runs on a shared controller and sets mWWW before its first yield,
				// so later reads see a download in progress and do not start another one.
				RenreRia.DressOrganization.TallenorDressController.SharedController.StartCoroutine(this.Download());
				return 0f;
			}
		}
	}

	protected string mUrl;
	protected int mVersion;
	private WWW mWWW;
	private bool mIsDownloaded;

	private IEnumerator Download()
	{
		if(this.mVersion < 0) {
			this.mWWW = new WWW(this.mUrl);
		} else {
			this.mWWW = WWW.LoadFromCacheOrDownload(this.mUrl, this.mVersion);
		}
			
		yield return this.mWWW;
		if(this.mWWW.error == null) {
			this.ObtainDatasFromWWW(this.mWWW);
		} else {
			UnityEngine.Debug.LogWarning("WWW download: url[" + this.mUrl + "] ver[" + this.mVersion + "]: err[" + this.mWWW.error + "].");
		}
		this.mWWW = null;
	}

	protected virtual void ObtainDatasFromWWW(WWW pWWW)
	{
		mIsDownloaded = true;
	}

	public bool CleanAllUnusedDatas()
	{
		if(!this.CanCleaned) {
			return false;
		}

		this.CleanUnusedDatas();

		if(!this.HasUsingDatas) {
			this.mIsDownloaded = false;
			return true;
		}

		return false;
	}

	private bool CanCleaned
	{
		get {
			return this.mIsDownloaded && this.mWWW == null;
		}
	}

	protected virtual bool HasUsingDatas
	{
		get {
			return false;
		}
	}

	protected virtual void CleanUnusedDatas()
	{
	}
}
