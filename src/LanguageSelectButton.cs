/*
 * A language choice button that uses its language string as the localization key for its label and
 * tints background and label together.
 */
using UnityEngine;

public class LanguageSelectButton : BaseObject
{
	[SerializeField] private UISprite bg;
	[SerializeField] private UILabel label;
	[SerializeField] private UILocalize localize;
	
	private string language;

	public string Language { get { return language; } }

	public void Set(string _language)
	{
		language = _language;
		localize.key = _language;
	}

	public void SetColor(Color color)
	{
		bg.color = color;
		label.color = color;
	}
}
