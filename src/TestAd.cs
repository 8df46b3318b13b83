/*
 * Points the ad controller at a local index.json inside the project's Assets folder and forwards
 * taps on an ad to it. Each frame it reads one touch on mobile or a left-click elsewhere, raycasts
 * from the main camera, and calls TouchAd when the hit object has a TallenorAdFadeDisplay.
 */
using UnityEngine;
using RenreRia.EmbeddedAdvertising;

public class TestAd : MonoBehaviour
{
   
	public TestAd ()
	{

	}

	void Start()
	{
        string projectPath = Application.dataPath.Substring(0, Application.dataPath.LastIndexOf("/") + 1);  
        TallenorAdController.InitAd("file://" + projectPath +"Assets/RenreRia/EmbeddedAdvertising/Test/index.json");
	}

	void Update()
	{
		Vector2 touchPosition;
		if(!IsTouched(out touchPosition))
		{
			return;
		}

		Ray ray = Camera.main.ScreenPointToRay(touchPosition);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit))
		{
			TallenorAdFadeDisplay adDisplay = hit.transform.GetComponent<TallenorAdFadeDisplay>();
			if(adDisplay != null)
			{
				TallenorAdController.TouchAd();
			}
		}

	}

	private bool IsTouched(out Vector2 pTouchPosition)
	{
		bool result = false;

		switch(Application.platform)
		{
			case RuntimePlatform.Android:
			case RuntimePlatform.IPhonePlayer:
			{
				// Exactly one touch counts as a tap; two or more fingers are ignored.
				if(Input.touchCount == 1)
				{
					result = true;
					pTouchPosition = Input.GetTouch(0).position;
				}
				else
				{
					pTouchPosition = Vector2.zero;
				}
				break;
			}
			default:
			{
				if(Input.GetMouseButtonDown(0))
				{
					result = true;
					pTouchPosition = Input.mousePosition;
				}
				else
				{
					pTouchPosition = Vector2.zero;
				}
				break;
			}
		}

		return result;
	}

}
