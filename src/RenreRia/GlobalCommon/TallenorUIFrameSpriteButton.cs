/*
 * A button whose frame sprite shows the pressed state and whose content sprite sits one depth
 * above the frame, plus a serializable data class naming its sprites. Pressing swaps the frame to
 * its selected sprite. When there is no content sprite or no selected frame sprite, pressing
 * instead scales the whole transform by selectedScaleRatio from its cached original scale. Sprites
 * not set in the inspector are found on first access: this object's own UISprite or a child named
 * with "frame" becomes the frame, and another sprite becomes the content.
 */
using UnityEngine;

namespace RenreRia.GlobalCommon
{
    [AddComponentMenu("RenreRia/Global Common/UI/Sprite Button - Frame")]
    public class TallenorUIFrameSpriteButton : TallenorUIWidget<TallenorUIFrameSpriteButtonData>
    {
        public UISprite target;
        public UISprite frameTarget;
        public Vector3 selectedScaleRatio = new Vector3(1.1f, 1.1f, 1.1f);

        private bool mIsPressed;
        private Vector3 mScale;

        /// <summary>
        /// Example: with local scale 1 and the default ratio, pressing gives 1.1 and releasing
        /// restores 1, since both start from the cached Scale and not the current scale. Nothing
        /// visual changes while the component is disabled or has no frame.
        /// </summary>
        public override bool Pressed
        {
            get
            {
                return mIsPressed;
            }

            set
            {
                mIsPressed = value;
                if (enabled && FrameTarget != null)
                {
                    if (UsingScale)
                    {
                        transform.localScale = value ? Vector3.Scale(Scale, selectedScaleRatio) : Scale;
                    }
                    else
                    {
                        FrameTarget.spriteName = value ? contentData.frameSelectedSprite : contentData.frameNormalSprite;
                        if (pixelSnap && !string.IsNullOrEmpty(FrameTarget.spriteName))
                        {
                            FrameTarget.MakePixelPerfect();
                        }
                    }
                }
            }
        }

        public override int Depth
        {
            get
            {
                return FrameTarget == null ? 0 : FrameTarget.depth;
            }

            // The content sprite is placed one above the frame so it draws on top.
            set
            {
                if (FrameTarget != null)
                {
                    FrameTarget.depth = value;
                    if (Target != null)
                    {
                        Target.depth = value + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Without data, defaults come from the sprites' current names with an empty selected
        /// frame, which makes the button use scaling. Reassigning Pressed then applies the visual
        /// state for the stored flag.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            if (contentData == null)
            {
                contentData = new TallenorUIFrameSpriteButtonData(Target != null ? Target.spriteName : string.Empty, FrameTarget != null ? FrameTarget.spriteName : string.Empty, string.Empty);
            }

            if (FrameTarget != null)
            {
                FrameTarget.spriteName = contentData.frameNormalSprite;
            }

            Pressed = mIsPressed;
        }

        protected bool UsingScale
        {
            get
            {
                return Target == null || string.IsNullOrEmpty(contentData.frameSelectedSprite);
            }
        }

        protected UISprite Target
        {
            get
            {
                if (target == null)
                {
                    InitTarget();
                }
                return target;
            }
        }

        protected UISprite FrameTarget
        {
            get
            {
                if (frameTarget == null)
                {
                    InitTarget();
                }
                return frameTarget;
            }
        }

        /// <summary>
        /// GetComponentsInChildren includes this object, so its own sprite, once taken as the
        /// frame, is skipped for content. The first other sprite becomes the content, unless a name
        /// containing "frame" claims it as the frame first.
        /// </summary>
        private void InitTarget()
        {
            if (target != null && frameTarget != null)
            {
                return;
            }

            var compInMe = GetComponent<UISprite>();
            if (frameTarget == null && compInMe != null)
            {
                frameTarget = compInMe;
            }

            var validSprites = GetComponentsInChildren<UISprite>();
            foreach (var m in validSprites)
            {
                if (frameTarget == null && m.name.ToLower().Contains("frame"))
                {
                    frameTarget = m;
                }
                else if (target == null && m != frameTarget)
                {
                    target = m;
                }
            }
        }

        private Vector3 Scale
        {
            get
            {
                // Vector3.zero marks the scale as not yet cached, so the original scale is read
                // once, before any press changes it.
                if (mScale == Vector3.zero)
                {
                    mScale = transform.localScale;
                }
                return mScale;
            }
        }
    }

    [System.Serializable]
    public class TallenorUIFrameSpriteButtonData : TallenorUIWidgetData
    {
        public string sprite;
        public string frameNormalSprite;
        public string frameSelectedSprite;
        public TallenorUIFrameSpriteButtonData(string pSprite, string pFrameNormalSprite, string pFrameSelectSprite)
        {
            sprite = pSprite;
            frameNormalSprite = pFrameNormalSprite;
            frameSelectedSprite = pFrameSelectSprite;
        }
        /// <summary>
        /// Content exists only when a content sprite name is set.
        /// </summary>
        public override bool HasContent { get { return !string.IsNullOrEmpty(sprite); } }
    }

}
