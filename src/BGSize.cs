/*
 * Stretches the attached UISprite to the window size once on Awake, truncating both dimensions to
 * whole pixels.
 */
using UnityEngine;

public class BGSize : MonoBehaviour
{

	private UISprite sprite;

	private UISprite SelfSprite
	{
		get
		{
			if (sprite == null)
			{
				sprite = GetComponent<UISprite>();
			}

			return sprite;
		}
	}

	private void Awake()
	{
		Vector2 windowSize = Utility.WindowSize;

		SelfSprite.width = ( int )windowSize.x;
		SelfSprite.height = ( int )windowSize.y;
	}

}
