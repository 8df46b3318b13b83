/*
 * Immutable pair of a background music name and its playback volume, which defaults to 0.7 when no
 * volume is given.
 */
using UnityEngine;

public class GameBgMusicContentInfo
{
	public GameBgMusicContentInfo (string pBgMusicName, float pBgMusicVolum = 0.7f)
	{
		mBgMusicName = pBgMusicName;
		mBgMusicVolum = pBgMusicVolum;
	}


	public string BgMusicName
	{
		get { return mBgMusicName; }
	}


	public float BgMusicVolum
	{
		get { return mBgMusicVolum;}
	}


	string mBgMusicName;
	float mBgMusicVolum = 0.7f;
}
