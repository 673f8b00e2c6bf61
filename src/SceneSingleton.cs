using UnityEngine;

/// <summary>
/// Finds the instance lazily by scene search on first access and caches it until that instance is
/// destroyed.
/// </summary>
public class SceneSingleton<T> : MonoBehaviour where T : UnityEngine.Object
{
	private static T __instance;
	//静态方法，供子类调用, 访问静态值
	public static T Instance {
		get {
			if (SceneSingleton<T>.__instance == null) {
				SceneSingleton<T>.__instance = GameObject.FindObjectOfType(typeof(T)) as T;
			}
			
			return SceneSingleton<T>.__instance;
		}
	}
	
	// If you override this function, please set T to its null!
	public virtual void OnDestroy()
	{
		// Only the cached instance clears the cache, so destroying a duplicate leaves it intact.
		if (SceneSingleton<T>.__instance != null && SceneSingleton<T>.__instance == this)
		{
			Destroy(SceneSingleton<T>.__instance);
			__instance = null;
		}
	}
}
