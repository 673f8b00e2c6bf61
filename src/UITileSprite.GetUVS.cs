using UnityEngine;

public partial class UITileSprite
{
	/// <summary>
	/// Corner UVs of the named atlas sprite on this widget's texture; the refs are left as they are
	/// when the texture or sprite is missing.
	/// </summary>
	private void GetUVS(string spriteName, ref Vector3 uv0, ref Vector3 uv1, ref Vector3 uv2, ref Vector3 uv3)
	{
		Texture tex = mainTexture;
		if (tex == null)
			return;

		UISpriteData sprite = atlas.GetSprite(spriteName);
		if (sprite == null)
			return;

		UITileSpriteData.GetUVs(tex, sprite, ref uv0, ref uv1, ref uv2, ref uv3);
	}
}
