// Stand-in for NGUI (not available here): a drop-down list; choosing an item sets value and runs onChange
// with UIPopupList.current pointing at the list.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	/// <summary>The list whose onChange is running (null otherwise).</summary>
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public bool isLocalized = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			if (value == null) return;
			UIPopupList old = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = old; }
		}
	}
}
