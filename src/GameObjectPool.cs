/*
 * Recycles GameObjects by keeping one queue of inactive instances per prefab name, created lazily
 * on first use. Instantiate takes an instance from that queue or clones the prefab and renames the
 * clone to the prefab name. Destroy then finds the queue by that name and deactivates and enqueues
 * the object, or destroys it outright if no queue exists. A second map caches component lookups
 * per object for the generic Instantiate, and Clear destroys idle objects and drops every queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// フィールド側から頻繁に生成するオブジェクトのプール
/// </summary>
public class GameObjectPool
{
	private static Dictionary<string, Queue<GameObject>> _pools;
	private static Dictionary<GameObject, Dictionary<Type, Component>> _componentDict;

	private static Dictionary<string, Queue<GameObject>> _Pools
	{
		get
		{
			if (null == _pools) _pools = new Dictionary<string, Queue<GameObject>>();
			return _pools;
		}
	}
	private static Dictionary<GameObject, Dictionary<Type, Component>> ComponentDict
	{
		get
		{
			if (null == _componentDict) _componentDict = new Dictionary<GameObject, Dictionary<Type, Component>>();
			return _componentDict;
		}
	}
	public static Queue<GameObject> Get(string key)
	{
		if (_Pools.ContainsKey(key))
		{
			return _Pools[key];
		}
		return null;
	}

	public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		Queue<GameObject> pool;
		// Pools are keyed by name only, so prefabs that share a name share one queue.
		if (_Pools.ContainsKey(prefab.name))
		{
			pool = _Pools[prefab.name];
		}
		else
		{
			pool = new Queue<GameObject>();
			_Pools[prefab.name] = pool;
		}
		GameObject go = null;

		// Dequeues until it gets a non-null entry, which skips destroyed objects because Unity
		// compares them equal to null. If the queue runs dry first, go stays null and a fresh
		// clone is made.
		for (; (null == go) && (0 < pool.Count); go = pool.Dequeue()) ;
		if (null != go)
		{
			go.SetActive(true);
		}
		else
		{
			go = GameObject.Instantiate(prefab) as GameObject;
			go.name = prefab.name;
		}

		go.transform.position = position;
		go.transform.rotation = rotation;
		return go;
	}

	public static GameObject Instantiate(GameObject prefab)
	{
		return Instantiate(prefab, Vector3.zero, Quaternion.identity);
	}

	public static T Instantiate<T>(GameObject prefab) where T : Component
	{
		GameObject go = Instantiate(prefab);
		if (false == ComponentDict.ContainsKey(go))
		{
			Dictionary<Type, Component> dict = new Dictionary<Type, Component>();
			_componentDict.Add(go, dict);
		}

		Dictionary<Type, Component> compDict = _componentDict[go];

		if (false == compDict.ContainsKey(typeof(T)))
		{
			// The lookup result is cached even when it is null, so an object lacking T keeps
			// failing from the cache on later calls.
			compDict.Add(typeof(T), go.GetComponent<T>());
		}

		T com = compDict[typeof(T)] as T;

		if (null == com)
		{
			Debug.LogError("is not contain Componet : " + typeof(T));
			return null;
		}

		return com;
	}

	public static void Destroy(GameObject pooled)
	{
		if (_Pools.ContainsKey(pooled.name))
		{
			var pool = _Pools[pooled.name];

			// An object that is already queued is ignored if returned again, so it is never handed
			// out twice.
			if (pool.Contains(pooled)) return;

			pooled.SetActive(false);
			pool.Enqueue(pooled);
		}
		else
		{
			ComponentDict.Remove(pooled);
			GameObject.Destroy(pooled);
		}
	}

	/// <summary>
	/// Destroys only idle pooled objects, with their component cache entries; objects currently in
	/// use stay alive and will be destroyed rather than pooled when returned, since their pool is
	/// gone.
	/// </summary>
	public static void Clear()
	{
		foreach (Queue<GameObject> pool in _Pools.Values)
		{
			while (0 < pool.Count)
			{
				GameObject go = pool.Dequeue();
				if (null != go)
				{
					ComponentDict.Remove(go);
					GameObject.Destroy(go);
				}
			}
		}
		_Pools.Clear();
	}
}
