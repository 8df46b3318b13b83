/*
 * Places a shadow under a followed transform by keeping the local offset captured in Start. When
 * the followed root moves up or down, the shadow holds its own height and scales by the ratio of
 * the starting vertical offset to the current one. IsTiptoe moves both the shadow and the stored
 * offset by tiptoeHeight.
 */
using UnityEngine;

namespace RenreRia.GlobalCommon 
{
	[AddComponentMenu("RenreRia/Global Common/Common/Scene Object Shadow")]
	public class TallenorSceneObjectShadow : MonoBehaviour 
	{
		public Transform followingRootTrans;
		public float tiptoeHeight = -.24f;
		
		public bool IsTiptoe
		{
			set
			{
				if (mIsTiptoe == value)
				{
					return;
				}
				
				mIsTiptoe = value;
				
				Vector3 shadowPos = transform.localPosition; 
				if (mIsTiptoe)
				{
					shadowPos.y += tiptoeHeight;
					
					// The stored offset moves together with the position, so Update keeps the
					// shifted height instead of undoing it.
					mShadowOffsetPos.y += tiptoeHeight;
				}
				else
				{
					shadowPos.y -= tiptoeHeight;
					
					mShadowOffsetPos.y -= tiptoeHeight;
				}
				transform.localPosition = shadowPos;
			}
		}
		
		//=================================================
		// Unity Function	
		//=================================================
		void Start () 
		{
			if (followingRootTrans != null)
			{
				mShadowOffsetPos = transform.localPosition - followingRootTrans.localPosition;
			}
			
			transform.localScale = Vector3.one;
		}
		
		void Update () 
		{
			if (followingRootTrans != null)
			{
				Vector3 shadowPos = followingRootTrans.localPosition + mShadowOffsetPos;
				
				if (shadowPos.y != transform.localPosition.y)
				{
					float objPosYOffset = transform.localPosition.y - followingRootTrans.localPosition.y;
					// Example: the starting offset y is -1; the root rises by 1, so the current
					// offset is -2 and the scale becomes |-1/-2| = 0.5, shrinking the shadow as
					// the root rises.
					// At the shadow's own height there is no ratio, so the scale is kept.
					if (objPosYOffset != 0f)
					{
						transform.localScale = Vector3.one * Mathf.Abs(mShadowOffsetPos.y / objPosYOffset);
					}
					
					// The shadow keeps its own height; only x and z follow the root.
					shadowPos.y = transform.localPosition.y;
				}
				 
				transform.localPosition = shadowPos;
			}
		}
		
		//=================================================
		// Private Variable Property
		//=================================================
		private Vector3 mShadowOffsetPos;
		private bool mIsTiptoe = false;
	}
}
