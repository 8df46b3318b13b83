/*
 * Runs the prince-selection scene. When the UI is set up, it spawns three prince sprites from a
 * prefab under the UI's UIPanel and hooks up their click and press events. A click stores the
 * chosen prince's name in the shared GameData and switches to the Dance scene. Other buttons go to
 * the base handlers, and back goes to the Map scene unless the base consumes it. Once a prince is
 * Selected, or whenever the scene status is not ScenePlay, UI touches are refused, so only one
 * choice is ever made. CleanUI detaches the handlers that InitUI attached before the base cleanup
 * runs.
 */
using UnityEngine;
using System.Collections.Generic;

using RenreRia.SceneManagement;
using RenreRia.GlobalCommon;

[AddComponentMenu("Game/Global/Scene Manager - Prince")]
public class GamePrinceSceneManager : GameSceneManagerBase
{
    private enum PlayStatus
    {
        None,
        Play,

        Selected,
    }

    private GameData mData;
    private PlayStatus mPlayStatus = PlayStatus.None;

    public GameObject princePrefabObject;

    private List<GameObject> mPrinces = null;

    protected override void Init()
    {
        base.Init();
        // Clearing the prince name means the shared data holds no choice until a character is
        // clicked in this scene.
        mData = GameData.SharedData;
        mData.prince = string.Empty;
    }

    protected override void InitSceneElementTypes()
    {
        base.InitSceneElementTypes();
        mOwnedSceneElementTypes |= SceneElementType.UI;
    }

    protected override void InitUI()
    {
        base.InitUI();
        foreach (GameUISpriteIDButton tWidget in mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>())
        {
            tWidget.onWidgetClicked += OnSpriteButtonClicked;
            tWidget.onWidgetPressed += OnSpriteButtonPressed;
        }
        // Holds the spawned prince objects in creation order; OnPrinceCharacterClicked finds the
        // clicked one by its index in this list.
        mPrinces = new List<GameObject>();
        UIPanel tUiPanel = mUiRootTrans.GetComponentInChildren<UIPanel>();
        if (tUiPanel != null)
        {
            for (int i = 0; i < 3; i ++)
            {
                string tPrinceName = string.Format("prince_{0}", i+1);
                GameObject tObject = TallenorGlobalDefs.AddChild(tUiPanel.gameObject, tPrinceName, princePrefabObject);
                if (tObject != null)
                {
                    mPrinces.Add(tObject);
                    // Spreads the princes around the panel centre: i = 0, 1 and 2 give x = -325, 0
                    // and 325, all at y = -50.
                    tObject.transform.localPosition = new Vector3((i-1)*325,-50,0);
                    UISprite tSprite = tObject.GetComponent<UISprite>();
                    // Sprite names are one-based, so i = 0 shows select_prince_01.
                    tSprite.spriteName = string.Format("select_prince_0{0}", i+1);
                    tSprite.MakePixelPerfect();
                    GamePrinceCharacter tPrince = tObject.GetComponent<GamePrinceCharacter>();
                    if (tPrince != null)
                    {
                        tPrince.onWidgetClicked += OnPrinceCharacterClicked;
                        tPrince.onWidgetPressed += OnPrinceCharacterPressed;
                    }
                }
            }
        }
    }

    protected override void CleanUI()
    {
        if (mUiRootTrans != null)
        {
            foreach (GameUISpriteIDButton tWidget in mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>())
            {
                tWidget.onWidgetClicked -= OnSpriteButtonClicked;
                tWidget.onWidgetPressed -= OnSpriteButtonPressed;
            }
            // Removes the handlers from the same widgets InitUI subscribed, and the base cleanup
            // runs only after that.
            if (mPrinces != null)
            {
                for (int i = 0; i < mPrinces.Count; i ++)
                {
                    GamePrinceCharacter tPrince = mPrinces[i].GetComponent<GamePrinceCharacter>();
                    tPrince.onWidgetClicked -= OnPrinceCharacterClicked;
                    tPrince.onWidgetPressed -= OnPrinceCharacterPressed;
                }
            }
        }
        base.CleanUI();
    }

    /// <summary>
    /// Handles no button of its own, so every click is left to the base class.
    /// </summary>
    protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
    {
        bool tIsClick = false;

        tIsClick = base.ProcessButtonClick(pButton);

        return tIsClick;
    }

    protected void OnPrinceCharacterClicked(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
    {
        // Ignored once a prince is selected or when the scene is not in ScenePlay; see
        // AllowUITouch.
        if (!AllowUITouch)
        {
            return;
        }
        // Compares the clicked widget's GameObject with each spawned prince. The first match is
        // marked selected and its index is passed on.
        for (int i = 0; i < mPrinces.Count; i ++)
        {
            GamePrinceCharacter tPrince = mPrinces[i].GetComponent<GamePrinceCharacter>();
            if (pButton.gameObject == mPrinces[i])
            {
                tPrince.Selected = true;
                ChoosePrince(i);
                break;
            }
        }
    }

    protected void OnPrinceCharacterPressed(TallenorUIWidget<TallenorUISpriteButtonData> pButton, bool pIsDown)
    {
        if (!AllowUITouch)
        {
            return;
        }
        // Mirrors the touch state on the widget, so it shows as pressed while the finger is down.
        pButton.Pressed = pIsDown;
    }

    private void ChoosePrince(int pPrinceIndex)
    {
        mPlayStatus = PlayStatus.Selected;
        // Turns the zero-based index into a one-based name: index 0 stores prince_001 and index 2
        // stores prince_003.
        mData.prince = string.Format("prince_00{0}", pPrinceIndex + 1);
        // Sets Dance as the next scene before PlayEnd ends this one.
        GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Dance);
        PlayEnd();
    }

    protected override bool AllowUITouch
    {
        get
        {
            // Selected blocks every later click, so the first chosen prince is the one kept.
            if (mPlayStatus == PlayStatus.Selected || mSceneStatus != SceneStatus.ScenePlay)
            {
                return false;
            }
            return base.AllowUITouch;
        }
    }

    public override bool ProcessBackEvent()
    {
        Debug.LogWarning("ProcessBackEvent");
        if (base.ProcessBackEvent())
        {
            return true;
        }
        // When the base does not consume back, the scene returns to the Map.
        mGameMainController.WillSwitchNextScene(GameSceneId.Map);
        PlayEnd();
        return true;
    }
}
