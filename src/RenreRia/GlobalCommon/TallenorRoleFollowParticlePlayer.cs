/*
 * Keeps this object at the average position of the listed role pivots, pinned to a fixed height,
 * and spawns one randomly chosen particle prefab under it on request. Because Update moves the
 * object every frame, a spawned effect follows the group. StopParticleEffect destroys the effect
 * and also runs when this object is destroyed.
 */
using UnityEngine;

namespace RenreRia.GlobalCommon 
{
	[AddComponentMenu("RenreRia/Global Common/Common/Role Follow Particle Player")]
	public class TallenorRoleFollowParticlePlayer : MonoBehaviour 
	{
		public Transform[] rolePivotTranses;
		public float emittPosY = 0;
		public GameObject[] particleEffectPrefabObjects;
		
		/// <summary>
		/// Only the latest spawned effect is tracked, and it is the one StopParticleEffect
		/// destroys.
		/// </summary>
		private GameObject mCurrPlayingParticleEffectObject = null;
		
		//=================================================
		// Unity Function	
		//=================================================
		void OnDestroy () 
		{
			StopParticleEffect ();
		}
		
		// 类似 fixed update 先算角色的位置然后再这里跟随角色
		void Update () 
		{
			if (rolePivotTranses == null)
			{
				return;
			}
			
			if (rolePivotTranses.Length <= 0)
			{
				return;
			}
			
			Vector3 currParticlePos = Vector3.zero;
			foreach(Transform rolePivotTrans in rolePivotTranses)
			{
				currParticlePos += rolePivotTrans.position;
			}
			// Mean of the pivot positions: pivots at x=0 and x=4 give x=2. The length checks above
			// keep this from dividing by zero.
			currParticlePos /= rolePivotTranses.Length;
			// The height is replaced, not averaged, so the effect stays at emittPosY whatever the
			// pivots' heights.
			currParticlePos.y = emittPosY;
			transform.position = currParticlePos;
		}
		
		//=================================================
		// Public Function	
		//=================================================
		public void PlayParticleEffect()
		{
			if (particleEffectPrefabObjects == null)
			{
				return;
			}
			
			if (particleEffectPrefabObjects.Length <= 0)
			{
				return;
			}
			
			// The integer Range excludes the maximum, so the index runs from 0 to Length-1.
			int randomParticleEffectIndex = Random.Range(0, particleEffectPrefabObjects.Length);
			
			mCurrPlayingParticleEffectObject = 
				TallenorGlobalDefs.AddChild (gameObject, particleEffectPrefabObjects[randomParticleEffectIndex]);
			if (mCurrPlayingParticleEffectObject == null)
			{
				return;
			}
			
			ParticleSystem[] particleEffectSystems = mCurrPlayingParticleEffectObject.GetComponentsInChildren<ParticleSystem> ();
			if (particleEffectSystems == null)
			{
				return;
			}
			
			foreach (ParticleSystem particleEffectSystem in particleEffectSystems)
			{
				particleEffectSystem.Play();
			}
		}
		
		public void StopParticleEffect()
		{
			if (mCurrPlayingParticleEffectObject == null)
			{
				return;
			}
			
			Destroy(mCurrPlayingParticleEffectObject);
			mCurrPlayingParticleEffectObject = null;
		}
	}
}
