/*
 * Displays one stage entry. Set stores the stage data and state, writes the number, clears the
 * visuals through Reset and then applies the look for that state. A click passes this button to
 * onClickDelegate. STAGE_DATA and STAGE_STATE expose what Set stored.
 */
using UnityEngine;
using DG.Tweening;

public class StageButton : BaseObject
{
	public delegate void OnClickDelegate(StageButton button);

	public OnClickDelegate onClickDelegate;
	
	public RawStageData STAGE_DATA
	{
		get
		{
			return stageData;
		}
	}
	
	public eStageButtonState STAGE_STATE
	{
		get
		{
			return state;
		}
	}

	[SerializeField] private UISprite	bg;
	[SerializeField] private UISprite	check;
	[SerializeField] private UISprite	star;
	[SerializeField] private UILabel	number;
	[SerializeField] private GameObject stageState;
	[SerializeField] private UISprite	stageStateIcon;

	/// <summary>
	/// Serialized so the state given to Set is visible in the inspector.
	/// </summary>
	[Header("- Debuging")]
	[SerializeField] private eStageButtonState	state;

	[Header("- for Editing")]
	[SerializeField] private Color starColor = Color.white;

	private RawStageData	stageData;

	/// <summary>
	/// Hides check and star, enables the collider and sets both widgets to white, alpha included.
	/// Set relies on this, so nothing from an earlier state, such as the Lock dimming, carries
	/// over.
	/// </summary>
	private void Reset()
	{
		check.gameObject.SetActive(false);
		star.gameObject.SetActive(false);
		this.SelfComponent<BoxCollider2D>().enabled = true;

		bg.color = Color.white;
		number.color = Color.white;
	}
	
	/// <summary>
	/// Set the specified data and clear.
	/// </summary>
	/// <param name="data">Raw stage data</param>
	/// <param name="_state">State of Stage Button</param>
	public void Set(RawStageData data, eStageButtonState _state)
	{
		state = _state;
		stageData = data;

		// infinity는 9999 이상이기때문에 뺀다.
		if(stageData.index >= 10000)
		{
			// Indexes from 10000 show the index minus 9999, so 10000 shows 1 and 10005 shows 6;
			// lower indexes show the stage field instead.
			number.text = (data.index - 9999).ToString();
		}
		else
		{
			number.text = data.stage.ToString();
		}

		// Runs after the number is set, so every state case starts from the same defaults.
		Reset();

		switch (state)
		{
			case eStageButtonState.Normal:
				stageState.gameObject.SetActive(false);
				break;

			case eStageButtonState.Check:
				stageState.gameObject.SetActive(false);
				check.gameObject.SetActive(true);
				break;

			case eStageButtonState.Star:
				stageState.gameObject.SetActive(false);
				star.gameObject.SetActive(true);
				bg.color = starColor;
				number.color = starColor;
				break;

			case eStageButtonState.CheckAnimation:
				// After a 0.5s delay, the check appears at 3× scale and shrinks to 1× over 1s;
				// stageState is left as it was, as it also is in the star animation case.
				check.transform.DOScale (Vector3.one, 1f)
				.SetEase(Ease.InSine)
				.OnStart(()=> {
					check.gameObject.SetActive(true);
					check.transform.localScale = Vector3.one * 3f;
				})
				.SetDelay(0.5f);
				break;

			case eStageButtonState.StarAnimation:
				star.transform.DOScale (Vector3.one, 1f)
				.SetEase(Ease.InSine)
				.OnStart(()=> {
					star.gameObject.SetActive(true);
					star.transform.localScale = Vector3.one * 3f;
				})
				.SetDelay(0.5f);
				break;

			case eStageButtonState.Lock:
				stageState.gameObject.SetActive(false);
				// Disabling the collider stops clicks; the background and number are dimmed to 60%
				// alpha.
				this.SelfComponent<BoxCollider2D>().enabled = false;
				bg.alpha = 0.6f;
				number.alpha = 0.6f;
				break;
			
			case eStageButtonState.Subscription:
				stageState.gameObject.SetActive(true);
				stageStateIcon.spriteName = "icon_membership";
				break;
			
			case eStageButtonState.Free:
				stageState.gameObject.SetActive(true);
				stageStateIcon.spriteName = "icon_facebook";
				break;
			
			case eStageButtonState.Ads:
				stageState.gameObject.SetActive(true);
				stageStateIcon.spriteName = "icon_ads";
				break;
		}
	}

	private void OnClick_Button()
	{
		// onClickDelegate must be assigned before any click, or invoking it throws
		// NullReferenceException.
		onClickDelegate(this);
	}
}
