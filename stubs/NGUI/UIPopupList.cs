// Stand-in for NGUI (not available here): a drop-down list. current is the list whose change event is running;
// nothing opens a list here, so it stays null.
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	/// <summary>The list whose onChange is running (null otherwise).</summary>
	public static UIPopupList current;

	public bool isLocalized = false;
	public string value;
}
