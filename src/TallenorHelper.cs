/*
 * Fixed numeric codes for store platforms and languages; because every value is written out,
 * reordering the members doesn't change them.
 */
using UnityEngine;

/// <summary>
/// Should match PlatformType in PsdkTallenor.h
/// </summary>
public enum TallenorPlatform
{
    Unknown = 0,
    iOS = 1,
    Amazon = 2,
    GooglePlay = 3,
    WP8 = 4
}

public enum GameLanguage
{ 
    English	            = 0,
    ChineseSimplified	= 1,
    Japanese	        = 2,
	Korean	            = 3,
	ChineseTraditional	= 4,
	Russia				= 5,
}
