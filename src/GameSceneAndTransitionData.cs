/// <summary>
/// Data records for scenes and transitions. GameSceneData pairs a scene id with a manager resource
/// name and an additive flag, which defaults to false. GameTransitionData names a transition
/// resource and its in, idle and out animation names.
/// </summary>
internal class GameSceneData
{
    public GameSceneId sceneId;
    public string managerNameInResources;
    public bool isAdditive;

    public GameSceneData(GameSceneId pSceneId, string pManagerName, bool pIsAdditive = false)
    {
        sceneId = pSceneId;
        managerNameInResources = pManagerName;
        isAdditive = pIsAdditive;
    }
}

internal class GameTransitionData
{
    public string nameInResources;
    public string inAnimationName;
    public string idleAnimationName;
    public string outAnimationName;

    public GameTransitionData(string pName, string pInAnim, string pIdleAnim, string pOutAnim)
    {
        nameInResources = pName;
        inAnimationName = pInAnim;
        idleAnimationName = pIdleAnim;
        outAnimationName = pOutAnim;
    }
}
