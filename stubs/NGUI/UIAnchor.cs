// Stand-in for NGUI (not available here): keeps its object at a side of the UI camera's view.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	/// <summary>Camera whose view is followed; null: the camera carrying a UICamera.</summary>
	public Camera uiCamera;
	public Side side = Side.Center;
	/// <summary>Offset in fractions of the view size.</summary>
	public Vector2 relativeOffset = Vector2.zero;
	public bool runOnlyOnce = false;

	void Update()
	{
		Camera cam = uiCamera;
		if (cam == null)
		{
			UICamera uc = FindObjectOfType<UICamera>();
			if (uc != null) cam = uc.GetComponent<Camera>();
		}
		if (cam == null) return;

		float x = 0.5f, y = 0.5f;
		if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft) x = 0f;
		else if (side == Side.BottomRight || side == Side.Right || side == Side.TopRight) x = 1f;
		if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight) y = 0f;
		else if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight) y = 1f;

		Vector3 world = cam.ViewportToWorldPoint(new Vector3(x + relativeOffset.x, y + relativeOffset.y, 0f));
		Vector3 pos = transform.position;
		if (pos.x != world.x || pos.y != world.y) transform.position = new Vector3(world.x, world.y, pos.z);
		if (runOnlyOnce) enabled = false;
	}
}
