/*
 * Shows a row of gesture icons and packs the visible ones from the left whenever the set changes.
 * The inspector arrays pair gesture types with icon transforms by position, and the pairs are
 * built into a lookup on first use. Showing or hiding an icon restarts a slide of every active
 * icon to its slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using RenreRia.SceneManagement;

public class GameGesturePanel : MonoBehaviour
{	
	/// <summary>
	/// Paired by index with gestureIconTranses. Only the first min(length) pairs are mapped, and a
	/// repeated type makes Dictionary.Add throw.
	/// </summary>
	public TallenorGestureType[] gestureTypes;
	public Transform[] gestureIconTranses;
	
	public float gestureIconSpacing = 110;
	
	private Dictionary<TallenorGestureType,Transform> mGestureIconMaps;
	
	public void ResetShowedGestureTypes(TallenorGestureType[] pGestureTypes)
	{
		// Every icon is hidden first, so the call replaces the visible set. Null or empty input
		// leaves the row empty.
		foreach(var lItem in gestureIconTranses)
		{
			lItem.gameObject.SetActive(false);
		}
		
		if(pGestureTypes == null || pGestureTypes.Length <= 0)
		{
			return;	
		}
		
		foreach(var lItem in pGestureTypes)
		{
			if(GestureIconMaps.ContainsKey(lItem))
			{
				GestureIconMaps[lItem].gameObject.SetActive(true);
			}
		}
		
		ResetGestureIconPositions();
	}
	
	public void HideGestureIcon(TallenorGestureType pGestureType)
	{
		if(!GestureIconMaps.ContainsKey(pGestureType))
		{
			return;
		}
		// An icon that is already hidden is left as it is, so the layout is not restarted.
		if(!GestureIconMaps[pGestureType].gameObject.activeSelf)
		{
			return;
		}
		
		GestureIconMaps[pGestureType].gameObject.SetActive(false);
		ResetGestureIconPositions();
	}
	
	private Dictionary<TallenorGestureType,Transform> GestureIconMaps
	{
		get
		{
			if(mGestureIconMaps == null)
			{
				int count = gestureTypes.Length <= gestureIconTranses.Length ? gestureTypes.Length : gestureIconTranses.Length;				
				mGestureIconMaps = new Dictionary<TallenorGestureType, Transform>(count);
				
				for(int i=0; i<count; i++)
				{
					mGestureIconMaps.Add(gestureTypes[i], gestureIconTranses[i]);
				}	
			}
			return mGestureIconMaps;
		}
	}
	
	private void ResetGestureIconPositions()
	{
		// Active icons take slots in array order at x = 0, spacing, 2*spacing. With the default of
		// 110, the third visible icon goes to x=220, whatever its gesture.
		Vector3 lPos = Vector3.zero;		
		foreach(var lItem in gestureIconTranses)
		{
			if(!lItem.gameObject.activeInHierarchy)
			{
				continue;
			}
			StartCoroutine(MoveGestureIcon(lItem,lPos));
			lPos.x += gestureIconSpacing;
		}		
	}
	
	private IEnumerator MoveGestureIcon(Transform pGestureIconTrans, Vector3 pPos)
	{
		float lDuration = 1f;
		float lTime = 0;
		
		// Each step lerps from the current position by lTime/lDuration, so the movement slows
		// toward the end and stops within about one second. The final assignment puts the icon
		// exactly on its slot.
		while(lTime < lDuration && pGestureIconTrans.localPosition != pPos)
		{
			yield return new WaitForEndOfFrame();
			
			lTime += Time.deltaTime;
			pGestureIconTrans.localPosition = Vector3.Lerp(pGestureIconTrans.localPosition,pPos,lTime/lDuration);
		}
	
		pGestureIconTrans.localPosition = pPos;	
	}
	
}
