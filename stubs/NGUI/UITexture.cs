// Stand-in for NGUI (not available here): a widget drawing one whole texture.
public class UITexture : UIBasicSprite
{
}
