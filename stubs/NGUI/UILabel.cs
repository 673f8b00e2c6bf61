// Stand-in for NGUI (not available here): a text widget keeping its text and effect colour.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] Color mEffectColor = Color.black;

	public string text
	{
		get { return mText; }
		set
		{
			if (value == null) value = "";
			if (mText == value) return;
			mText = value;
			MarkAsChanged();
		}
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { if (mEffectColor != value) { mEffectColor = value; MarkAsChanged(); } }
	}

	/// <summary>Shows the selection of the popup list that is raising its change event.</summary>
	public void SetCurrentSelection()
	{
		UIPopupList p = UIPopupList.current;
		if (p == null) return;
		text = p.isLocalized ? Localization.Get(p.value) : p.value;
	}
}
