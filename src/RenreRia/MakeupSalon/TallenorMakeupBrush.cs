using UnityEngine;

/// <summary>
/// The brush of a TallenorMakeupPaintKit: the shape of one dab (the alpha of the mask texture), its
/// size and the colour it mixes into the pattern.
/// </summary>
public class TallenorMakeupBrush
{
	public TallenorMakeupBrush(Texture2D pMask)
	{
		this.Mask = pMask;
		this.Size = (this.MaskWidth + 1) / 2;
		this.MixColor = Color.gray;
	}

	/// <summary>
	/// Half the width of a dab, in pixels of the canvas. The mask is stretched over the square of
	/// 2 * Size around the painted point. It is never below 1.
	/// </summary>
	public float Size
	{
		get {
			return this.mSize;
		}

		set {
			this.mSize = value;
			if(this.mSize < 1) {
				this.mSize = 1;
			}
			this.mMaxSpacing = this.mSize > 8 ? (this.mSize / 8) : 1;
		}
	}

	/// <summary>
	/// The largest distance in canvas pixels between two dabs of one stroke.
	/// </summary>
	public float MaxPointSpacing
	{
		get {
			return this.mMaxSpacing;
		}
	}

	/// <summary>
	/// Mixed into the pattern colour: each channel is multiplied by twice the mix channel, so gray
	/// (the default) leaves the pattern as it is. The alpha multiplies the strength.
	/// </summary>
	public Color MixColor
	{
		get {
			return this.mMixColor;
		}

		set {
			this.mMixColor = value;
		}
	}

	/// <summary>
	/// The dab shape. Only the alpha is kept; no texture means a full square.
	/// </summary>
	public Texture2D Mask
	{
		set {
			if(value != null) {
				this.mMaskWidth = value.width;
				this.mMaskHeight = value.height;

				Color32[] localMask = value.GetPixels32();
				this.mMaskPoints = new byte[localMask.Length];
				for(int i = 0; i < localMask.Length; ++i) {
					this.mMaskPoints[i] = localMask[i].a;
				}
			} else {
				this.mMaskWidth = 1;
				this.mMaskHeight = 1;
				this.mMaskPoints = new byte[] { 255 };
			}
		}
	}

	public int MaskWidth
	{
		get {
			return this.mMaskWidth;
		}
	}

	public int MaskHeight
	{
		get {
			return this.mMaskHeight;
		}
	}

	/// <summary>
	/// The mask's alpha (0 to 1) at a place in the dab, pU and pV going from 0 to 1 across it.
	/// </summary>
	public float SampleAlpha(float pU, float pV)
	{
		int localX = (int)(pU * this.mMaskWidth);
		int localY = (int)(pV * this.mMaskHeight);
		if(localX < 0 || localY < 0 || localX >= this.mMaskWidth || localY >= this.mMaskHeight) {
			return 0f;
		}

		return this.mMaskPoints[localY * this.mMaskWidth + localX] / 255f;
	}

	private float mSize;
	private float mMaxSpacing;
	private Color mMixColor;
	private int mMaskWidth;
	private int mMaskHeight;
	private byte[] mMaskPoints;
}
