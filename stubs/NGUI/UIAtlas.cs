// Stand-in for NGUI (not available here): a sprite atlas. The art is missing, so every sprite name
// resolves to a blank placeholder rectangle on a blank texture; a sprite's entry can be replaced with
// SetSprite (stand-in extra) to describe real dimensions.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : Object
{
	public const int BlankSpriteSize = 64;
	public const int BlankTextureSize = 512;

	public float pixelSize = 1f;

	Texture mTexture;
	readonly Dictionary<string, UISpriteData> mSprites = new Dictionary<string, UISpriteData>();

	public UIAtlas() { }

	/// <summary>The atlas texture (a blank 512x512 texture unless one is assigned).</summary>
	public Texture texture
	{
		get { if (mTexture == null) mTexture = new Texture2D(BlankTextureSize, BlankTextureSize); return mTexture; }
		set { mTexture = value; }
	}

	/// <summary>The named sprite; a name not seen before gets a blank 64x64 sprite at the atlas origin.</summary>
	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		UISpriteData sd;
		if (!mSprites.TryGetValue(name, out sd))
		{
			sd = new UISpriteData { name = name, width = BlankSpriteSize, height = BlankSpriteSize };
			mSprites[name] = sd;
		}
		return sd;
	}

	/// <summary>Stand-in extra: describe a sprite of this atlas.</summary>
	public void SetSprite(UISpriteData sprite) { mSprites[sprite.name] = sprite; }
}
