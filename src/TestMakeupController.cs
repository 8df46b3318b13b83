/*
 * Drives a touch-based makeup painting demo on a target mesh. Finger motion events are raycast
 * against the target's MeshCollider, and the kit paints at the hit UV. Each step record sets the
 * kit's layer, brush, canvas mask and pattern. An IMGUI strip on the right edge edits the
 * rotation, brush size, color, mode and step. In erase mode on a Mask step, paint comes from
 * showerhead collisions while finger moves only reposition the showerhead, and mIsMaking gates
 * both paths from gesture start to end.
 */
using UnityEngine;

public class TestMakeupController : MonoBehaviour
{
    public GameObject makeupTarget;

    public MakeupStepData[] makeupStepDatas;

    private RenreRia.MakeupSalon.TallenorMakeupPaintKit mMakeupKit;

    private MakeupStepData mCurrMakeupStepData;

    private int mCurrMakeupStepIndex;

    private MeshCollider mTargetCollider;

    /// <summary>
    /// True from a gesture start that counts as makeup until its end; Updated and shower collisions
    /// do nothing while it is false.
    /// </summary>
    private bool mIsMaking;

    /// <summary>
    /// Right eighth of the screen at full height, computed once from the screen size; at 1024x768
    /// it is x 896, width 128, height 768. Because it spans the whole height, the different y
    /// origins of GUI and touch coordinates don't affect IsInsideUI.
    /// </summary>
    private static Rect uiRect = new Rect(Screen.width * 7 / 8, 0, Screen.width / 8, Screen.height);

    #region Eyelash

    public GameObject eyeLash;

    private Material eyeLashMaterial;

    #endregion

    #region Character rotation

    public Transform characterRootTrans;

    /// <summary>
    /// Yaw shown by the rotation slider; it starts from the root's current y angle and is written
    /// back to the root on every OnGUI call.
    /// </summary>
    private float mCharacterRotationAngle;

    #endregion

    #region Erase

    public TallenorMakeupShowerhead showerhead;

    #endregion

    #region Enum & SerializableClass

    public enum MakeupStepType
    {
        Mask = 0,
        EyeBrow,
        EyeShadow,
        EyeLine,
        LipStick,
        LipGloss,
        Rouge,
    }

    [System.Serializable]
    public class MakeupStepData
    {
        public MakeupStepType stepType;
        public string stepName;
        public int layerId;
        public Texture2D brushMask;
        public Texture2D eraseMask;
        public Texture2D canvasMask;
        public Texture2D patternMask;
        public TallenorMakeupPattern.FillMode patternFillMode;
    }

    #endregion

    #region MonoBehaviour API

    void Awake()
    {
        InitFingerGestures();
    }

    /// <summary>
    /// The kit and eyelash material must exist before SwitchMakeupStep(0), which configures the kit
    /// and sets the eyelash alpha.
    /// </summary>
    void Start()
    {
        mTargetCollider = makeupTarget.GetComponent<MeshCollider>();

        mIsMaking = false;

        eyeLashMaterial = eyeLash.GetComponent<Renderer>().material;

        mCharacterRotationAngle = characterRootTrans.eulerAngles.y;

        mMakeupKit = new RenreRia.MakeupSalon.TallenorMakeupPaintKit(makeupTarget, null);

        SwitchMakeupStep(0);
    }

    #endregion

    #region Step

    /// <summary>
    /// Out-of-range indices are ignored, so the GUI arrows cannot step past either end. Each switch
    /// builds a new brush, mask and pattern from the step record and returns to paint mode, and the
    /// GUI's size and color edits then act on that new brush.
    /// </summary>
    private void SwitchMakeupStep(int pStepIndex)
    {
        if (pStepIndex < 0 || pStepIndex >= makeupStepDatas.Length)
            return;

        mCurrMakeupStepIndex = pStepIndex;

        mCurrMakeupStepData = makeupStepDatas[mCurrMakeupStepIndex];

        mMakeupKit.SetCurrentCanvasLayer(mCurrMakeupStepData.layerId);
        mMakeupKit.CurrentBrush = new TallenorMakeupBrush(mCurrMakeupStepData.brushMask);
        mMakeupKit.CurrentPaintMask = new TallenorMakeupMask(mCurrMakeupStepData.canvasMask);
        mMakeupKit.CurrentPattern = new TallenorMakeupPattern(mCurrMakeupStepData.patternMask, mCurrMakeupStepData.patternFillMode);

        SwitchEraseMode(false);

        switch (mCurrMakeupStepData.stepType)
        {
            // Eye shadow and eye liner steps fade the lashes to 0.3 alpha; every other step makes
            // them fully opaque again.
            case MakeupStepType.EyeShadow:
            case MakeupStepType.EyeLine:
                eyeLashMaterial.SetFloat("_Alpha", 0.3f);
                break;

            default:
                eyeLashMaterial.SetFloat("_Alpha", 1.0f);
                break;
        }
    }

    #endregion

    #region Gesture detection

    /// <summary>
    /// Without a FingerGestures instance, the error is logged and Debug.Break pauses the editor.
    /// Otherwise, a motion detector is added to that instance's object, and its stationary and move
    /// events both go to HandleOnFinger.
    /// </summary>
    private void InitFingerGestures()
    {
        FingerGestures finger = FingerGestures.Instance;

        if (finger == null)
        {
            Debug.LogError("need real FingerGestures plugin !!!!");
            Debug.Break();
            return;
        }

        GameObject fingerRootObject = finger.gameObject;

        FingerMotionDetector motionDetector = fingerRootObject.AddComponent<FingerMotionDetector>();
        motionDetector.OnFingerStationary += HandleOnFinger;
        motionDetector.OnFingerMove += HandleOnFinger;
    }

    private void HandleOnFinger(FingerMotionEvent eventData)
    {
        Ray ray = Camera.main.ScreenPointToRay(eventData.Position);
        RaycastHit hit;
        bool hasHit = mTargetCollider.Raycast(ray, out hit, Mathf.Infinity);

        switch (eventData.Phase)
        {
            case FingerMotionPhase.Started:
                // Touches that begin inside the GUI strip leave mIsMaking unchanged, so the
                // controls can be used without painting.
                if (IsInsideUI(eventData.Position))
                    break;

                mIsMaking = hasHit;

                // Erasing on a Mask step starts the gesture even when the finger misses the face,
                // because the showerhead does the work.
                if (mCurrMakeupStepData.stepType == MakeupStepType.Mask && mMakeupKit.IsEraseMode)
                {
                    mIsMaking = true;

                    showerhead.ShowerStart();
                }

                break;

            case FingerMotionPhase.Updated:
                if (mIsMaking)
                {
                    // While the shower runs, the finger only moves the showerhead, and paint comes
                    // from OnShowerCollision.
                    if (showerhead.ShowerIsRunning)
                    {
                        MoveShowerhead(ray);
                    }
                    else if (hasHit)
                    {
                        mMakeupKit.Paint(hit.textureCoord);
                    }
                }
                break;

            case FingerMotionPhase.Ended:
                if (mIsMaking)
                {
                    if (mCurrMakeupStepData.stepType == MakeupStepType.Mask && mMakeupKit.IsEraseMode)
                    {
                        showerhead.ShowerEnd();
                    }
                    mMakeupKit.PaintEnd();
                    mIsMaking = false;
                }
                break;
        }
    }

    #endregion

    #region Erase

    /// <summary>
    /// When the step has separate brush and erase masks, the brush texture is swapped to match the
    /// mode. On Mask steps, entering erase mode subscribes OnShowerCollision and leaving it
    /// unsubscribes.
    /// </summary>
    private void SwitchEraseMode(bool pIsEraseMode)
    {
        mMakeupKit.IsEraseMode = pIsEraseMode;

        if (mCurrMakeupStepData.brushMask != mCurrMakeupStepData.eraseMask)
        {
            mMakeupKit.CurrentBrush.Mask = mMakeupKit.IsEraseMode ? mCurrMakeupStepData.eraseMask : mCurrMakeupStepData.brushMask;
        }

        if (mCurrMakeupStepData.stepType == MakeupStepType.Mask)
        {
            if (mMakeupKit.IsEraseMode)
            {
                showerhead.OnShowerCollision += OnShowerCollision;
            }
            else
            {
                showerhead.OnShowerCollision -= OnShowerCollision;
            }
        }
    }

    /// <summary>
    /// Casts a ray from the camera through the centre of the colliding bounds and paints where it
    /// meets the target, so the spot behind the shower contact is erased.
    /// </summary>
    private void OnShowerCollision(Bounds pBounds)
    {
        if (!mIsMaking)
            return;

        Vector3 mainCameraPos = Camera.main.transform.position;
        Ray ray = new Ray(mainCameraPos, pBounds.center - mainCameraPos);
        RaycastHit hit;

        if (mTargetCollider.Raycast(ray, out hit, Mathf.Infinity))
        {
            mMakeupKit.Paint(hit.textureCoord);
        }
    }

    #endregion

    #region Showerhead

    /// <summary>
    /// Keeps the showerhead at its current depth by solving origin.z + len * direction.z = z; with
    /// origin z -10, direction z 1 and showerhead z -2, len is 8.
    /// </summary>
    private void MoveShowerhead(Ray pRay)
    {
        float len = (showerhead.rootTrans.position.z - pRay.origin.z) / pRay.direction.z;

        showerhead.rootTrans.position = pRay.GetPoint(len);
    }

    #endregion

    #region GUI

    public bool IsInsideUI(Vector3 pPos)
    {
        return uiRect.Contains(pPos);
    }

    /// <summary>
    /// Returns until Start has created the kit. Rows are one sixteenth of the strip height (48 px
    /// on a 768 px screen) with 5 px gaps, stacked down from the top and up from the bottom.
    /// </summary>
    public void OnGUI()
    {
        if (mMakeupKit == null)
            return;

        GUI.Box(uiRect, string.Empty);

        float height = uiRect.height / 16;
        float border = 5;
        Rect rect;

        rect = new Rect(uiRect.x + border, uiRect.y + border * 2, uiRect.width - border * 2, height);
        GUI.Label(rect, "rotate " + mCharacterRotationAngle);
        rect.y += rect.height + border;
        mCharacterRotationAngle = GUI.HorizontalSlider(rect, mCharacterRotationAngle, -180, 180);

        Vector3 rotation = characterRootTrans.eulerAngles;
        rotation.y = mCharacterRotationAngle;
        characterRootTrans.eulerAngles = rotation;

        rect.y += rect.height + border;
        GUI.Label(rect, "Width: " + mMakeupKit.CurrentBrush.Size);
        rect.y += rect.height + border;
        // The upper bound is the brush mask width or 32, whichever is larger, and the value is
        // truncated to an int.
        mMakeupKit.CurrentBrush.Size = (int)GUI.HorizontalSlider(rect, mMakeupKit.CurrentBrush.Size, 1, mMakeupKit.CurrentBrush.MaskWidth > 32 ? mMakeupKit.CurrentBrush.MaskWidth : 32);

        rect.y += rect.height + border;
        rect.width = 20;
        GUI.Label(rect, "R");
        rect.y += rect.height + border;
        GUI.Label(rect, "G");
        rect.y += rect.height + border;
        GUI.Label(rect, "B");
        Color32 mixColor = mMakeupKit.CurrentBrush.MixColor;
        rect.x += 10;
        // Moves back up so the sliders sit beside the R, G and B labels, shifted 10 px right.
        rect.y -= height * 2 + border;
        rect.width = uiRect.width - (rect.x - uiRect.x) - border;
        mixColor.r = (byte)GUI.HorizontalSlider(rect, mixColor.r, 0, 255);
        rect.y += rect.height + border;
        mixColor.g = (byte)GUI.HorizontalSlider(rect, mixColor.g, 0, 255);
        rect.y += rect.height + border;
        mixColor.b = (byte)GUI.HorizontalSlider(rect, mixColor.b, 0, 255);
        // Color32 is a struct, so the edited copy must be assigned back to the brush.
        mMakeupKit.CurrentBrush.MixColor = mixColor;

        rect = new Rect(uiRect.x + border, uiRect.y + uiRect.height - (height + border), uiRect.width - border * 2, height);

        if (GUI.Button(rect, "Scene\n[" + Application.loadedLevelName + "]"))
        {
            // Advances to the next built scene and wraps: with 3 scenes and scene 2 loaded, it
            // loads 0.
            Application.LoadLevel((Application.loadedLevel + 1) % Application.levelCount);
        }
        rect.y -= rect.height + border;

        if (GUI.Button(rect, mMakeupKit.IsEraseMode ? "Erase Mode" : "Paint Mode"))
        {
            SwitchEraseMode(!mMakeupKit.IsEraseMode);

        }
        rect.y -= rect.height + border;

        if (GUI.Button(rect, "Rest"))
        {
            mMakeupKit.ResetCurrentLayer();
        }
        rect.y -= rect.height + border;

        GUI.Label(rect, mCurrMakeupStepData.stepName);
        rect.y -= rect.height + border;

        // The step arrows share one row at half width each; '<' is hidden on the first step and
        // '>' on the last.
        rect.width = (uiRect.width - border * 4) / 2;
        if (mCurrMakeupStepIndex > 0)
        {
            rect.x = uiRect.x + border;

            if (GUI.Button(rect, "<"))
            {
                SwitchMakeupStep(mCurrMakeupStepIndex - 1);
            }
        }
        if (mCurrMakeupStepIndex < makeupStepDatas.Length - 1)
        {
            rect.x = uiRect.x + uiRect.width / 2 + border;

            if (GUI.Button(rect, ">"))
            {
                SwitchMakeupStep(mCurrMakeupStepIndex + 1);
            }
        }
    }

    #endregion
}
