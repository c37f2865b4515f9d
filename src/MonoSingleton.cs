using UnityEngine;

/// <summary>
/// Base for the scene's single managers. The instance is found in the scene on first use, so a
/// subclass may have an Awake of its own.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T _instance;

	public static T instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType (typeof (T)) as T;
			return _instance;
		}
	}
}
