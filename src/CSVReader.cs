using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads a CSV text asset from Resources into a list of rows. The header line names the fields of
/// T (public, or private with [SerializeField], base classes included), set by reflection. A header
/// matches a field by exact name, else ignoring case and underscores (max_block_value and
/// MaxBlockValue name the same field). Values convert to int, float, bool, string and enums (by
/// name or number); an empty cell or a missing column keeps the field's initializer. Blank lines
/// are skipped; a value may be quoted ("a, b", with "" for a quote).
/// </summary>
public static class CSVReader
{
	public static List<T> Read<T>(string path) where T : new()
	{
		List<T> rows = new List<T>();

		TextAsset asset = Resources.Load<TextAsset>(path);
		if (asset == null)
		{
			Debug.LogWarning("CSVReader: no text asset at Resources/" + path);
			return rows;
		}

		List<List<string>> lines = Parse(asset.text);
		if (lines.Count == 0)
			return rows;

		List<string> header = lines[0];
		FieldInfo[] columns = new FieldInfo[header.Count];
		for (int c = 0; c < header.Count; c++)
		{
			columns[c] = FindField(typeof(T), header[c].Trim());
		}

		for (int r = 1; r < lines.Count; r++)
		{
			List<string> cells = lines[r];
			T row = new T();
			object boxed = row;

			for (int c = 0; c < cells.Count && c < columns.Length; c++)
			{
				if (columns[c] == null)
					continue;

				string cell = cells[c].Trim();
				if (cell.Length == 0)
					continue;

				try
				{
					columns[c].SetValue(boxed, ConvertCell(cell, columns[c].FieldType));
				}
				catch (Exception e)
				{
					Debug.LogWarning("CSVReader: " + path + " line " + (r + 1) + ", " + header[c] + " = '" + cell + "': " + e.Message);
				}
			}

			rows.Add((T)boxed);
		}

		return rows;
	}

	private static FieldInfo FindField(Type type, string name)
	{
		if (name.Length == 0)
			return null;

		List<FieldInfo> fields = new List<FieldInfo>();
		for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
				{
					fields.Add(f);
				}
			}
		}

		foreach (FieldInfo f in fields)
		{
			if (f.Name == name)
				return f;
		}

		string key = Normalize(name);
		foreach (FieldInfo f in fields)
		{
			if (Normalize(f.Name) == key)
				return f;
		}
		return null;
	}

	private static string Normalize(string name)
	{
		return name.Replace("_", string.Empty).ToLowerInvariant();
	}

	private static object ConvertCell(string cell, Type type)
	{
		if (type == typeof(string))
			return cell;
		if (type == typeof(int))
			return int.Parse(cell, NumberStyles.Integer, CultureInfo.InvariantCulture);
		if (type == typeof(float))
			return float.Parse(cell, NumberStyles.Float, CultureInfo.InvariantCulture);
		if (type == typeof(bool))
		{
			if (cell == "1")
				return true;
			if (cell == "0")
				return false;
			return bool.Parse(cell);
		}
		if (type.IsEnum)
			return Enum.Parse(type, cell, true);

		return System.Convert.ChangeType(cell, type, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Splits the text into rows of cells; quoted cells may hold commas, quotes ("") and line
	/// breaks. Blank lines give no row.
	/// </summary>
	private static List<List<string>> Parse(string text)
	{
		List<List<string>> lines = new List<List<string>>();
		List<string> cells = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool quoted = false;

		// A byte order mark would otherwise become part of the first header name.
		if (text.Length > 0 && text[0] == '\uFEFF')
			text = text.Substring(1);

		for (int i = 0; i < text.Length; i++)
		{
			char ch = text[i];

			if (quoted)
			{
				if (ch == '"')
				{
					if (i + 1 < text.Length && text[i + 1] == '"')
					{
						cell.Append('"');
						i++;
					}
					else
					{
						quoted = false;
					}
				}
				else
				{
					cell.Append(ch);
				}
				continue;
			}

			if (ch == '"')
			{
				quoted = true;
			}
			else if (ch == ',')
			{
				cells.Add(cell.ToString());
				cell.Length = 0;
			}
			else if (ch == '\n' || ch == '\r')
			{
				EndLine(lines, ref cells, cell);
			}
			else
			{
				cell.Append(ch);
			}
		}
		EndLine(lines, ref cells, cell);

		return lines;
	}

	/// <summary>
	/// A line whose cells are all empty (e.g. ",,,") counts as blank.
	/// </summary>
	private static void EndLine(List<List<string>> lines, ref List<string> cells, StringBuilder cell)
	{
		cells.Add(cell.ToString());
		cell.Length = 0;

		foreach (string c in cells)
		{
			if (c.Trim().Length > 0)
			{
				lines.Add(cells);
				break;
			}
		}
		cells = new List<string>();
	}
}
