using UnityEngine;

/// <summary>
/// Receives a texture from WebTextureCacheManager, or null when it could not be had.
/// </summary>
public delegate void WebTextureCacheCallback(Texture2D texture);
