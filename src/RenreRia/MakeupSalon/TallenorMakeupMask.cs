using UnityEngine;
using RenreRia.MakeupSalon;

/// <summary>
/// Where a TallenorMakeupPaintKit may paint: the alpha of the texture, stretched over the whole
/// canvas. No texture lets the kit paint everywhere.
/// </summary>
public class TallenorMakeupMask
{
	public TallenorMakeupMask(Texture2D pMask)
	{
		this.mMaskInfo = new TallenorMakeupBrushInfo(pMask, null);
	}

	/// <summary>
	/// The mask's alpha (0 to 1) at a texture coordinate of the canvas (0 to 1).
	/// </summary>
	public float SampleAlpha(float pU, float pV)
	{
		return SampleAlpha(this.mMaskInfo, pU, pV);
	}

	/// <summary>
	/// The alpha (0 to 1) of a brush info's mask at pU and pV (0 to 1 across it); 0 outside it.
	/// </summary>
	internal static float SampleAlpha(TallenorMakeupBrushInfo pMaskInfo, float pU, float pV)
	{
		int localX = (int)(pU * pMaskInfo.BrushMaskWidth);
		int localY = (int)(pV * pMaskInfo.BrushMaskHeight);
		if(localX < 0 || localY < 0 || localX >= pMaskInfo.BrushMaskWidth || localY >= pMaskInfo.BrushMaskHeight) {
			return 0f;
		}

		return pMaskInfo.MaskPoints[localY * pMaskInfo.BrushMaskWidth + localX] / 255f;
	}

	private TallenorMakeupBrushInfo mMaskInfo;
}
