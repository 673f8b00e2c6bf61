// Stand-in for NGUI (not available here): localization read from Resources/Localization.txt, a CSV whose
// header `KEY,English,Korean,...` names the languages and whose rows hold a key and its text in each.
// Changing the language sends OnLocalize to every active object.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static string[] mLanguages;
	static Dictionary<string, string[]> mDictionary;
	static int mLanguageIndex = -1;
	static string mLanguage;
	static TextAsset mAsset;

	/// <summary>Languages named by the file's header (empty when there is no file).</summary>
	public static string[] knownLanguages
	{
		get { Load(); return mLanguages; }
	}

	/// <summary>The current language (the file's first language until one is chosen). Setting a known
	/// language switches to it and sends OnLocalize to every active object.</summary>
	public static string language
	{
		get { Load(); return mLanguage; }
		set
		{
			Load();
			if (value == mLanguage) return;
			int index = System.Array.IndexOf(mLanguages, value);
			if (index < 0)
			{
				Debug.LogWarning("Localization: unknown language '" + value + "'");
				return;
			}
			mLanguage = value;
			mLanguageIndex = index;
			BroadcastOnLocalize();
		}
	}

	/// <summary>The key's text in the current language (the first language's text if that cell is empty);
	/// a missing key gives the key itself.</summary>
	public static string Get(string key, bool warnIfMissing = true)
	{
		if (string.IsNullOrEmpty(key)) return key;
		Load();
		string[] vals;
		if (mLanguageIndex >= 0 && mDictionary.TryGetValue(key, out vals))
		{
			string s = mLanguageIndex < vals.Length ? vals[mLanguageIndex] : null;
			if (string.IsNullOrEmpty(s) && vals.Length > 0) s = vals[0];
			if (s != null) return s;
		}
		if (warnIfMissing) Debug.LogWarning("Localization key not found: '" + key + "' for language " + mLanguage);
		return key;
	}

	public static bool Exists(string key)
	{
		Load();
		return !string.IsNullOrEmpty(key) && mDictionary.ContainsKey(key);
	}

	/// <summary>Loads the file once a run: after Host.Reset, Resources hands out a new TextAsset, and the
	/// dictionary and the language start afresh as on a new launch.</summary>
	static void Load()
	{
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (mDictionary != null && ReferenceEquals(asset, mAsset)) return;
		mAsset = asset;
		mDictionary = new Dictionary<string, string[]>();
		mLanguages = new string[0];
		mLanguage = null;
		mLanguageIndex = -1;
		if (asset == null)
		{
			Debug.LogWarning("Localization: Resources/Localization.txt not found");
			return;
		}
		List<List<string>> rows = ParseCsv(asset.text);
		if (rows.Count == 0) return;

		List<string> header = rows[0];
		mLanguages = new string[header.Count - 1];
		for (int i = 1; i < header.Count; ++i) mLanguages[i - 1] = header[i].Trim();

		for (int r = 1; r < rows.Count; ++r)
		{
			List<string> row = rows[r];
			if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;
			string[] vals = new string[mLanguages.Length];
			for (int i = 0; i < vals.Length; ++i)
				vals[i] = i + 1 < row.Count ? row[i + 1].Replace("\\n", "\n") : "";
			mDictionary[row[0].Trim()] = vals;
		}
		if (mLanguages.Length > 0)
		{
			mLanguageIndex = 0;
			mLanguage = mLanguages[0];
		}
	}

	/// <summary>CSV: comma-separated fields; a quoted field may hold commas, line breaks and "" for a quote.</summary>
	static List<List<string>> ParseCsv(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false, any = false;
		if (text.Length > 0 && text[0] == '\uFEFF') text = text.Substring(1);

		for (int i = 0; i < text.Length; ++i)
		{
			char ch = text[i];
			if (quoted)
			{
				if (ch == '"')
				{
					if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); ++i; }
					else quoted = false;
				}
				else field.Append(ch);
			}
			else if (ch == '"' && field.Length == 0) { quoted = true; any = true; }
			else if (ch == ',') { row.Add(field.ToString()); field.Length = 0; any = true; }
			else if (ch == '\r' || ch == '\n')
			{
				if (ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ++i;
				if (any || field.Length > 0) row.Add(field.ToString());
				if (row.Count > 0) rows.Add(row);
				row = new List<string>();
				field.Length = 0;
				any = false;
			}
			else { field.Append(ch); any = true; }
		}
		if (any || field.Length > 0) row.Add(field.ToString());
		if (row.Count > 0) rows.Add(row);
		return rows;
	}

	/// <summary>What NGUI's UIRoot.Broadcast does: OnLocalize to every script of every active object.</summary>
	static void BroadcastOnLocalize()
	{
		HashSet<GameObject> done = new HashSet<GameObject>();
		MonoBehaviour[] all = Object.FindObjectsOfType<MonoBehaviour>();
		for (int i = 0; i < all.Length; ++i)
		{
			MonoBehaviour mb = all[i];
			if (mb == null) continue;
			GameObject go = mb.gameObject;
			if (go == null || !go.activeInHierarchy || !done.Add(go)) continue;
			go.SendMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		}
	}
}
