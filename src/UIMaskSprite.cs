/*
 * Draws an NGUI sliced sprite around an empty centre. The sprite's border regions fill the space
 * between the widget edges and a centerSize rectangle centred on the local origin, and the centre
 * cell gets no geometry. OnFill forces the sliced type, resolves the atlas sprite and turns pixel
 * rects into texture coordinates. It passes them to Fill2, which stores them in fields before
 * SlicedFill2 reads them to emit a 5x5 grid of quads minus its centre. With a zero border, both
 * sliced fills fall back to SimpleFill, a single quad over the outer UVs.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMaskSprite : UISprite
{
	/// <summary>
	/// Scratch arrays for the six column/row boundaries (positions and UVs) used by SlicedFill2;
	/// they are static, so every fill of any instance overwrites them.
	/// </summary>
	static protected Vector2[] mTempPos2 = new Vector2[6];
	static protected Vector2[] mTempUVs2 = new Vector2[6];
	
    [SerializeField]
    public Vector2 centerSize = new Vector2(10.0f, 10.0f);

	/// <summary>
	/// UV rects handed from Fill or Fill2 to the fill methods; they must be set before SlicedFill,
	/// SlicedFill2 or SimpleFill read them.
	/// </summary>
	[System.NonSerialized] Rect mInnerUV = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
    [System.NonSerialized] Rect mOuterUV = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	[System.NonSerialized] Rect mMiddleUV = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	
	/// <summary>
	/// Outer UV rect packed as (xMin, yMin, xMax, yMax), which SimpleFill reads as x, y, z, w.
	/// </summary>
	Vector4 drawingUVs { get { return new Vector4(mOuterUV.xMin, mOuterUV.yMin, mOuterUV.xMax, mOuterUV.yMax); } }

	public override void OnFill (List<Vector3> verts, List<Vector2> uvs, List<Color> cols)
	{
		type = Type.Sliced;
		
		Texture tex = mainTexture;
		
		if (tex == null) return;

		// If we don't have a sprite yet, look it up in the atlas
		if (mSprite == null) mSprite = atlas.GetSprite(spriteName);

		// If the sprite is invalid, there is nothing to draw
		if (mSprite == null) return;

		bool isTexturePacker = true;
		
		if (isTexturePacker)
		{
			// Sprite's coordinates
            Rect outer = new Rect(
				mSprite.x + 0.5f,
				mSprite.y + 0.5f,
				mSprite.width - 1.0f,
				mSprite.height - 1.0f);
	        // Sprite's borders
	        Rect inner = new Rect(
	            mSprite.x + mSprite.borderLeft - 1.0f,
	            mSprite.y + mSprite.borderTop  - 1.0f,
	            mSprite.width - mSprite.borderLeft - mSprite.borderRight  + 2.0f,
	            mSprite.height - mSprite.borderBottom - mSprite.borderTop + 2.0f);

			// Middle masks
			float scale = 3.3f;
			// Example, a 100-pixel-wide sprite at x 0 with 10-pixel left and right borders: outer
			// spans 0.5 to 99.5, inner spans 9 to 91, one pixel outside each border line, and
			// middle, with borders scaled by 3.3, starts at 33 and is 34 wide. Borders above about
			// 15 pixels give middle a negative width.
			Rect middle = new Rect(
				mSprite.x + mSprite.borderLeft * scale,
				mSprite.y + mSprite.borderTop * scale,
				mSprite.width - mSprite.borderLeft * scale - mSprite.borderRight * scale,
				mSprite.height - mSprite.borderBottom * scale - mSprite.borderTop * scale);

			// Pixel rects become 0..1 coordinates relative to the texture's width and height.
			outer = NGUIMath.ConvertToTexCoords(outer, tex.width, tex.height);
			middle = NGUIMath.ConvertToTexCoords(middle, tex.width, tex.height);
			inner = NGUIMath.ConvertToTexCoords(inner, tex.width, tex.height);

			// Index of the first vertex this sprite adds, so onPostFill can find its own vertices
			// in lists shared with other widgets.
			int offset = verts.Count;
			// Arguments go by position: middle fills Fill2's inner parameter and inner fills its
			// middle one. mInnerUV therefore holds the 3.3-scaled rect and mMiddleUV the
			// one-pixel-widened border rect, so SlicedFill2's UVs rise outer, border, scaled,
			// scaled, border, outer.
			Fill2(verts, uvs, cols, outer, middle, inner);

			if (onPostFill != null)
			{
				onPostFill(this, offset, verts, uvs, cols);
			}
		}
		else
		{
			// Sprite's coordinates
			Rect outer = new Rect(mSprite.x, mSprite.y, mSprite.width, mSprite.height);
			// Sprite's borders
			Rect inner = new Rect(mSprite.x + mSprite.borderLeft, mSprite.y + mSprite.borderTop,
			    mSprite.width - mSprite.borderLeft - mSprite.borderRight,
			    mSprite.height - mSprite.borderBottom - mSprite.borderTop);
			
			outer = NGUIMath.ConvertToTexCoords(outer, tex.width, tex.height);
			inner = NGUIMath.ConvertToTexCoords(inner, tex.width, tex.height);
			
			int offset = verts.Count;
			Fill(verts, uvs, cols, outer, inner);
			
			if (onPostFill != null)
			{
				onPostFill(this, offset, verts, uvs, cols);
			}
		}
	}
	
	/// <summary>
	/// Stores both rects before SlicedFill runs, because SlicedFill reads the fields rather than
	/// parameters.
	/// </summary>
	protected void Fill (List<Vector3> verts, List<Vector2> uvs, List<Color> cols, Rect outer, Rect inner)
	{
		mOuterUV = outer;
		mInnerUV = inner;
		SlicedFill(verts, uvs, cols);
	}
	
	/// <summary>
	/// Same pattern as Fill with a third rect; SlicedFill2 reads all three fields.
	/// </summary>
	protected void Fill2 (List<Vector3> verts, List<Vector2> uvs, List<Color> cols, Rect outer, Rect inner, Rect middle)
	{
		mOuterUV = outer;
		mInnerUV = inner;
		mMiddleUV = middle;
		SlicedFill2(verts, uvs, cols);
	}
	
	/// <summary>
	/// One quad over the full drawing dimensions with the outer UVs; vertices run bottom-left,
	/// top-left, top-right, bottom-right, and the UVs follow the same corner order.
	/// </summary>
	void SimpleFill (List<Vector3> verts, List<Vector2> uvs, List<Color> cols)
	{
		Vector4 v = drawingDimensions;
		Vector4 u = drawingUVs;
		Color c = drawingColor;

		verts.Add(new Vector3(v.x, v.y));
		verts.Add(new Vector3(v.x, v.w));
		verts.Add(new Vector3(v.z, v.w));
		verts.Add(new Vector3(v.z, v.y));

		uvs.Add(new Vector2(u.x, u.y));
		uvs.Add(new Vector2(u.x, u.w));
		uvs.Add(new Vector2(u.z, u.w));
		uvs.Add(new Vector2(u.z, u.y));

		if (!mApplyGradient)
		{
			cols.Add(c);
			cols.Add(c);
			cols.Add(c);
			cols.Add(c);
		}
		else
		{
			AddVertexColours(cols, ref c, 1, 1);
			AddVertexColours(cols, ref c, 1, 2);
			AddVertexColours(cols, ref c, 2, 2);
			AddVertexColours(cols, ref c, 2, 1);
		}
	}
	
	/// <summary>
	/// 3x3 sliced fill: boundaries 0 and 3 are the drawing edges and boundaries 1 and 2 are
	/// ±centerSize/2, so the border texture stretches from each widget edge to the central
	/// rectangle.
	/// </summary>
	void SlicedFill (List<Vector3> verts, List<Vector2> uvs, List<Color> cols)
	{
		// Nothing to fill, or a solid fill
		Vector4 b = border * pixelSize;
		// All borders zero after scaling by pixelSize means there is nothing to slice, so the
		// whole sprite is drawn as one quad.
		if ((b.x == 0f && b.y == 0f && b.z == 0f && b.w == 0f))
		{
			SimpleFill(verts, uvs, cols);
			return;
		}
		
		Color c = drawingColor;
		Vector4 v = drawingDimensions;
		
		// Figure out where the vertices should be at
		mTempPos[0].x = v.x; 
		mTempPos[0].y = v.y;
		mTempPos[3].x = v.z; 
		mTempPos[3].y = v.w;
		
		mTempPos[1].x = -centerSize.x / 2.0f;
		mTempPos[2].x = +centerSize.x / 2.0f;
		
		mTempUVs[0].x = mOuterUV.xMin; 
		mTempUVs[1].x = mInnerUV.xMin;
		mTempUVs[2].x = mInnerUV.xMax;
		mTempUVs[3].x = mOuterUV.xMax;
		
		mTempPos[1].y = -centerSize.y / 2.0f;
		mTempPos[2].y = +centerSize.y / 2.0f;
 		
		mTempUVs[0].y = mOuterUV.yMin;
		mTempUVs[1].y = mInnerUV.yMin;
		mTempUVs[2].y = mInnerUV.yMax;
		mTempUVs[3].y = mOuterUV.yMax;
		
		// Emit the vertices
		for (int x = 0; x < 3; ++x)
		{
			int x2 = x + 1;

			for (int y = 0; y < 3; ++y)
			{
				// Skipping the centre cell leaves 8 quads (32 vertices) and no geometry inside the
				// central rectangle.
				if (x == 1 && y == 1) continue;

				int y2 = y + 1;
			
				verts.Add(new Vector3(mTempPos[x].x, mTempPos[y].y));
				verts.Add(new Vector3(mTempPos[x].x, mTempPos[y2].y));
				verts.Add(new Vector3(mTempPos[x2].x, mTempPos[y2].y));
				verts.Add(new Vector3(mTempPos[x2].x, mTempPos[y].y));

				uvs.Add(new Vector2(mTempUVs[x].x, mTempUVs[y].y));
				uvs.Add(new Vector2(mTempUVs[x].x, mTempUVs[y2].y));
				uvs.Add(new Vector2(mTempUVs[x2].x, mTempUVs[y2].y));
				uvs.Add(new Vector2(mTempUVs[x2].x, mTempUVs[y].y));
				
				if (!mApplyGradient)
				{
					cols.Add(c);
					cols.Add(c);
					cols.Add(c);
					cols.Add(c);
				}
				else
				{
					AddVertexColours(cols, ref c, x, y);
					AddVertexColours(cols, ref c, x, y + 1);
					AddVertexColours(cols, ref c, x + 1, y + 1);
					AddVertexColours(cols, ref c, x + 1, y);
				}
			}
		}
	}

	/// <summary>
	/// Like SlicedFill with six boundaries: widget edges at 0 and 5, ±centerSize/2 at 1 and 4, and
	/// points moved inward by the sprite's pixel borders at 2 and 3. The skipped cell is therefore
	/// the central rectangle shrunk by the borders.
	/// </summary>
	void SlicedFill2 (List<Vector3> verts, List<Vector2> uvs, List<Color> cols)
	{
		// Nothing to fill, or a solid fill
		Vector4 b = border * pixelSize;
		if ((b.x == 0f && b.y == 0f && b.z == 0f && b.w == 0f))
		{
			SimpleFill(verts, uvs, cols);
			return;
		}

		Color c = drawingColor;
		Vector4 v = drawingDimensions;
		
 		// Figure out where the vertices should be at
 		mTempPos2[0].x = v.x; 
		mTempPos2[0].y = v.y;

		mTempPos2[1].x = -centerSize.x / 2.0f;
		mTempPos2[1].y = -centerSize.y / 2.0f;

		// Example: centerSize 100 by 100 with 10-pixel borders gives x boundaries edge, -50, -40,
		// 40, 50, edge; the undrawn cell spans -40 to 40.
		mTempPos2[2].x = -centerSize.x / 2.0f + mSprite.borderLeft;
		mTempPos2[2].y = -centerSize.y / 2.0f + mSprite.borderBottom;
		mTempPos2[3].x = centerSize.x / 2.0f - mSprite.borderRight;
		mTempPos2[3].y = centerSize.y / 2.0f - mSprite.borderTop;

		mTempPos2[4].x = +centerSize.x / 2.0f;
		mTempPos2[4].y = +centerSize.y / 2.0f;

		mTempPos2[5].x = v.z; 
		mTempPos2[5].y = v.w;

 		mTempUVs2[0].x = mOuterUV.xMin;
		mTempUVs2[0].y = mOuterUV.yMin;

 		mTempUVs2[1].x = mMiddleUV.xMin;
		mTempUVs2[1].y = mMiddleUV.yMin;

		mTempUVs2[2].x = mInnerUV.xMin;
		mTempUVs2[2].y = mInnerUV.yMin;

		mTempUVs2[3].x = mInnerUV.xMax;
		mTempUVs2[3].y = mInnerUV.yMax;

		mTempUVs2[4].x = mMiddleUV.xMax;
		mTempUVs2[4].y = mMiddleUV.yMax;

 		mTempUVs2[5].x = mOuterUV.xMax;
		mTempUVs2[5].y = mOuterUV.yMax;
		
		// Emit the vertices
		for (int x = 0; x < 5; ++x)
		{
			int x2 = x + 1;

			for (int y = 0; y < 5; ++y)
			{
				// Skipping cell (2,2) leaves 24 quads (96 vertices), each adding four positions
				// and four UVs in the same corner order.
				if (x == 2 && y == 2) continue;
				
				int y2 = y + 1;
				
				verts.Add(new Vector3(mTempPos2[x].x, mTempPos2[y].y));
				verts.Add(new Vector3(mTempPos2[x].x, mTempPos2[y2].y));
				verts.Add(new Vector3(mTempPos2[x2].x, mTempPos2[y2].y));
				verts.Add(new Vector3(mTempPos2[x2].x, mTempPos2[y].y));

				uvs.Add(new Vector2(mTempUVs2[x].x, mTempUVs2[y].y));
				uvs.Add(new Vector2(mTempUVs2[x].x, mTempUVs2[y2].y));
				uvs.Add(new Vector2(mTempUVs2[x2].x, mTempUVs2[y2].y));
				uvs.Add(new Vector2(mTempUVs2[x2].x, mTempUVs2[y].y));
				
				if (!mApplyGradient)
				{
					cols.Add(c);
					cols.Add(c);
					cols.Add(c);
					cols.Add(c);
				}
				else
				{
					AddVertexColours(cols, ref c, x, y);
					AddVertexColours(cols, ref c, x, y + 1);
					AddVertexColours(cols, ref c, x + 1, y + 1);
					AddVertexColours(cols, ref c, x + 1, y);
				}
			}
		}
	}
	
	private void AddVertexColours (List<Color> cols, ref Color color, int x, int y)
	{
	}
}
