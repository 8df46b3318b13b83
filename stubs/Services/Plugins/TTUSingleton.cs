// Stand-in for the publisher's utility MonoBehaviour singleton base: Instance is the awake T, else the T
// already in the scene, else a new object carrying one. The first T to wake up is the instance and is
// kept across level loads; a later one removes itself.
using UnityEngine;

public class TTUSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T sInstance;

	public static T Instance
	{
		get
		{
			if (sInstance == null)
			{
				T[] tFound = FindObjectsOfType<T>();
				if (tFound != null && tFound.Length > 0)
				{
					sInstance = tFound[0];
				}
				else
				{
					sInstance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return sInstance;
		}
	}

	protected virtual void Awake()
	{
		if (sInstance == null || sInstance == this)
		{
			sInstance = this as T;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(this);
		}
	}
}
