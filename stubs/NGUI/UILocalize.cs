// Stand-in for NGUI (not available here): shows the localized text of its key on the label (or the
// sprite name on the sprite) of its object, on start, on enable and on every language change.
using UnityEngine;

public class UILocalize : MonoBehaviour
{
	/// <summary>Localization key (a plain field: a new key shows at the next enable or language change).</summary>
	public string key;

	bool mStarted = false;

	public string value
	{
		set
		{
			if (string.IsNullOrEmpty(value)) return;
			UILabel label = GetComponent<UILabel>();
			if (label != null) { label.text = value; return; }
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null) sprite.spriteName = value;
		}
	}

	void OnEnable()
	{
		if (mStarted) OnLocalize();
	}

	void Start()
	{
		mStarted = true;
		OnLocalize();
	}

	void OnLocalize()
	{
		if (string.IsNullOrEmpty(key))
		{
			UILabel label = GetComponent<UILabel>();
			if (label != null) key = label.text;
		}
		if (!string.IsNullOrEmpty(key)) value = Localization.Get(key);
	}
}
