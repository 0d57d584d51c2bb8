using UnityEngine;

/// <summary>
/// Base of the managers: instance is the live T, found in the scene until its own Awake sets it.
/// The first one is kept through scene loads; the copy that a reloaded scene brings removes itself.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T> {
	private static T _instance;

	public static T instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<T>();
			}
			return _instance;
		}
	}

	protected virtual void Awake () {
		if (instance != this) {
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
	}
}
