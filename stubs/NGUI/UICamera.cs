// Stand-in for NGUI (not available here): NGUI's event system sits on a camera. Here the host does the
// raycast's part: it names the object that was touched and these statics deliver the NGUI events to it.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	/// <summary>The object the event being delivered goes to (null between events).</summary>
	public static GameObject currentObject;

	/// <summary>Host: the touch on go went down (true) or up (false): sends OnPress(bool).</summary>
	public static void Press(GameObject go, bool pressed) { Notify(go, "OnPress", pressed); }

	/// <summary>Host: the touch held on go moved by delta (screen pixels): sends OnDrag(Vector2).</summary>
	public static void Drag(GameObject go, Vector2 delta) { Notify(go, "OnDrag", delta); }

	/// <summary>Host: the drag that started on go ended: sends OnDragEnd().</summary>
	public static void DragEnd(GameObject go) { Notify(go, "OnDragEnd", null); }

	/// <summary>Host: go was tapped: sends OnClick().</summary>
	public static void Click(GameObject go) { Notify(go, "OnClick", null); }

	/// <summary>NGUI sends to every script on the object; objects that are not active get nothing.</summary>
	static void Notify(GameObject go, string funcName, object arg)
	{
		if (go == null || !go.activeInHierarchy || !IsServed(go)) return;
		GameObject before = currentObject;
		currentObject = go;
		try
		{
			if (arg == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
			else go.SendMessage(funcName, arg, SendMessageOptions.DontRequireReceiver);
		}
		finally { currentObject = before; }
	}

	/// <summary>The camera sits under the UI Root and raycasts the UI the root holds: while its UICamera is off (behind a
	/// popup), a touch on that UI reaches nothing. UI outside the root (the popups' layer) has a camera of its own.</summary>
	static bool IsServed(GameObject go)
	{
		Transform root = go.transform.root;
		if (root.GetComponent<UIRoot>() == null) return true;
		foreach (UICamera c in root.gameObject.GetComponentsInChildren<UICamera>(false))
			if (!c.enabled) return false;
		return true;
	}
}
