using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Reads a CSV text asset from Resources into a list of rows. The header line names the fields of
/// T (public, or private with [SerializeField]), set by reflection. Values convert to the field's
/// type (enums by name); an empty cell or a missing column keeps the field's initializer. Blank
/// lines are skipped.
/// </summary>
public static class CSVReader
{
	public static List<T> Read<T>(string path) where T : new()
	{
		List<T> rows = new List<T>();

		string[] lines = Resources.Load<TextAsset>(path).text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

		string[] header = lines[0].Split(',');
		FieldInfo[] columns = new FieldInfo[header.Length];
		for (int c = 0; c < header.Length; c++)
		{
			columns[c] = FindField(typeof(T), header[c]);
		}

		for (int r = 1; r < lines.Length; r++)
		{
			string[] cells = lines[r].Split(',');
			object row = new T();

			for (int c = 0; c < cells.Length && c < columns.Length; c++)
			{
				if (columns[c] != null && cells[c].Length > 0)
				{
					columns[c].SetValue(row, ConvertCell(cells[c], columns[c].FieldType));
				}
			}

			rows.Add((T)row);
		}

		return rows;
	}

	private static FieldInfo FindField(Type type, string name)
	{
		FieldInfo f = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (f != null && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
			return f;
		return null;
	}

	private static object ConvertCell(string cell, Type type)
	{
		if (type.IsEnum)
			return Enum.Parse(type, cell);

		return Convert.ChangeType(cell, type, CultureInfo.InvariantCulture);
	}
}
