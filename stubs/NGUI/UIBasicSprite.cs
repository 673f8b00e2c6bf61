// Stand-in for NGUI (not available here): the shared part of sprite widgets (type, gradient flag,
// drawing colour, scratch arrays for fills).
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled }

	[SerializeField] protected Type mType = Type.Simple;
	[SerializeField] protected bool mApplyGradient = false;

	/// <summary>Scratch corners shared by the fill code.</summary>
	protected static Vector2[] mTempPos = new Vector2[4];
	protected static Vector2[] mTempUVs = new Vector2[4];

	public virtual Type type
	{
		get { return mType; }
		set { if (mType != value) { mType = value; MarkAsChanged(); } }
	}

	/// <summary>Colour written to the vertices: the widget colour with the final (panel-multiplied) alpha.</summary>
	public Color drawingColor
	{
		get
		{
			Color c = mColor;
			c.a = finalAlpha;
			return c;
		}
	}

	public virtual Vector4 border { get { return Vector4.zero; } set { } }

	public virtual float pixelSize { get { return 1f; } }
}
