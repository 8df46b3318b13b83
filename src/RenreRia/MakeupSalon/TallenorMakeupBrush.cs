using UnityEngine;
using RenreRia.MakeupSalon;

/// <summary>
/// The brush of a TallenorMakeupPaintKit: the shape of one dab (the alpha of the mask texture), its
/// size and the colour it mixes into the pattern. Its mask, size and colour are kept in a TallenorMakeupBrushInfo.
/// </summary>
public class TallenorMakeupBrush
{
	public TallenorMakeupBrush(Texture2D pMask)
	{
		this.mBrushInfo = new TallenorMakeupBrushInfo(pMask, null);
	}

	/// <summary>
	/// Half the width of a dab, in pixels of the canvas. The mask is stretched over the square of
	/// 2 * Size around the painted point. It is never below 1.
	/// </summary>
	public float Size
	{
		get {
			return this.mBrushInfo.BrushSize;
		}

		set {
			this.mBrushInfo.BrushSize = value;
		}
	}

	/// <summary>
	/// The largest distance in canvas pixels between two dabs of one stroke.
	/// </summary>
	public float MaxPointSpacing
	{
		get {
			return this.mBrushInfo.BrushMaxPointSpacing;
		}
	}

	/// <summary>
	/// Mixed into the pattern colour: each channel is multiplied by twice the mix channel, so gray
	/// (the default) leaves the pattern as it is. The alpha multiplies the strength.
	/// </summary>
	public Color32 MixColor
	{
		get {
			return this.mBrushInfo.BrushColor;
		}

		set {
			this.mBrushInfo.BrushColor = value;
		}
	}

	/// <summary>
	/// The dab shape. Only the alpha is kept; no texture means a full square.
	/// </summary>
	public Texture2D Mask
	{
		set {
			this.mBrushInfo.BrushMask = value;
		}
	}

	public int MaskWidth
	{
		get {
			return this.mBrushInfo.BrushMaskWidth;
		}
	}

	/// <summary>
	/// The mask's alpha (0 to 1) at a place in the dab, pU and pV going from 0 to 1 across it.
	/// </summary>
	public float SampleAlpha(float pU, float pV)
	{
		return TallenorMakeupMask.SampleAlpha(this.mBrushInfo, pU, pV);
	}

	private TallenorMakeupBrushInfo mBrushInfo;
}
