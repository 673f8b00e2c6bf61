// Stand-in for NGUI (not available here): the math helpers the game's widgets call.
using UnityEngine;

public static class NGUIMath
{
	/// <summary>Pixel rect inside a texture → UV rect (v counted from the bottom, pixels from the top).</summary>
	public static Rect ConvertToTexCoords(Rect rect, int width, int height)
	{
		if (width == 0 || height == 0) return rect;
		float x0 = rect.x / width;
		float x1 = (rect.x + rect.width) / width;
		float y0 = 1f - (rect.y + rect.height) / height;
		float y1 = 1f - rect.y / height;
		return new Rect(x0, y0, x1 - x0, y1 - y0);
	}

	/// <summary>0..1 offset of a pivot inside the widget rect (x from the left, y from the bottom).</summary>
	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
		return v;
	}
}
