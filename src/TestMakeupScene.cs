/*
 * Turns gestures into makeup painting or model rotation. A tap on MakeupKit.Target paints one
 * stroke, and a drag that starts on it paints until it ends. A drag that starts elsewhere turns
 * mContentRootTrans instead. MakeupKit is not assigned in this class and must be set from outside,
 * and the UI check needs the main controller to be a TestMainController.
 */
using UnityEngine;

using RenreRia.SceneManagement;

public class TestMakeupScene : TallenorSceneManagerBase
{
    #region Field & Property

    private TestMainController mGameController;

    private bool mIsMakeuping;

    private bool mIsDraging;

    public RenreRia.MakeupSalon.TallenorMakeupPaintKit MakeupKit { get; set; }

    #endregion

    #region Scene Manager Base interface

    public override ITallenorSceneManagerController MainController
    {
        set
        {
            base.MainController = value;
            // The direct cast throws InvalidCastException for any other controller type.
            mGameController = (TestMainController)mMainController;
        }
    }

    protected override void Clean()
    {
        base.Clean();
    }

    protected override void InitSceneGestureTypes()
    {
        base.InitSceneGestureTypes();
        // Replaces whatever the base set, so only taps and drags are handled.
        mValidGestureTypes = TallenorGestureType.Tap | TallenorGestureType.Drag;
    }

    protected override void InitSceneGestureMaps()
    {
        base.InitSceneGestureMaps();

        mInferiorityGestureMaps.Add(TallenorGestureType.Pinch, new TallenorGestureType[] { TallenorGestureType.TwoFingerDrag });
    }

    /// <summary>
    /// A tap paints once and closes the stroke at once; UI and off-target taps return false.
    /// </summary>
    protected override bool ProcessSceneTapAfterBase(TapGesture pTapGesture)
    {
        if (base.ProcessSceneTapAfterBase(pTapGesture))
            return true;

        // GUI 在范围内则不处理之后的画画
        if (mGameController.IsInsideUI(pTapGesture.Position))
            return false;

        RaycastHit hit = pTapGesture.Raycast.Hit3D;

        if (hit.collider == null || hit.collider.gameObject != MakeupKit.Target)
        {
            return false;
        }

        MakeupKit.Paint(hit.textureCoord);
        MakeupKit.PaintEnd();

        return true;
    }

    protected override bool ProcessSceneDragAfterBase(DragGesture pDragGesture)
    {
        if (base.ProcessSceneDragAfterBase(pDragGesture))
            return true;

        RaycastHit hit = pDragGesture.Raycast.Hit3D;

        switch (pDragGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                // GUI 在范围内则不处理之后的画画
                if (mGameController.IsInsideUI(pDragGesture.Position))
                    return false;

                // Whether the first hit is the target fixes the drag as either rotation or
                // painting for its whole length.
                if (hit.collider == null || hit.collider.gameObject != MakeupKit.Target)
                {
                    mIsDraging = true;
                }
                else
                {
                    mIsMakeuping = true;
                    MakeupKit.Paint(hit.textureCoord);
                }
                break;

            case ContinuousGesturePhase.Updated:
                if (mIsMakeuping)
                {
                    if (hit.collider != null && hit.collider.gameObject == MakeupKit.Target)
                    {
                        MakeupKit.Paint(hit.textureCoord);
                    }
                    else
                    {
                        // Leaving the target ends the stroke but keeps mIsMakeuping set, so coming
                        // back onto the target paints again.
                        MakeupKit.PaintEnd();
                    }
                }
                else if (mIsDraging && mContentRootTrans != null)
                {
                    // A 100 px drag to the right turns the root -50 degrees about y.
                    mContentRootTrans.Rotate(0, -pDragGesture.DeltaMove.x / 2, 0);
                }
                break;

            case ContinuousGesturePhase.Ended:
                if (mIsMakeuping)
                {
                    MakeupKit.PaintEnd();
                    mIsMakeuping = false;
                }
                mIsDraging = false;
                break;
        }

        return true;
    }

    #endregion
}
