// Stand-in for NGUI (not available here): a widget drawing a named sprite of an atlas. Without the
// art, the default atlas is blank (every name is a 64x64 sprite on a 512x512 texture).
using UnityEngine;

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	/// <summary>The atlas entry of spriteName, looked up when first needed.</summary>
	[System.NonSerialized] protected UISpriteData mSprite;

	public UIAtlas atlas
	{
		get { if (mAtlas == null) mAtlas = new UIAtlas(); return mAtlas; }
		set { if (mAtlas != value) { mAtlas = value; mSprite = null; MarkAsChanged(); } }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			if (mSpriteName == value) return;
			mSpriteName = value;
			mSprite = null;
			MarkAsChanged();
		}
	}

	/// <summary>The atlas entry of the current sprite name (null if none).</summary>
	public UISpriteData GetAtlasSprite()
	{
		if (mSprite == null) mSprite = atlas.GetSprite(mSpriteName);
		return mSprite;
	}

	public override Texture mainTexture { get { return atlas.texture; } }

	public override float pixelSize { get { return atlas.pixelSize; } }

	/// <summary>Sprite borders in pixels: (left, bottom, right, top).</summary>
	public override Vector4 border
	{
		get
		{
			UISpriteData sp = GetAtlasSprite();
			if (sp == null) return Vector4.zero;
			return new Vector4(sp.borderLeft, sp.borderBottom, sp.borderRight, sp.borderTop);
		}
	}

	/// <summary>Simple and filled sprites take their sprite's pixel size (rounded up to even).</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mType == Type.Sliced || mType == Type.Tiled) return;
		UISpriteData sp = GetAtlasSprite();
		if (sp == null) return;
		int x = Mathf.RoundToInt(pixelSize * sp.width);
		int y = Mathf.RoundToInt(pixelSize * sp.height);
		if ((x & 1) == 1) ++x;
		if ((y & 1) == 1) ++y;
		width = x;
		height = y;
	}
}
