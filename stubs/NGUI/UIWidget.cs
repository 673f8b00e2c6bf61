// Stand-in for NGUI (not available here): a widget keeps its colour, alpha, size, depth and pivot and
// produces its geometry through OnFill (read it with the stand-in extra FillGeometry).
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public delegate void OnPostFillCallback(UIWidget widget, int bufferOffset, List<Vector3> verts, List<Vector2> uvs, List<Color> cols);

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	/// <summary>Called after OnFill with the index of the first vertex the widget added.</summary>
	[System.NonSerialized] public OnPostFillCallback onPostFill;

	/// <summary>True while the game runs (not in the editor).</summary>
	[System.NonSerialized] protected bool mPlayMode = true;

	public Color color
	{
		get { return mColor; }
		set { if (mColor != value) { mColor = value; MarkAsChanged(); } }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { if (mColor.a != value) { mColor.a = value; MarkAsChanged(); } }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { if (mPivot != value) { mPivot = value; MarkAsChanged(); } }
	}

	public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }

	public int width
	{
		get { return mWidth; }
		set { value = Mathf.Max(value, 2); if (mWidth != value) { mWidth = value; MarkAsChanged(); } }
	}

	public int height
	{
		get { return mHeight; }
		set { value = Mathf.Max(value, 2); if (mHeight != value) { mHeight = value; MarkAsChanged(); } }
	}

	public int depth
	{
		get { return mDepth; }
		set { if (mDepth != value) { mDepth = value; MarkAsChanged(); } }
	}

	/// <summary>The panel that draws this widget: the nearest UIPanel on this object or above.</summary>
	public UIPanel panel
	{
		get
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				UIPanel p = t.GetComponent<UIPanel>();
				if (p != null) return p;
			}
			return null;
		}
	}

	public virtual Texture mainTexture
	{
		get { return null; }
	}

	/// <summary>Drawn: active and enabled with a final alpha above zero.</summary>
	public bool isVisible { get { return NGUITools.GetActive(this) && finalAlpha > 0.001f; } }

	/// <summary>Local rectangle (left, bottom, right, top) the widget covers around its pivot.</summary>
	public virtual Vector4 drawingDimensions
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth;
			float y0 = -po.y * mHeight;
			return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
		}
	}

	public virtual void MarkAsChanged()
	{
		if (NGUITools.GetActive(this))
		{
			mChanged = true;
			if (panel != null && enabled && NGUITools.GetActive(gameObject) && !mPlayMode)
			{
				SetDirty();
				CheckLayer();
			}
		}
	}

	/// <summary>Asks the panel to rebuild this widget's geometry (no panel draws here).</summary>
	public void SetDirty() { }

	/// <summary>A widget lives on its panel's layer.</summary>
	public void CheckLayer()
	{
		UIPanel p = panel;
		if (p != null && p.gameObject.layer != gameObject.layer) gameObject.layer = p.gameObject.layer;
	}

	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		transform.localPosition = pos;
	}

	/// <summary>Appends the widget's vertices, UVs and colours.</summary>
	public virtual void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color> cols) { }

	/// <summary>Stand-in extra: what the panel does when it draws the widget. Appends OnFill's geometry
	/// to the lists and clears the changed flags.</summary>
	public void FillGeometry(List<Vector3> verts, List<Vector2> uvs, List<Color> cols)
	{
		OnFill(verts, uvs, cols);
		mChanged = false;
	}
}
