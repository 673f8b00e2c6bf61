/*
 * Shares one static StringBuilder: callers Append or AppendFormat, then GetString returns the text
 * and empties the builder.
 */
using UnityEngine;
using System.Text;

public static class StringEditorGH {

	public static StringBuilder sb = new StringBuilder();
	
	private static string returnString;
	
	public static string GetString()
	{
		returnString = sb.ToString();
		sb.Length = 0;
		return returnString;
	}
	
	public static void AppendFormat(string format, params object[] args)
	{
		sb.AppendFormat(format, args);
	}
	
	public static void Append(object data)
	{
		sb.Append(data);
	}
}
