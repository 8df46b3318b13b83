/// <summary>
/// Identifies each purchasable product; values count up from 0 in declaration order, so inserting
/// or reordering members renumbers every later one.
/// </summary>
public enum GameStoreProductId
{
    Unlock_All = 0,
    SceneLimitation_Spa,
    SceneLimitation_Photo,
    SceneLimitation_Ballroom,
    Dresses,
    RemoveAds,
    Invitations,
    Jewelry_Hair,
    Veils_Gloves_Shoes,
    Hidden_Cinderella,
    Hidden_PrincessBell
}
