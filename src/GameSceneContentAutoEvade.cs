/*
 * Shifts a target transform by an offset given in viewport units from the spot where it was first
 * recorded. Assigning EvadedRootTrans records the target's world position, the camera that renders
 * its layer and its viewport point there. Update then turns that viewport point plus evadedOffset
 * back into world space each time the offset changes.
 */
using UnityEngine;
using RenreRia.GlobalCommon;

/// <summary>
/// Game scene content auto-evade.
/// </summary>
[AddComponentMenu("Game/Common/Scene Content Auto-Evade")]
public class GameSceneContentAutoEvade : MonoBehaviour
{
    public Transform evadedRootTrans;

    /// <summary>
    /// Offset in viewport units; 0.0f on an axis keeps the origin position on that axis.
    /// </summary>
    public Vector2 evadedOffset = Vector2.zero;
    public bool evadedHorizontally;
    public bool evadedVertically;

    private Vector3 mEvadedRootOriginPos;
    private Vector3 mEvadedRootOriginViewportPoint;
    private Vector2 mLastOffset = Vector2.zero;
    private Camera mEvadedRootInCamera;

    private void Start() 
    { 
        // Without a target the component moves its own object. A target assigned in the Inspector
        // is sent through the setter so its origin and camera are recorded.
        if (evadedRootTrans == null)
        {
            EvadedRootTrans = transform;
        }
        else if (mEvadedRootInCamera == null)
        {
            EvadedRootTrans = evadedRootTrans;
        }
    }

    public Transform EvadedRootTrans
    {
        set { 
            evadedRootTrans = value;
            if (evadedRootTrans != null)
            {
                mEvadedRootOriginPos = evadedRootTrans.position;
                mEvadedRootInCamera = NGUITools.FindCameraForLayer(evadedRootTrans.gameObject.layer);
                mEvadedRootOriginViewportPoint = mEvadedRootInCamera.WorldToViewportPoint(mEvadedRootOriginPos);
            }
        }
    }

    private void Update()
    {
        if (evadedRootTrans == null)
        {
            return;
        }

        // Moves happen only on a change, so a zero offset at start leaves the target where it is.
        if (evadedOffset == mLastOffset)
        {
            return;
        }

        
        var viewportPos = mEvadedRootOriginViewportPoint + (Vector3)evadedOffset;
        var worldPos = TallenorGlobalDefs.GetWorldPosFromViewport(mEvadedRootInCamera, viewportPos, mEvadedRootOriginPos.z);

        // Example: with only evadedHorizontally set and offset (0.1, 0), x moves a tenth of the
        // viewport width from the origin while y keeps its current value. Setting x back to 0
        // restores the origin x exactly.
        if (evadedHorizontally)
        {
            if (evadedOffset.x == 0.0f)
            {
                worldPos.x = mEvadedRootOriginPos.x;
            }
        }
        else
        {
            worldPos.x = evadedRootTrans.position.x;
        }

        if (evadedVertically)
        {
            if (evadedOffset.y == 0.0f)
            {
                worldPos.y = mEvadedRootOriginPos.y;
            }
        }
        else
        {
            worldPos.y = evadedRootTrans.position.y;
        }


        evadedRootTrans.position = worldPos;
        mLastOffset = evadedOffset;
    }
}
