using System;
using UnityEngine;

namespace RenreRia.Core
{
	// keeps its object at a follow distance and an elevation angle from a target and looking at it,
	// every frame after the target has moved; a pinch zooms the distance;
	[AddComponentMenu("RenreRia/Core/Scene Object Follow")]
	public class TallenorSceneObjectFollow : MonoBehaviour {
		
		public float followDistanceMin = 1.0f;
		public float followDistanceMax = 100.0f;
		public float rotationElevationAngleMin = 0.0f;
		public float rotationElevationAngleMax = 85.0f;
		
		// colliders on these layers between the target and the object pull the object in front of them;
		public LayerMask obstructionLayerMask;
		
		private Transform mTargetTrans = null;
		private Vector3 mTargetOffset = Vector3.zero;
		private float mFollowDistance = 0.0f;
		private float mElevationAngle = 0.0f;
		private float mAzimuthAngle = 0.0f;

		// the followed point is the target's position plus the offset; the object keeps the distance and
		// the angles it has from that point now;
		public void SetFollowTarget(Transform pTargetTrans, Vector3 pTargetOffset) {
			mTargetTrans = pTargetTrans;
			mTargetOffset = pTargetOffset;
			if (mTargetTrans == null) {
				return;
			}
			
			Vector3 tFocusPos = FocusPosition;
			Vector3 tToSelf = transform.position - tFocusPos;
			mFollowDistance = Vector3.Distance(transform.position, tFocusPos);
			if (mFollowDistance > 0.0f) {
				mElevationAngle = (float)(Math.Asin(Mathf.Clamp(tToSelf.y / mFollowDistance, -1.0f, 1.0f)) * 180.0 / Math.PI);
				mAzimuthAngle = (float)(Math.Atan2(tToSelf.x, tToSelf.z) * 180.0 / Math.PI);
			}
		}

		// moves the object away from (positive) or towards (negative) the target, within the distance limits;
		public void Zoom(float pDelta) {
			mFollowDistance = Mathf.Clamp(mFollowDistance + pDelta, followDistanceMin, followDistanceMax);
		}

		private void LateUpdate() {
			if (mTargetTrans == null) {
				return;
			}
			
			mFollowDistance = Mathf.Clamp(mFollowDistance, followDistanceMin, followDistanceMax);
			mElevationAngle = Mathf.Clamp(mElevationAngle, rotationElevationAngleMin, rotationElevationAngleMax);
			
			// direction from the followed point to the object;
			double tElevation = mElevationAngle * Math.PI / 180.0;
			double tAzimuth = mAzimuthAngle * Math.PI / 180.0;
			Vector3 tDirection = new Vector3((float)(Math.Cos(tElevation) * Math.Sin(tAzimuth)),
			                                 (float)Math.Sin(tElevation),
			                                 (float)(Math.Cos(tElevation) * Math.Cos(tAzimuth)));
			
			Vector3 tFocusPos = FocusPosition;
			float tDistance = mFollowDistance;
			RaycastHit tHit;
			if (Physics.Raycast(new Ray(tFocusPos, tDirection), out tHit, tDistance, obstructionLayerMask.value)) {
				tDistance = tHit.distance;
			}
			
			transform.position = tFocusPos + tDirection * tDistance;
			// look back along the direction: pitch down by the elevation, yaw to face the point;
			transform.rotation = Quaternion.Euler(mElevationAngle, mAzimuthAngle + 180.0f, 0.0f);
		}

		private Vector3 FocusPosition {
			get {return mTargetTrans.position + mTargetOffset;}
		}
	}
}
