using UnityEngine;

/// <summary>
/// One shared instance per manager type: created on first use on its own object and kept across
/// scene loads. Scene objects hand their references in through the *Support components.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject obj = new GameObject(typeof(T).Name);
				instance = obj.AddComponent<T>();
				DontDestroyOnLoad(obj);
			}
			return instance;
		}
	}
}
