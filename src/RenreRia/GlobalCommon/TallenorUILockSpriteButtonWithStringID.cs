/*
 * Adds a lock to the string-ID sprite button. Locking tints Target gray and shows a lock sprite.
 * While locked, a press is refused but a release still goes through, so a button pressed before
 * locking can still be released.
 */
using UnityEngine;

namespace RenreRia.GlobalCommon
{
    [AddComponentMenu("RenreRia/Global Common/UI/Sprite Button [Lock](String ID)")]
    public class TallenorUILockSpriteButtonWithStringID : TallenorUISpriteButtonWithStringID
    {
        public UISprite lockSprite;

        private bool mIsLocked;

        public bool IsLocked
        {
            get
            {
                return mIsLocked;
            }

            set
            {
                mIsLocked = value;
                Target.color = mIsLocked ? Color.gray : Color.white;
                if (LockSprite != null)
                {
                    LockSprite.enabled = mIsLocked;
                }
            }
        }

        /// <summary>
        /// Without an assigned sprite, takes the first direct child that has a UISprite on itself
        /// or below it, and keeps it once found.
        /// </summary>
        private UISprite LockSprite
        {
            get
            {
                if (lockSprite == null)
                {
                    foreach (Transform trans in transform)
                    {
                        lockSprite = trans.GetComponentInChildren<UISprite>();
                        if (lockSprite != null)
                        {
                            break;
                        }
                    }
                }

                return lockSprite;
            }
        }

        public override bool Pressed
        {
            get
            {
                return base.Pressed;
            }

            set
            {
                if (IsLocked && value)
                {
                    return;
                }

                base.Pressed = value;
            }
        }
    }

}
