/// <summary>
/// Background-music codes by scene, with explicit values 0 to 8; several scenes share a track, as
/// the notes beside them list.
/// </summary>
public enum GameBgMusicType{
	Default = 0,					//HomeScene,MapScene
	MapAndHome = 1,
	Spa = 2,
	DressUpScene = 3,
	MakeUpScene = 4,
	CinemaAndPhotoStudio = 5,		// CinemaScene,PhotoStudioScene
	BallRoomBG_Random = 6,			// BallRoomBG_Random,CastleScene
	BallRoomBG_Ending = 7,			// BallRoomBG_Ending,PhotoStudioScene
	StoreScene = 8					// 商店BGM
};
