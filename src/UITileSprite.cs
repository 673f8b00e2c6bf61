/*
 * Draws a grid of atlas tiles, plus an optional frame of the widget's own sprite around them. Each
 * tile is an entry in tileSpriteDataList holding coords, read as integers, and a sprite name. Add,
 * Remove, Clear and SetTileCount edit the list or count, then SetRect recomputes the coordinate
 * bounds, the tile count and tileRect, a block of tile-sized cells centred on the origin. When the
 * widget is active, MarkAsChanged repeats that recompute before flagging a redraw. OnFill draws up
 * to eight frame quads between tileRect and outerRect, then one quad per tile whose sprite the
 * atlas still has.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class UITileSprite : UISprite
{
    [SerializeField]
    public List<UITileSpriteData> tileSpriteDataList;
    [SerializeField]
    public Vector2 tileCount = new Vector2(1, 1);

	/// <summary>
	/// Bounds of the tiles' coords, written by SetRect; FillEmpty reads them, and each tile's Apply
	/// receives coordsMin.
	/// </summary>
	public Vector2 coordsMin = new Vector2(0, 0);
	public Vector2 coordsMax = new Vector2(0, 0);
	
	[SerializeField]
	public Rect tileRect = new Rect(-5.0f, -5.0f, 10.0f, 10.0f);
	[SerializeField]
	public Rect outerRect = new Rect(-10.0f, 10.0f, 40.0f, 40.0f);
	
	void SetRect()
	{
		// With an empty list these sentinels remain, giving coordsMin 100000 and coordsMax
		// -100000; tileCount then keeps its value (SetTileCount's, or Clear's zero).
		int min_x = 100000;
		int max_x = -100000;
		
		int min_y = 100000;
		int max_y = -100000;
		
		for(int i = 0; i < tileSpriteDataList.Count; ++i)
		{
			UITileSpriteData data = tileSpriteDataList[i];
			
			int x = (int)data.coords.x;
			int y = (int)data.coords.y;
		
			min_x = Mathf.Min(x, min_x);
			max_x = Mathf.Max(x, max_x);
			min_y = Mathf.Min(y, min_y);
			max_y = Mathf.Max(y, max_y);
		}
		
		coordsMax.x = max_x;
		coordsMax.y = max_y;
		coordsMin.x = min_x;
		coordsMin.y = min_y;
		
		// Only a non-empty list overwrites tileCount, so the sentinel bounds never reach it.
		if (tileSpriteDataList.Count > 0)
		{
			tileCount.x = (max_x - min_x) + 1;
			tileCount.y = (max_y - min_y) + 1;
		}
		
		tileRect.width = width * tileCount.x;
		tileRect.height = height * tileCount.y;
		
		// Centres the block on whole numbers: 3 by 2 tiles of 20 by 15 give a 60 by 30 rect at x
		// RoundToInt(-29.5) = -30 and y RoundToInt(-14.5) = -14, since Mathf.RoundToInt sends
		// halves to the even integer.
		tileRect.x = Mathf.RoundToInt(-tileRect.width * 0.5f + 0.5f);
		tileRect.y = Mathf.RoundToInt(-tileRect.height * 0.5f + 0.5f);
	}
	
	/// <summary>
	/// SetRect keeps this count only while the list is empty; otherwise the tiles' bounds replace
	/// it.
	/// </summary>
	public void SetTileCount(int x, int y)
	{
		tileCount.x = x;
		tileCount.y = y;
		SetRect();
		
		MarkAsChanged();
	}
	
	public void ResetData()
	{
		SetRect();
	}
	
	public void Add(Vector2 coords, string spriteName)
	{
		Texture tex = mainTexture;
		
		if (tex == null) return;
		
		UISpriteData sd = atlas.GetSprite(spriteName);
		
		if (sd == null) return;
		
		UITileSpriteData targetData = null;
		
		// Scans the whole list, so if several entries share coords, the last one is the one
		// updated.
		for(int i = 0; i < tileSpriteDataList.Count; ++i)
		{
			if (tileSpriteDataList[i].coords == coords)
			{
				targetData = tileSpriteDataList[i];
			}
		}
		
		if (targetData == null)
		{
			targetData = new UITileSpriteData();
			tileSpriteDataList.Add(targetData);
		}
		
		targetData.Set(coords, sd);
		
		// SetRect runs here and again inside MarkAsChanged when active, with the same result.
		ResetData();

		MarkAsChanged();
	}
	
	public void Remove(Vector2 coords)
	{
		// Removes only the first entry at these coords; bounds are recomputed even when nothing
		// matched.
		for(int i = 0; i < tileSpriteDataList.Count; ++i)
		{
			if (tileSpriteDataList[i].coords == coords)
			{
				tileSpriteDataList.RemoveAt(i);
				break;
			}
		}
		
		ResetData();

		MarkAsChanged();
	}
	
	public void Clear()
	{
		tileSpriteDataList.Clear();
		// Zeroing first matters because SetRect leaves tileCount alone for an empty list, so
		// tileRect collapses to zero size.
		tileCount = Vector2.zero;
		ResetData();
		MarkAsChanged();
	}
	
	/// <summary>
	/// Adds an entry with the widget's own spriteName at each coordinate between coordsMin and
	/// coordsMax that no entry uses, matching exact Vector2 values. It uses bounds from the last
	/// SetRect and calls neither SetRect nor MarkAsChanged. After an empty-list SetRect, min
	/// exceeds max and nothing is added.
	/// </summary>
	public void FillEmpty()
	{
		HashSet<Vector2> coordsSet = new HashSet<Vector2>();
		for(int i = 0; i < tileSpriteDataList.Count; ++i)
		{
			UITileSpriteData data = tileSpriteDataList[i];
			coordsSet.Add(data.coords);
		}
		
		UISpriteData sd = atlas.GetSprite(spriteName);
		for(float x = coordsMin.x; x < coordsMax.x + 1; ++x)
		for(float y = coordsMin.y; y < coordsMax.y + 1; ++y)
		{
			Vector2 coords = new Vector2(x, y);
			if (!coordsSet.Contains(coords) && sd != null)
			{
				UITileSpriteData targetData = new UITileSpriteData();
				targetData.Set(coords, sd);
				tileSpriteDataList.Add(targetData);
			}
		}
	}

	public override void OnFill (List<Vector3> verts, List<Vector2> uvs, List<Color> cols)
	{
		Texture tex = mainTexture;
		
		if (tex == null) return;
		
		Color c = drawingColor;
		
		// Every frame quad takes the left margin (tileRect.x - outerRect.x) as its width and the
		// lower margin (tileRect.y - outerRect.y) as its height. The frame is therefore symmetric
		// around tileRect whatever outerRect's right and top edges are. Corners come first, then
		// side columns, then lower and upper strips.
		if (outerRect.width > tileRect.width && outerRect.height > tileRect.height)
		{
			OuterFill(verts, uvs, cols, spriteName, new Rect(outerRect.x, outerRect.y, tileRect.x - outerRect.x, tileRect.y - outerRect.y));
			OuterFill(verts, uvs, cols, spriteName, new Rect(tileRect.xMax, outerRect.y, tileRect.x - outerRect.x, tileRect.y - outerRect.y));
			OuterFill(verts, uvs, cols, spriteName, new Rect(outerRect.x, tileRect.yMax, tileRect.x - outerRect.x, tileRect.y - outerRect.y));
			OuterFill(verts, uvs, cols, spriteName, new Rect(tileRect.xMax, tileRect.yMax, tileRect.x - outerRect.x, tileRect.y - outerRect.y));

			OuterFill(verts, uvs, cols, spriteName, new Rect(outerRect.x, tileRect.y, tileRect.x - outerRect.x, tileRect.height));
			OuterFill(verts, uvs, cols, spriteName, new Rect(tileRect.xMax, tileRect.y, tileRect.x - outerRect.x, tileRect.height));

			OuterFill(verts, uvs, cols, spriteName, new Rect(tileRect.x, outerRect.y, tileRect.width, tileRect.y - outerRect.y));
			OuterFill(verts, uvs, cols, spriteName, new Rect(tileRect.x, tileRect.yMax, tileRect.width, tileRect.y - outerRect.y));
		}
		
		for(int i = 0; i < tileSpriteDataList.Count; ++i)
		{
			UITileSpriteData data = tileSpriteDataList[i];
			UISpriteData sprite = atlas.GetSprite(data.spriteName);
			
			// A tile whose sprite name is missing from the atlas is skipped but stays in the list.
			if (sprite == null)
			{
				continue;
			}
			data.Apply(coordsMin, tileRect, width, height, tex, sprite);
			
			verts.Add(data.Vertex0);
			verts.Add(data.Vertex1);
			verts.Add(data.Vertex2);
			verts.Add(data.Vertex3);
			
			// Each entry's UVs are cast to Vector2, and one colour is used for all four corners.
			uvs.Add((Vector2)data.UV0);
			uvs.Add((Vector2)data.UV1);
			uvs.Add((Vector2)data.UV2);
			uvs.Add((Vector2)data.UV3);

			cols.Add(c);
			cols.Add(c);
			cols.Add(c);
			cols.Add(c);
		}
	}
	
	/// <summary>
	/// Draws one quad over rect with UVs from GetUVS for the named sprite, in the same corner order
	/// as the vertices. It also assigns mSprite to this lookup.
	/// </summary>
	public void OuterFill (List<Vector3> verts, List<Vector2> uvs, List<Color> cols, string spriteName, Rect rect)
	{
		Texture tex = mainTexture;
		
		if (tex == null) return;
		
		mSprite = atlas.GetSprite(spriteName);
		if (mSprite == null)
		{
			return;
		}
		
		Color c = drawingColor;

		Vector3 t0 = Vector3.zero;
		Vector3 t1 = Vector3.zero;
		Vector3 t2 = Vector3.zero;
		Vector3 t3 = Vector3.zero;
		GetUVS(spriteName, ref t0, ref t1, ref t2, ref t3);
		
		// Vector2 positions convert to Vector3 with z zero.
		verts.Add(new Vector2(rect.x, rect.y));
		verts.Add(new Vector2(rect.x, rect.yMax));
		verts.Add(new Vector2(rect.xMax, rect.yMax));
		verts.Add(new Vector2(rect.xMax, rect.y));
		
		uvs.Add(t0);
		uvs.Add(t1);
		uvs.Add(t2);
		uvs.Add(t3);		
		
		cols.Add(c);
		cols.Add(c);
		cols.Add(c);
		cols.Add(c);		
	}
	
	public override void MarkAsChanged ()
	{
		// Inactive widgets skip both the rect recompute and the change flag.
		if (NGUITools.GetActive(this))
		{
			ResetData();

			mChanged = true;
			// Dirty-marking and the layer check need a panel, an enabled and active widget, and
			// mPlayMode false.
			if (panel != null && enabled && NGUITools.GetActive(gameObject) && !mPlayMode)
			{
				SetDirty();
				CheckLayer();
			}
		}
	}
}
