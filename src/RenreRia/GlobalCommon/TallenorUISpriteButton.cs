/*
 * Sprite buttons show their press state on a child UISprite in one of two ways: they swap to a
 * selected sprite, or, when no selected sprite is set, they scale the transform from its cached
 * rest scale. The base widget's Start runs Init, which fills in missing data from the sprite's
 * current name and then reapplies the stored pressed state so the visual matches. The switch
 * variant adds an on/off side with its own sprite pair, and changing IsOn swaps the normal sprite
 * and then re-runs the Pressed setter. The string-ID subclasses only add an identifier that is
 * exposed through an interface.
 */
using UnityEngine;

namespace RenreRia.GlobalCommon
{
	[System.Serializable]
	public class TallenorUISpriteButtonData : TallenorUIWidgetData
	{
		public string normalSprite;
		public string selectedSprite;

		public TallenorUISpriteButtonData(string pNomalSprite, string pSelectSprite)
		{
			normalSprite = pNomalSprite;
			selectedSprite = pSelectSprite;
		}

		/// <summary>
		/// Only the normal sprite counts here; a button with no selected sprite is still valid and
		/// falls back to scaling.
		/// </summary>
		public override bool HasContent
		{
			get {
				return !string.IsNullOrEmpty(this.normalSprite);
			}
		}
	}

	[AddComponentMenu("RenreRia/Global Common/UI/Sprite Button")]
	public class TallenorUISpriteButton : TallenorUIWidget<TallenorUISpriteButtonData>
	{
		public UISprite target;
		public Vector3 selectedScaleRatio = new Vector3(1.1f, 1.1f, 1.1f);
		public bool isUsingScale = true;
		private bool mIsPressed = false;
		private Vector3 mScale;

		public override bool Pressed
		{
			get {
				return this.mIsPressed;
			}

			set {
				// The value is stored before the enabled/target check, so Init can apply it later
				// through this same setter.
				this.mIsPressed = value;

				if(this.enabled && this.Target != null) {
					// Target was just checked non-null, so UsingScale is true here only when the
					// selected sprite is empty; isUsingScale can then switch scaling off entirely,
					// which leaves no visual change on press.
					if(this.UsingScale) {
						if(this.isUsingScale == true) {
							// Scale is the cached rest scale, so pressing multiplies the original
							// scale rather than the current one: a rest scale of (1,1,1) with
							// ratio 1.1 gives (1.1,1.1,1.1), and release restores (1,1,1) instead
							// of compounding.
							this.transform.localScale = value ? Vector3.Scale(this.Scale, this.selectedScaleRatio) : this.Scale;
						}
					} else {
						this.Target.spriteName = value ? this.contentData.selectedSprite : this.contentData.normalSprite;

						if(this.pixelSnap == true && !string.IsNullOrEmpty(this.Target.spriteName)) {
							this.Target.MakePixelPerfect();
						}
					}
				}
			}
		}

		public override int Depth
		{
			get {
				// Depth reads and writes the sprite's depth; with no sprite found it reports 0 and
				// ignores writes.
				return this.Target != null ? this.Target.depth : 0;
			}

			set {
				if(this.Target != null) {
					this.Target.depth = value;
				}
			}
		}

		protected override void Init()
		{
			base.Init();

			// An empty data pair makes the field reads below non-null when no data was serialized.
			if(this.contentData == null) {
				this.contentData = new TallenorUISpriteButtonData(string.Empty, string.Empty);
			}

			// An empty normal sprite is taken from whatever the sprite currently shows, so the
			// editor-assigned look becomes the normal state.
			if(string.IsNullOrEmpty(this.contentData.normalSprite)) {
				this.contentData.normalSprite = this.Target.spriteName;
			}

			this.Target.spriteName = this.contentData.normalSprite;
			// Re-running the setter applies the stored pressed state now that Target and the data
			// exist.
			this.Pressed = this.mIsPressed;
		}

		protected bool UsingScale
		{
			get {
				// This is also true when no UISprite exists, but the Pressed setter checks Target
				// first, so there the selected-sprite test decides.
				return (this.Target == null) || string.IsNullOrEmpty(this.contentData.selectedSprite);
			}
		}

		protected UISprite Target
		{
			get {
				// The sprite is looked up once and cached. If the field is still null, each access
				// searches again, and GetComponentInChildren also checks this object itself.
				if(this.target == null) {
					this.target = this.GetComponentInChildren<UISprite>();
				}

				return this.target;
			}
		}

		private Vector3 Scale
		{
			get {
				// Vector3.zero doubles as "not cached yet", so the first nonzero local scale read
				// becomes the rest scale; a transform scaled to zero is re-read on every access.
				if(this.mScale == Vector3.zero) {
					this.mScale = this.transform.localScale;
				}

				return this.mScale;
			}
		}
	}

	[System.Serializable]
	public class TallenorUISwitchSpriteButtonData : TallenorUISpriteButtonData
	{
		public string offNormalSprite;
		public string offSelectedSprite;

		public TallenorUISwitchSpriteButtonData(string pOnNormalSprite, string pOnSelectedSprite
			, string pOffNormalSprite, string pOffSelectedSprite)
			: base(pOnNormalSprite, pOnSelectedSprite)
		{
			offNormalSprite = pOffNormalSprite;
			offSelectedSprite = pOffSelectedSprite;
		}

		public override bool HasContent
		{
			get {
				// A switch needs a normal sprite for both the on and the off side, while the
				// selected sprites stay optional.
				return base.HasContent && !string.IsNullOrEmpty(this.offNormalSprite);
			}
		}
	}

	[AddComponentMenu("RenreRia/Global Common/UI/Sprite Button - Switch")]
	public class TallenorUISwitchSpriteButton : TallenorUIWidget<TallenorUISwitchSpriteButtonData>
	{
		public UISprite target;
		public Vector3 selectedScaleRatio = new Vector3(1.1f, 1.1f, 1.1f);
		/// <summary>
		/// This holds the serialized starting side; at runtime, write through IsOn so that the
		/// sprite updates.
		/// </summary>
		public bool isOn = false;
		private bool mIsPressed = false;
		private Vector3 mScale;

		public virtual bool IsOn
		{
			get {
				return this.isOn;
			}

			set {
				// The pressed state is saved here and reapplied at the end, so a held button keeps
				// showing its pressed sprite or scale for the new side.
				bool localLastPressed = this.Pressed;
				this.isOn = value;

				if(this.enabled && this.Target != null) {
					if(this.isOn) {
						// Only a null name skips the swap; an empty string is still assigned.
						if(this.contentData.normalSprite != null) {
							this.Target.spriteName = this.contentData.normalSprite;

							if(this.pixelSnap == true && !string.IsNullOrEmpty(this.Target.spriteName)) {
								this.Target.MakePixelPerfect();
							}
						}
					} else if(this.contentData.offNormalSprite != null) {
						this.Target.spriteName = this.contentData.offNormalSprite;

						if(this.pixelSnap == true && !string.IsNullOrEmpty(this.Target.spriteName)) {
							this.Target.MakePixelPerfect();
						}
					}
				}

				this.Pressed = localLastPressed;
			}
		}

		public override bool Pressed
		{
			get {
				return this.mIsPressed;
			}

			set {
				this.mIsPressed = value;

				if(this.enabled && this.Target != null) {
					if(this.UsingScale) {
						// Unlike the plain button, scaling here has no opt-out flag.
						this.transform.localScale = this.mIsPressed ? Vector3.Scale(this.Scale, this.selectedScaleRatio) : this.Scale;
					} else {
						// Each side picks from its own sprite pair; for example, off and pressed
						// shows offSelectedSprite.
						if(this.isOn) {
							this.Target.spriteName = this.mIsPressed ? this.contentData.selectedSprite : this.contentData.normalSprite;
						} else {
							this.Target.spriteName = this.mIsPressed ? this.contentData.offSelectedSprite : this.contentData.offNormalSprite;
						}

						if(this.pixelSnap == true && !string.IsNullOrEmpty(this.Target.spriteName)) {
							this.Target.MakePixelPerfect();
						}
					}
				}
			}
		}

		public override int Depth
		{
			get {
				return this.Target != null ? this.Target.depth : 0;
			}

			set {
				if(this.Target != null) {
					this.Target.depth = value;
				}
			}
		}

		protected override void Init()
		{
			base.Init();

			if(this.contentData == null) {
				this.contentData = new TallenorUISwitchSpriteButtonData(string.Empty, string.Empty, string.Empty, string.Empty);
			}

			if(string.IsNullOrEmpty(this.contentData.normalSprite)) {
				this.contentData.normalSprite = this.Target.spriteName;
			}

			this.Target.spriteName = this.contentData.normalSprite;
			// Pressed runs first, then IsOn swaps the normal sprite and reapplies Pressed, so the
			// final look reflects both the stored side and the stored press.
			this.Pressed = this.mIsPressed;
			this.IsOn = this.isOn;
		}

		protected bool UsingScale
		{
			get {
				// Scaling is chosen per side: a switch with an on selected sprite but no off
				// selected sprite swaps sprites while on and scales while off.
				return (this.Target == null) || (this.isOn ? string.IsNullOrEmpty(this.contentData.selectedSprite) : string.IsNullOrEmpty(this.contentData.offSelectedSprite));
			}
		}

		protected UISprite Target
		{
			get {
				if(this.target == null) {
					this.target = this.GetComponentInChildren<UISprite>();
				}

				return this.target;
			}
		}

		private Vector3 Scale
		{
			get {
				if(this.mScale == Vector3.zero) {
					this.mScale = this.transform.localScale;
				}

				return this.mScale;
			}
		}
	}

	/// <summary>
	/// Adds a serialized string identifier that can be read and written through
	/// ITallenorUIStringIdentifier; all press and sprite handling is inherited.
	/// </summary>
	[AddComponentMenu("RenreRia/Global Common/UI/Sprite Button (String ID)")]
	public class TallenorUISpriteButtonWithStringID : TallenorUISpriteButton, ITallenorUIStringIdentifier
	{
		public string stringId;

		public string StringIdentifier
		{
			get {
				return this.stringId;
			}

			set {
				this.stringId = value;
			}
		}

		protected override void Init()
		{
			base.Init();
			this.StringIdentifier = this.stringId;
		}
	}

	[AddComponentMenu("RenreRia/Global Common/UI/Sprite Button - Switch (String ID)")]
	public class TallenorUISwitchSpriteButtonWithStringID : TallenorUISwitchSpriteButton, ITallenorUIStringIdentifier
	{
		public string stringId;

		public string StringIdentifier
		{
			get {
				return this.stringId;
			}

			set {
				this.stringId = value;
			}
		}

		protected override void Init()
		{
			base.Init();
			this.StringIdentifier = this.stringId;
		}

	}
}
