using System;
using UnityEngine;

/// <summary>
/// One cell of a UITileSprite: its grid coordinate and atlas sprite, and the quad computed for it
/// by Apply (corners in the order bottom-left, top-left, top-right, bottom-right, as OuterFill
/// draws them).
/// </summary>
[Serializable]
public class UITileSpriteData
{
	public Vector2 coords;
	public string spriteName;

	public Vector3 Vertex0 { get; private set; }
	public Vector3 Vertex1 { get; private set; }
	public Vector3 Vertex2 { get; private set; }
	public Vector3 Vertex3 { get; private set; }

	public Vector3 UV0 { get; private set; }
	public Vector3 UV1 { get; private set; }
	public Vector3 UV2 { get; private set; }
	public Vector3 UV3 { get; private set; }

	public void Set(Vector2 coords, UISpriteData sprite)
	{
		this.coords = coords;
		this.spriteName = sprite.name;
	}

	/// <summary>
	/// The cell sits (coords - coordsMin) cells from tileRect's bottom-left corner, each cell width
	/// by height. Example: coords (3, 1), coordsMin (2, 0), tileRect at (-30, -10), 20 x 20 cells
	/// gives the quad (-10, 10) to (10, 30).
	/// </summary>
	public void Apply(Vector2 coordsMin, Rect tileRect, int width, int height, Texture tex, UISpriteData sprite)
	{
		float x0 = tileRect.x + (coords.x - coordsMin.x) * width;
		float y0 = tileRect.y + (coords.y - coordsMin.y) * height;
		float x1 = x0 + width;
		float y1 = y0 + height;

		Vertex0 = new Vector3(x0, y0);
		Vertex1 = new Vector3(x0, y1);
		Vertex2 = new Vector3(x1, y1);
		Vertex3 = new Vector3(x1, y0);

		Vector3 uv0 = Vector3.zero;
		Vector3 uv1 = Vector3.zero;
		Vector3 uv2 = Vector3.zero;
		Vector3 uv3 = Vector3.zero;
		GetUVs(tex, sprite, ref uv0, ref uv1, ref uv2, ref uv3);

		UV0 = uv0;
		UV1 = uv1;
		UV2 = uv2;
		UV3 = uv3;
	}

	/// <summary>
	/// The sprite's atlas rectangle in texture coordinates (NGUI's pixel rect has y down, UVs have y
	/// up), corners in the same order as the vertices.
	/// </summary>
	public static void GetUVs(Texture tex, UISpriteData sprite, ref Vector3 uv0, ref Vector3 uv1, ref Vector3 uv2, ref Vector3 uv3)
	{
		Rect uv = NGUIMath.ConvertToTexCoords(new Rect(sprite.x, sprite.y, sprite.width, sprite.height), tex.width, tex.height);

		uv0 = new Vector3(uv.xMin, uv.yMin);
		uv1 = new Vector3(uv.xMin, uv.yMax);
		uv2 = new Vector3(uv.xMax, uv.yMax);
		uv3 = new Vector3(uv.xMax, uv.yMin);
	}
}
