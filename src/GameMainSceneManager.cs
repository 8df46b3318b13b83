/*
 * Runs the main cover scene. InitUI loads a background texture matched to the device, hides some
 * buttons, pulls others toward the centre, wires click and press handlers and hides the start
 * button, and CleanUI removes those handlers. PlayStart enters Play, starts the map-and-home
 * music, shows the app shelf and plays the start button's appear transition. PlayEnd leaves Play,
 * hides the shelf and may play a start sound. The mPlayStatus field controls UI touches and the
 * back key, and buttons that open pages can first wait on a parental gate inside a coroutine.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Game/Global/Scene Manager - Main")]
public class GameMainSceneManager : GameSceneManagerBase
{
    /// <summary>
    /// Scene state read by AllowUITouch and ProcessBackEvent. It is None before PlayStart and after
    /// PlayEnd, Play while the cover is interactive, and VerifyParentalGate while a gated action
    /// waits.
    /// </summary>
    private enum PlayStatus
    {
        None = 0,
        Play = 1,
        VerifyParentalGate = 2,
    }

    private PlayStatus mPlayStatus;
    
    public AudioClip startAudio;
    public string backgroundResourceName = "cover_page_bg";

    private GameUISwitchSpriteIDButton mMusicButton;
    private RenreRia.GlobalCommon.TallenorUITransitionPlayer mStartButtonTransPlayer;

    protected override void InitSceneElementTypes()
    {
        base.InitSceneElementTypes();

        // The bitwise OR adds the UI flag and keeps every flag the base already set.
        mOwnedSceneElementTypes |= RenreRia.SceneManagement.TallenorSceneManagerBase.SceneElementType.UI;
    }

    protected override void InitUI()
    {
        base.InitUI();

        Transform tBackgroundTrans = GameObject.Find("BackGround").transform;
        if (tBackgroundTrans != null)
        {
            // If no texture loads for the device, the scene's existing background stays as it is.
            Texture tBackgroundTexture = RenreRia.GlobalCommon.TallenorPlatformSpecialSettings.LoadResourceMatchDevice<Texture>(backgroundResourceName);
            if (tBackgroundTexture != null)
            {
                tBackgroundTrans.GetComponent<UITexture>().mainTexture = tBackgroundTexture;
                // The full 0 to 1 UV rect shows the whole texture, and the widget is then sized to
                // a fixed 1366 by 768.
                tBackgroundTrans.GetComponent<UITexture>().uvRect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
                tBackgroundTrans.GetComponent<UITexture>().SetDimensions(1366, 768);
            }
        }

        // Takes the first switch button under the UI root. CleanUI unhooks the handlers added
        // here, and SwitchSceneSound also uses this field.
        mMusicButton = mUiRootTrans.GetComponentInChildren<GameUISwitchSpriteIDButton>();
        mMusicButton.onWidgetClicked += OnSwitchSpriteButtonClicked;
        mMusicButton.onWidgetPressed += OnSwitchSpriteButtonPressed;
        
        if (GamePluginManager.ShareManager.IsParentalGateEnabled)
        {
            Vector3 tTrans = mMusicButton.transform.localPosition;
            // Shrinks the horizontal distance from centre to 19/20 and keeps the side: x = 400
            // becomes 380, x = -400 becomes -380, and x = 0 stays 0. This only happens when the
            // parental gate is enabled.
            float tOffset = Mathf.Abs(tTrans.x) * 19.0f / 20.0f;

            if (tTrans.x > 0.0f)
            {
                tTrans.x = tOffset;
            }
            else
            {
                tTrans.x = -tOffset;
            }

            mMusicButton.transform.localPosition = tTrans;
        }

        GameUISpriteIDButton[] tSpriteButtonArray = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
        foreach (GameUISpriteIDButton tButton in tSpriteButtonArray)
        {
            // These two buttons are deactivated and skip the handler wiring below, so this loop
            // gives them no handlers.
            if(tButton.buttonId == GameButtonId.Main_MoreGame ||
               tButton.buttonId == GameButtonId.Main_Facebook)
            {
                tButton.gameObject.SetActive(false);
                continue;
            }

            // Applies the same 19/20 pull toward the centre as above, but here the parental gate
            // setting does not matter.
            if (tButton.buttonId == GameButtonId.Main_Contest ||
                tButton.buttonId == GameButtonId.Common_Music)
            {
                Vector3 tTrans = tButton.transform.localPosition;

                float tOffset = Mathf.Abs(tTrans.x) * 19.0f / 20.0f;
                if (tTrans.x > 0.0f)
                {
                    tTrans.x = tOffset;
                }
                else
                {
                    tTrans.x = -tOffset;
                }
                
                tButton.transform.localPosition = tTrans;
            }

            if (tButton.buttonId == GameButtonId.Main_Start)
            {
                // The start button's transition player starts hidden and is shown with its appear
                // transition in PlayStart. If the component is missing, PlayStart skips that step.
                mStartButtonTransPlayer = tButton.GetComponent<RenreRia.GlobalCommon.TallenorUITransitionPlayer>();

                if (mStartButtonTransPlayer != null)
                {
                    mStartButtonTransPlayer.gameObject.SetActive(false);
                }
            }

            tButton.onWidgetClicked += OnSpriteButtonClicked;
            tButton.onWidgetPressed += OnSpriteButtonPressed;
        }

        RenreRia.DressOrganization.TallenorDressController.SharedController.StopCharacterIdleAnimation(true);

        GameMainController.SharedController.SceneCharacterRootTrans.gameObject.SetActive(false);
    }

    protected override void CleanUI()
    {
        // Handlers are removed only when the UI root exists, and before base.CleanUI runs.
        if (mUiRootTrans != null)
        {
            mMusicButton.onWidgetClicked -= OnSwitchSpriteButtonClicked;
            mMusicButton.onWidgetPressed -= OnSwitchSpriteButtonPressed;

            GameUISpriteIDButton[] spriteButtonArray = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
            foreach (GameUISpriteIDButton tButton in spriteButtonArray)
            {
                tButton.onWidgetClicked -= OnSpriteButtonClicked;
                tButton.onWidgetPressed -= OnSpriteButtonPressed;
            }
        }

        base.CleanUI();
    }

    public override void SwitchSceneSound(bool pEnabled)
    {
        base.SwitchSceneSound(pEnabled);

        mMusicButton.IsOn = pEnabled;
        // The button's UIPlaySound component is enabled only while scene sound is off, the reverse
        // of IsOn.
        mMusicButton.GetComponent<UIPlaySound>().enabled = !pEnabled;
    }

    protected override void PlayStart()
    {
        base.PlayStart();

        // Entering Play lets AllowUITouch pass and makes the back key ask to end the game.
        mPlayStatus = PlayStatus.Play;
        
        GameMainController.SharedController.PlayBgMusic(GameData.SharedData.BgMusicResourceName(GameBgMusicType.MapAndHome), true);

        mGameMainController.ShowOrHideAppShelf(true);

        if (mStartButtonTransPlayer != null)
        {
            mStartButtonTransPlayer.gameObject.SetActive(true);

            mStartButtonTransPlayer.Appear();
        }
    }

    protected override void PlayEnd()
    {
        // Leaving Play blocks UI touches at once, before the start sound and the base end
        // sequence.
        mPlayStatus = PlayStatus.None;

        mGameMainController.ShowOrHideAppShelf(false);

        
        // The one-shot sound needs music on, a start clip and an AudioSource on this object.
        if(mMainController.MusicIsOn && startAudio != null && GetComponent<AudioSource>() != null)
        {
            GetComponent<AudioSource>().PlayOneShot(startAudio);
        }

        base.PlayEnd();
    }

    public override bool ProcessBackEvent()
    {
        // The base handles the back key first. If it declines, the game is asked to end only in
        // Play, so during parental verification or after PlayEnd the event goes unhandled.
        if (base.ProcessBackEvent())
        {
            return true;
        }

        if (mPlayStatus == PlayStatus.Play)
        {
            GameMainController.SharedController.WantEndGame();
            return true;
        }

        return false;
    }

    protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
    {
        // Starts as handled. The default case clears the flag so unknown ids fall through to
        // base.ProcessButtonClick.
        bool tReturnValue = true;

        switch (pButton.ButtonId)
        {
            case GameButtonId.Main_Start:
                {
                    // Map is set as the next scene before PlayEnd runs the end sequence.
                    GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Map);

                    PlayEnd();
                }
                break;
            case GameButtonId.Main_Contest:
                {
                    GamePluginManager.ShareManager.WebViewShowContest();
                }
                break;
            case GameButtonId.Main_ForParents:
                {
                    // Gated actions run in a coroutine, so the click returns while the gate is
                    // open.
                    StartCoroutine(VerifyParentalGateAndProcessAction(GamePluginManager.ShareManager.ShowForParents));
                }
                break;
            case GameButtonId.Main_Facebook:
                {
                    StartCoroutine(VerifyParentalGateAndProcessAction(GamePluginManager.ShareManager.WebViewShowFacebook));
                }
                break;
            case GameButtonId.Main_MoreGame:
                {
                    StartCoroutine(VerifyParentalGateAndProcessAction(GamePluginManager.ShareManager.WebViewShowMoreGames));
                }
                break;
            default:
                tReturnValue = false;
                break;
        }

        if (!tReturnValue)
        {
            tReturnValue = base.ProcessButtonClick(pButton);
        }

        return tReturnValue;
    }

    /// <summary>
    /// Switches to VerifyParentalGate, which blocks UI touches, and runs pAction only if verified.
    /// With the gate disabled the flag starts true and nothing waits. Otherwise the coroutine waits
    /// on ShowParentalGate, whose callback writes the result. Play is restored whether or not
    /// verification passed, and a null action leaves the state unchanged.
    /// </summary>
    IEnumerator VerifyParentalGateAndProcessAction(System.Action pAction)
    {
        if (pAction != null)
        {
            mPlayStatus = PlayStatus.VerifyParentalGate;

            bool isVerifyed = !GamePluginManager.ShareManager.IsParentalGateEnabled;

            if (!isVerifyed)
            {
                yield return StartCoroutine(GamePluginManager.ShareManager.ShowParentalGate
                    (
                        delegate(bool pIsverified)
                        {
                            isVerifyed = pIsverified;
                        }
                    )
                );
            }

            if (isVerifyed)
            {
                pAction();
            }
            
            mPlayStatus = PlayStatus.Play;
        }
    }

    protected override bool AllowUITouch {
        get 
        {
            // Touches are refused in every state but Play, and in Play the base decides.
            if(mPlayStatus != PlayStatus.Play)
            return false;

            return base.AllowUITouch;
        }
    }
}
