/*
 * Button codes grouped by screen in separate numeric ranges, where members after an explicit value
 * count up from it, plus the main dress categories. Store_Preview_Buy and Store_RemoveAds are both
 * 72, so they compare equal, and converting 72 to a name can give either.
 */
using TabTale;



using UnityEngine;

public enum GameButtonId
{
    None = 0,
	
	Common_Home = 1,
    /// <summary>
    /// Counts up from Common_Home: Next is 2 and so on up to Effect at 10.
    /// </summary>
    Common_Next,
    Common_Back,
	Common_Close,
	Common_Shoot,
	Common_Music,
	Common_Map,
    Common_Store,
    Common_SystemMenu,
    Common_Effect,

	Main_Start = 21,
    Main_ForParents,
    Main_Contest,
	Main_MoreGame,
    Main_Facebook,
	
	Dress_Random = 31,

	Photo_ModeSwitch = 42,
	Photo_CameraSwitch,
	Photo_ImageAlbum,
	Photo_ImagePrev,
	Photo_ImageNext,
	Photo_Effect,
	
	Map_Role = 51,
	Map_SPA,
	Map_Makeup,
	Map_Dressup,
	Map_RedCarpet,
	Map_Store,
	Map_Photo,
	Map_Prince,
	
	Role_Reset = 61,
	
	Store_Restore = 71,
	Store_Preview_Buy = 72,
	Store_RemoveAds = 72,
	Store_Close = 73,
	Store_Shop = 74,
	Store_GodMode = 75,   // 吃虫子后，出现仙女教母，戴上王冠

	Share_PhotoAlbum = 81,
	Share_Mail,
	Share_Contest,
	Share_Facebook,
	Share_SinaWeibo,
	Share_Btn,

    Award_SignCenter = 91,
    Award_Tips = 92,

    SceneLock_UnLock = 101,
    /// <summary>
    /// SceneLock_LeftTime is 102, just below Invitation_Go at 103.
    /// </summary>
    SceneLock_LeftTime,
    // 公主场景增加引导单击
    Invitation_Go = 103,
    Invitation_Later,

    // 3D公主测试
    Prince_1 = 110,
    Prince_2,
    Prince_3,
    Dance_Camera,
    Dance_Restart,
};

public enum GameDressMainCategory
{
	/// <summary>
	/// The following members count up from Non: Dressup is 1, Makeup 2, Skins 3 and Spa 4.
	/// </summary>
	Non = 0,
	Dressup,// 天生丽质
	Makeup, // 浓妆淡抹
	Skins,  // 肤色
	Spa,    //Spa
}
