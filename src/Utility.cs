using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

/// <summary>
/// Shared helpers: screen and camera, a file-backed store, shuffles, the block value rule and
/// hierarchy lookups.
///
/// Store: one JSON file a name under Application.persistentDataPath. A value file holds
/// {"value": v}, a list file [v, ...], a dictionary file [{"key": k, "value": v}, ...]. Where the
/// declared type is object, v is {"type": "System.Int32", "value": ...} so the same primitive kind
/// comes back. Loaders give default / an empty collection when nothing is stored.
/// </summary>
public static class Utility
{
	/// <summary>
	/// Height of the UI root in its own units (NGUI UIRoot manual height).
	/// </summary>
	public const float UI_ROOT_HEIGHT = 1280f;

	private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { IncludeFields = true };

	/// <summary>
	/// The screen in UI root units: the height is the root's fixed height, the width follows the
	/// screen's aspect (720 x 1280 on a 9:16 screen).
	/// </summary>
	public static Vector2 WindowSize
	{
		get
		{
			float aspect = (float)Screen.width / Screen.height;
			return new Vector2(UI_ROOT_HEIGHT * aspect, UI_ROOT_HEIGHT);
		}
	}

	public static Camera MainCamera
	{
		get { return Camera.main; }
	}

	#region Store

	private static string StorePath(string fileName)
	{
		return Path.Combine(Application.persistentDataPath, fileName);
	}

	public static bool isValueStored(string fileName)
	{
		return File.Exists(StorePath(fileName));
	}

	public static T LoadValue<T>(string fileName)
	{
		JsonNode root = ReadNode(fileName);
		if (root is JsonObject obj)
		{
			return (T)FromNode(obj["value"], typeof(T));
		}
		return default(T);
	}

	public static void SaveValue<T>(string fileName, T value)
	{
		JsonObject root = new JsonObject();
		root["value"] = ToNode(value, typeof(T));
		WriteNode(fileName, root);
	}

	public static Dictionary<TKey, TValue> loadDictionary<TKey, TValue>(string fileName)
	{
		Dictionary<TKey, TValue> dict = new Dictionary<TKey, TValue>();
		if (ReadNode(fileName) is JsonArray array)
		{
			foreach (JsonNode entry in array)
			{
				TKey key = (TKey)FromNode(entry["key"], typeof(TKey));
				dict[key] = (TValue)FromNode(entry["value"], typeof(TValue));
			}
		}
		return dict;
	}

	public static void saveDictionary<TKey, TValue>(string fileName, Dictionary<TKey, TValue> dict)
	{
		JsonArray array = new JsonArray();
		foreach (KeyValuePair<TKey, TValue> pair in dict)
		{
			JsonObject entry = new JsonObject();
			entry["key"] = ToNode(pair.Key, typeof(TKey));
			entry["value"] = ToNode(pair.Value, typeof(TValue));
			array.Add(entry);
		}
		WriteNode(fileName, array);
	}

	public static List<T> loadList<T>(string fileName)
	{
		List<T> list = new List<T>();
		if (ReadNode(fileName) is JsonArray array)
		{
			foreach (JsonNode item in array)
			{
				list.Add((T)FromNode(item, typeof(T)));
			}
		}
		return list;
	}

	public static void saveList<T>(string fileName, List<T> list)
	{
		JsonArray array = new JsonArray();
		foreach (T item in list)
		{
			array.Add(ToNode(item, typeof(T)));
		}
		WriteNode(fileName, array);
	}

	/// <summary>
	/// Removes what is stored under the name, so it reads as never stored.
	/// </summary>
	public static void resetSavedData(string fileName)
	{
		string path = StorePath(fileName);
		if (File.Exists(path))
		{
			File.Delete(path);
		}
	}

	private static JsonNode ReadNode(string fileName)
	{
		string path = StorePath(fileName);
		if (!File.Exists(path))
			return null;

		return JsonNode.Parse(File.ReadAllText(path));
	}

	private static void WriteNode(string fileName, JsonNode node)
	{
		File.WriteAllText(StorePath(fileName), node.ToJsonString());
	}

	private static JsonNode ToNode(object value, Type declaredType)
	{
		if (declaredType == typeof(object))
		{
			JsonObject typed = new JsonObject();
			typed["type"] = value.GetType().FullName;
			typed["value"] = JsonSerializer.SerializeToNode(value, value.GetType(), jsonOptions);
			return typed;
		}
		return JsonSerializer.SerializeToNode(value, declaredType, jsonOptions);
	}

	private static object FromNode(JsonNode node, Type declaredType)
	{
		if (declaredType == typeof(object))
		{
			Type type = Type.GetType((string)node["type"]);
			return JsonSerializer.Deserialize(node["value"], type, jsonOptions);
		}
		return JsonSerializer.Deserialize(node, declaredType, jsonOptions);
	}

	#endregion

	#region Shuffle

	/// <summary>
	/// Shuffles the array in place count times and returns it.
	/// </summary>
	public static T[] ShuffleArray<T>(T[] array, int count)
	{
		for (int pass = 0; pass < count; pass++)
		{
			for (int i = array.Length - 1; i > 0; i--)
			{
				int j = UnityEngine.Random.Range(0, i + 1);
				T temp = array[i];
				array[i] = array[j];
				array[j] = temp;
			}
		}
		return array;
	}

	/// <summary>
	/// Shuffles the list in place.
	/// </summary>
	public static void ShuffleList<T>(List<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			T temp = list[i];
			list[i] = list[j];
			list[j] = temp;
		}
	}

	#endregion

	/// <summary>
	/// A 2048 value raised by that many merges: each merge doubles it (8 raised by 2 is 32).
	/// </summary>
	public static int UpgradeValue(int value, int steps)
	{
		for (int i = 0; i < steps; i++)
		{
			value *= 2;
		}
		return value;
	}

	#region Hierarchy

	/// <summary>
	/// The first descendant of parent (depth first, inactive ones included) with that name, or null.
	/// </summary>
	public static Transform FindInChild(string name, Transform parent)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.name == name)
				return child;

			Transform found = FindInChild(name, child);
			if (found != null)
				return found;
		}
		return null;
	}

	/// <summary>
	/// Refills list with every T on the descendants of parent (not parent itself), inactive ones
	/// included, in hierarchy order.
	/// </summary>
	public static void FindComponentNSetList<T>(Transform parent, List<T> list) where T : Component
	{
		list.Clear();
		AddChildComponents(parent, list);
	}

	private static void AddChildComponents<T>(Transform parent, List<T> list) where T : Component
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			list.AddRange(child.gameObject.GetComponents<T>());
			AddChildComponents(child, list);
		}
	}

	#endregion
}
