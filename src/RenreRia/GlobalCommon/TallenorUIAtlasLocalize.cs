/*
 * Swaps the sibling UISprite's atlas for one loaded from Resources under the name Localization
 * gives for key, at start and on each later enable.
 */
using UnityEngine;
using UnityEngine.UI;


namespace RenreRia.GlobalCommon
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(UISprite))]
	[AddComponentMenu("RenreRia/Global Common/UI/UIAtlas - Localize")]
	public class TallenorUIAtlasLocalize : MonoBehaviour
	{
		public string key;

		/// <summary>
		/// Write-only; null names are ignored, and a missing atlas only logs a warning and keeps
		/// the old atlas.
		/// </summary>
		public string value 
		{
			set 
			{
				if (value != null )
				{
					var sprite = GetComponent<UISprite>();
					if (sprite != null )
					{
						var atlas = Resources.Load(value, typeof(UIAtlas)) as UIAtlas;
						if (atlas != null)
						{
							sprite.atlas = atlas;
							sprite.MakePixelPerfect();
						}
						else
						{
							Debug.LogWarning("Load Atlas Failed. ["+value+"] must be placed in Resources folder.");
						}
					}
				}
			}
		}
		
		bool mStarted = false;
		
		/// <summary>
		/// The first enable comes before Start, which localizes then.
		/// </summary>
		void OnEnable ()
		{
            if (mStarted) 
            	OnLocalize();
        }
		
		void Start ()
		{
			mStarted = true;
			OnLocalize();
		}
		
		void OnLocalize ()
		{
		    if (!string.IsNullOrEmpty(key))
				value = Localization.Get(key);
		}
	}
}
