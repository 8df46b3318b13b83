using System.Collections.Generic;
using UnityEngine;

namespace RenreRia.MakeupSalon
{
	/// <summary>
	/// Paints makeup on a texture of the target's material. The kit puts a copy of that texture on
	/// the material and keeps the original pixels apart, under numbered canvas layers. The copy
	/// always shows the original with the layers laid over it in the order of their ids, so each
	/// layer can be erased or reset without touching the others.
	/// </summary>
	public class TallenorMakeupPaintKit
	{
		/// <summary>
		/// Side of the blank canvas used when the material has no readable texture.
		/// </summary>
		private const int BlankCanvasSize = 512;

		/// <param name="pTarget">Object whose renderer material is painted.</param>
		/// <param name="pTextureProperty">Texture property to paint, such as "_DetailTex1"; null or
		/// empty paints the main texture.</param>
		public TallenorMakeupPaintKit(GameObject pTarget, string pTextureProperty = null)
		{
			this.Target = pTarget;

			Material localMaterial = null;
			Renderer localRenderer = pTarget != null ? pTarget.GetComponent<Renderer>() : null;
			if(localRenderer != null) {
				localMaterial = localRenderer.material;
			}

			Texture2D localSource = null;
			if(localMaterial != null) {
				if(string.IsNullOrEmpty(pTextureProperty)) {
					localSource = localMaterial.mainTexture as Texture2D;
				} else {
					localSource = localMaterial.GetTexture(pTextureProperty) as Texture2D;
				}
			}

			if(localSource != null) {
				this.mWidth = localSource.width;
				this.mHeight = localSource.height;
				this.mBasePixels = localSource.GetPixels32();
			} else {
				// Nothing to copy: a transparent canvas, so the layers alone show.
				this.mWidth = BlankCanvasSize;
				this.mHeight = BlankCanvasSize;
				this.mBasePixels = new Color32[this.mWidth * this.mHeight];
			}

			this.mCanvas = new Texture2D(this.mWidth, this.mHeight);
			this.UpdateCanvas(0, 0, this.mWidth, this.mHeight);

			if(localMaterial != null) {
				if(string.IsNullOrEmpty(pTextureProperty)) {
					localMaterial.mainTexture = this.mCanvas;
				} else {
					localMaterial.SetTexture(pTextureProperty, this.mCanvas);
				}
			}

			this.mLayers = new SortedList<int, Color32[]>();
			this.SetCurrentCanvasLayer(0);
		}

		public GameObject Target { get; private set; }

		public TallenorMakeupBrush CurrentBrush { get; set; }

		public TallenorMakeupMask CurrentPaintMask { get; set; }

		public TallenorMakeupPattern CurrentPattern { get; set; }

		/// <summary>
		/// When set, Paint takes away what the current layer holds under the brush instead of
		/// painting. Switching the mode ends the stroke.
		/// </summary>
		public bool IsEraseMode
		{
			get {
				return this.mIsEraseMode;
			}

			set {
				if(this.mIsEraseMode != value) {
					this.mIsEraseMode = value;
					this.PaintEnd();
				}
			}
		}

		/// <summary>
		/// Selects the layer that Paint, erasing and ResetCurrentLayer act on; a new id makes an
		/// empty layer. It ends the stroke.
		/// </summary>
		public void SetCurrentCanvasLayer(int pLayerId)
		{
			Color32[] localLayer;
			if(!this.mLayers.TryGetValue(pLayerId, out localLayer)) {
				localLayer = new Color32[this.mWidth * this.mHeight];
				this.mLayers.Add(pLayerId, localLayer);
			}

			this.mCurrentLayer = localLayer;
			this.PaintEnd();
		}

		/// <summary>
		/// Empties the current layer.
		/// </summary>
		public void ResetCurrentLayer()
		{
			System.Array.Clear(this.mCurrentLayer, 0, this.mCurrentLayer.Length);
			this.PaintEnd();
			this.UpdateCanvas(0, 0, this.mWidth, this.mHeight);
		}

		/// <summary>
		/// Paints (or erases) one dab of the current brush at a texture coordinate (0 to 1, as a
		/// raycast hit gives it). Within a stroke the dabs are joined to the previous point, no
		/// further apart than the brush's MaxPointSpacing.
		/// </summary>
		public void Paint(Vector2 pTextureCoord)
		{
			if(this.CurrentBrush == null) {
				return;
			}

			float localX = pTextureCoord.x * this.mWidth;
			float localY = pTextureCoord.y * this.mHeight;

			this.mDirtyMinX = this.mWidth;
			this.mDirtyMinY = this.mHeight;
			this.mDirtyMaxX = -1;
			this.mDirtyMaxY = -1;

			if(this.mIsStroking) {
				float localDeltaX = localX - this.mLastX;
				float localDeltaY = localY - this.mLastY;
				float localDistance = (float)System.Math.Sqrt(localDeltaX * localDeltaX + localDeltaY * localDeltaY);
				int localSteps = (int)System.Math.Ceiling(localDistance / this.CurrentBrush.MaxPointSpacing);
				if(localSteps < 1) {
					localSteps = 1;
				}

				for(int i = 1; i <= localSteps; ++i) {
					this.DrawDab(this.mLastX + localDeltaX * i / localSteps, this.mLastY + localDeltaY * i / localSteps);
				}
			} else {
				this.DrawDab(localX, localY);
			}

			this.mLastX = localX;
			this.mLastY = localY;
			this.mIsStroking = true;

			if(this.mDirtyMaxX >= this.mDirtyMinX && this.mDirtyMaxY >= this.mDirtyMinY) {
				this.UpdateCanvas(this.mDirtyMinX, this.mDirtyMinY, this.mDirtyMaxX - this.mDirtyMinX + 1, this.mDirtyMaxY - this.mDirtyMinY + 1);
			}
		}

		/// <summary>
		/// Ends the stroke: the next Paint starts a new one instead of joining this point.
		/// </summary>
		public void PaintEnd()
		{
			this.mIsStroking = false;
		}

		private void DrawDab(float pCenterX, float pCenterY)
		{
			TallenorMakeupBrush localBrush = this.CurrentBrush;
			float localSize = localBrush.Size;
			float localLeft = pCenterX - localSize;
			float localBottom = pCenterY - localSize;
			float localSpan = localSize * 2f;

			int localMinX = (int)System.Math.Floor(localLeft);
			int localMinY = (int)System.Math.Floor(localBottom);
			int localMaxX = (int)System.Math.Ceiling(pCenterX + localSize);
			int localMaxY = (int)System.Math.Ceiling(pCenterY + localSize);
			if(localMinX < 0) {
				localMinX = 0;
			}
			if(localMinY < 0) {
				localMinY = 0;
			}
			if(localMaxX > this.mWidth - 1) {
				localMaxX = this.mWidth - 1;
			}
			if(localMaxY > this.mHeight - 1) {
				localMaxY = this.mHeight - 1;
			}
			if(localMinX > localMaxX || localMinY > localMaxY) {
				return;
			}

			Color localMix = localBrush.MixColor;
			TallenorMakeupPattern localPattern = this.CurrentPattern;
			TallenorMakeupMask localMask = this.CurrentPaintMask;
			bool localPatternOnBrush = localPattern != null && localPattern.PatternFillMode == TallenorMakeupPattern.FillMode.BrushArea;

			for(int y = localMinY; y <= localMaxY; ++y) {
				float localV = (y + 0.5f - localBottom) / localSpan;
				if(localV < 0f || localV >= 1f) {
					continue;
				}
				float localCanvasV = (y + 0.5f) / this.mHeight;

				for(int x = localMinX; x <= localMaxX; ++x) {
					float localU = (x + 0.5f - localLeft) / localSpan;
					if(localU < 0f || localU >= 1f) {
						continue;
					}

					float localBrushAlpha = localBrush.SampleAlpha(localU, localV);
					if(localBrushAlpha <= 0f) {
						continue;
					}

					int localIndex = y * this.mWidth + x;
					Color32 localPixel = this.mCurrentLayer[localIndex];

					if(this.mIsEraseMode) {
						if(localPixel.a == 0) {
							continue;
						}
						localPixel.a = (byte)(localPixel.a * (1f - localBrushAlpha) + 0.5f);
					} else {
						float localCanvasU = (x + 0.5f) / this.mWidth;

						float localStrength = localBrushAlpha * localMix.a;
						if(localMask != null) {
							localStrength *= localMask.SampleAlpha(localCanvasU, localCanvasV);
						}

						Color32 localPatternPixel = new Color32(255, 255, 255, 255);
						if(localPattern != null) {
							localPatternPixel = localPatternOnBrush ? localPattern.Sample(localU, localV) : localPattern.Sample(localCanvasU, localCanvasV);
						}
						localStrength *= localPatternPixel.a / 255f;
						if(localStrength <= 0f) {
							continue;
						}

						float localR = Clamp01(localPatternPixel.r / 255f * localMix.r * 2f);
						float localG = Clamp01(localPatternPixel.g / 255f * localMix.g * 2f);
						float localB = Clamp01(localPatternPixel.b / 255f * localMix.b * 2f);

						// The layer keeps the strongest coverage it was given, so the overlapping
						// dabs of one stroke do not darken where they meet.
						float localOldAlpha = localPixel.a / 255f;
						float localBlend = localOldAlpha <= 0f ? 1f : Clamp01(localStrength);
						localPixel.r = ToByte(localPixel.r / 255f + (localR - localPixel.r / 255f) * localBlend);
						localPixel.g = ToByte(localPixel.g / 255f + (localG - localPixel.g / 255f) * localBlend);
						localPixel.b = ToByte(localPixel.b / 255f + (localB - localPixel.b / 255f) * localBlend);
						localPixel.a = ToByte(localStrength > localOldAlpha ? localStrength : localOldAlpha);
					}

					this.mCurrentLayer[localIndex] = localPixel;

					if(x < this.mDirtyMinX) {
						this.mDirtyMinX = x;
					}
					if(x > this.mDirtyMaxX) {
						this.mDirtyMaxX = x;
					}
					if(y < this.mDirtyMinY) {
						this.mDirtyMinY = y;
					}
					if(y > this.mDirtyMaxY) {
						this.mDirtyMaxY = y;
					}
				}
			}
		}

		/// <summary>
		/// Recomposes a block of the canvas: the original pixels with every layer laid over them,
		/// lowest id first, and uploads it.
		/// </summary>
		private void UpdateCanvas(int pX, int pY, int pBlockWidth, int pBlockHeight)
		{
			Color[] localBlock = new Color[pBlockWidth * pBlockHeight];
			Color32[][] localLayers = new Color32[this.mLayers != null ? this.mLayers.Count : 0][];
			if(this.mLayers != null) {
				this.mLayers.Values.CopyTo(localLayers, 0);
			}

			for(int y = 0; y < pBlockHeight; ++y) {
				for(int x = 0; x < pBlockWidth; ++x) {
					int localIndex = (pY + y) * this.mWidth + pX + x;
					Color32 localBase = this.mBasePixels[localIndex];
					float localR = localBase.r / 255f;
					float localG = localBase.g / 255f;
					float localB = localBase.b / 255f;
					float localA = localBase.a / 255f;

					for(int i = 0; i < localLayers.Length; ++i) {
						Color32 localLayerPixel = localLayers[i][localIndex];
						if(localLayerPixel.a == 0) {
							continue;
						}

						float localLayerA = localLayerPixel.a / 255f;
						float localOutA = localLayerA + localA * (1f - localLayerA);
						float localBelow = localA * (1f - localLayerA);
						localR = (localLayerPixel.r / 255f * localLayerA + localR * localBelow) / localOutA;
						localG = (localLayerPixel.g / 255f * localLayerA + localG * localBelow) / localOutA;
						localB = (localLayerPixel.b / 255f * localLayerA + localB * localBelow) / localOutA;
						localA = localOutA;
					}

					localBlock[y * pBlockWidth + x] = new Color(localR, localG, localB, localA);
				}
			}

			this.mCanvas.SetPixels(pX, pY, pBlockWidth, pBlockHeight, localBlock);
			this.mCanvas.Apply();
		}

		private static float Clamp01(float pValue)
		{
			return pValue < 0f ? 0f : (pValue > 1f ? 1f : pValue);
		}

		private static byte ToByte(float pValue)
		{
			return (byte)(Clamp01(pValue) * 255f + 0.5f);
		}

		private int mWidth;
		private int mHeight;
		private Color32[] mBasePixels;
		private Texture2D mCanvas;
		private SortedList<int, Color32[]> mLayers;
		private Color32[] mCurrentLayer;
		private bool mIsEraseMode;
		private bool mIsStroking;
		private float mLastX;
		private float mLastY;
		private int mDirtyMinX;
		private int mDirtyMinY;
		private int mDirtyMaxX;
		private int mDirtyMaxY;
	}
}
