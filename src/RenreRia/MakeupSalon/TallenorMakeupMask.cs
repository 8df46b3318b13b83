using UnityEngine;

/// <summary>
/// Where a TallenorMakeupPaintKit may paint: the alpha of the texture, stretched over the whole
/// canvas. No texture lets the kit paint everywhere.
/// </summary>
public class TallenorMakeupMask
{
	public TallenorMakeupMask(Texture2D pMask)
	{
		if(pMask != null) {
			this.mMaskWidth = pMask.width;
			this.mMaskHeight = pMask.height;

			Color32[] localMask = pMask.GetPixels32();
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

	/// <summary>
	/// The mask's alpha (0 to 1) at a texture coordinate of the canvas (0 to 1).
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

	private int mMaskWidth;
	private int mMaskHeight;
	private byte[] mMaskPoints;
}
