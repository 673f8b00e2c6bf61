using UnityEngine;

/// <summary>
/// Scene-independent singleton: the first access finds an instance or creates a GameObject named
/// after the type carrying it, and keeps it across scene loads. Once that instance is destroyed
/// the next access finds or creates another.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T __instance;

	public static T Instance {
		get {
			// Unity's null check also covers a destroyed instance.
			if (__instance == null) {
				__instance = FindObjectOfType<T>();

				if (__instance == null) {
					GameObject go = new GameObject(typeof(T).Name);
					__instance = go.AddComponent<T>();
				}

				// Only a root object can be kept across loads.
				if (__instance.transform.parent == null) {
					DontDestroyOnLoad(__instance.gameObject);
				}
			}

			return __instance;
		}
	}
}
