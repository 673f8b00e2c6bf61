using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Language list of the option popup: one LanguageSelectButton per known language, the chosen one
/// highlighted. A click only marks the choice; Popup_Option applies curLanguage when the list is
/// left.
/// </summary>
public class UI_LanguageSelect : MonoBehaviour
{
	[SerializeField] private LanguageSelectButton buttonPrefab;
	[SerializeField] private float buttonSpacing = 90f;
	[SerializeField] private Color selectedColor = Color.white;
	[SerializeField] private Color normalColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	private List<LanguageSelectButton> buttonList = new List<LanguageSelectButton>();
	private LanguageSelectButton selectedButton;

	public LanguageSelectButton curLanguage
	{
		get { return selectedButton; }
	}

	/// <summary>
	/// Builds the list on the first call and marks the language in use (the first entry if it is
	/// not in the list). Later calls only mark again.
	/// </summary>
	public void Set()
	{
		if (buttonList.Count == 0)
		{
			CreateButtons();
		}

		LanguageSelectButton current = null;
		for (int i = 0; i < buttonList.Count; ++i)
		{
			if (buttonList[i].Language == Localization.language)
			{
				current = buttonList[i];
				break;
			}
		}

		if (current == null && buttonList.Count > 0)
		{
			current = buttonList[0];
		}

		Select(current);
	}

	/// <summary>
	/// Skips the same header entries that OptionManager.SetLanguage skips ("*" and "_Key"). The
	/// buttons are stacked downward, centred on this object.
	/// </summary>
	private void CreateButtons()
	{
		string[] languages = Localization.knownLanguages;
		if (languages == null)
			return;

		List<string> languageList = new List<string>();
		for (int i = 0; i < languages.Length; ++i)
		{
			string language = languages[i];
			if (string.IsNullOrEmpty(language) || language.Contains("*") || language.Contains("_Key"))
				continue;

			languageList.Add(language);
		}

		float top = (languageList.Count - 1) * buttonSpacing * 0.5f;

		for (int i = 0; i < languageList.Count; ++i)
		{
			GameObject go = NGUITools.AddChild(gameObject, buttonPrefab.gameObject);
			go.name = languageList[i];
			go.transform.localPosition = new Vector3(0f, top - i * buttonSpacing);

			LanguageSelectButton button = go.GetComponent<LanguageSelectButton>();
			button.Set(languageList[i]);

			ClickReceiver receiver = go.AddComponent<ClickReceiver>();
			receiver.owner = this;
			receiver.button = button;

			buttonList.Add(button);
		}
	}

	private void Select(LanguageSelectButton button)
	{
		selectedButton = button;

		for (int i = 0; i < buttonList.Count; ++i)
		{
			buttonList[i].SetColor(buttonList[i] == button ? selectedColor : normalColor);
		}
	}

	/// <summary>
	/// Sits on each button and takes NGUI's OnClick for it.
	/// </summary>
	private class ClickReceiver : MonoBehaviour
	{
		public UI_LanguageSelect owner;
		public LanguageSelectButton button;

		void OnClick()
		{
			if (owner != null)
			{
				owner.Select(button);
			}
		}
	}
}
