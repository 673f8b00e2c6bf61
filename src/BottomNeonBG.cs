/*
 * Tints the attached sprite with DOTween in response to notifications. A press fades to
 * longTouchColor over 0.4 s and fever-on fades to feverColor over 0.3 s. Release, the attack
 * button and fever-off fade back to orgColor over 0.3 s. colorTween holds the one current fade,
 * and each handler replaces it.
 */
using UnityEngine;
using DG.Tweening;

public class BottomNeonBG : MonoBehaviour
{

	private UISprite sprite;
	/// <summary>
	/// Last started fade; kept so the next handler can kill it before starting another.
	/// </summary>
	private Tween colorTween;

	[SerializeField]
	private Color orgColor = Color.white;
	[SerializeField]
	private Color feverColor = Color.white;
	[SerializeField]
	private Color longTouchColor = Color.white;

	public UISprite SelfSprite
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

	void Awake()
	{
		NotificationCenter center = NotificationCenter.Instance;
		if ( center != null )
		{
			center.AddObserver( On_Input_PressStart, Message.Input_PressStart );
			center.AddObserver( On_Input_PressEnd, Message.Input_PressEnd );
			center.AddObserver(On_AttackButton_OnClick, Message.AttackButton_OnClick);

			center.AddObserver(On_FeverTime_On, Message.FeverTime_On);
			center.AddObserver( On_FeverTime_Off, Message.FeverTime_Off );
		}
	}

	private void OnDestroy()
	{
		NotificationCenter center = NotificationCenter.Instance;
		if (center != null)
		{
			center.RemoveObserver(On_Input_PressStart);
			center.RemoveObserver(On_Input_PressEnd);
			center.RemoveObserver(On_AttackButton_OnClick);

			center.RemoveObserver(On_FeverTime_On);
			center.RemoveObserver(On_FeverTime_Off);
		}
	}

	/// <summary>
	/// Kills the current fade and snaps straight to orgColor, so a press or fever fade starts from
	/// the base color rather than mid-fade; before any tween exists it does nothing.
	/// </summary>
	private void Reset()
	{
		if (colorTween != null)
		{
			colorTween.Kill();
			SelfSprite.color = orgColor;
		}
	}

	private void On_Input_PressStart(Notification notification)
	{
		Reset();
		// The getter and setter lambdas read and write SelfSprite.color on each tween step.
		colorTween = DOTween.To(() => SelfSprite.color, (color) =>SelfSprite.color = color, longTouchColor, 0.4f);
	}

	private void On_Input_PressEnd(Notification notification)
	{
		// Release, attack and fever-off fade back from the current colour without calling Reset;
		// the running fade is killed first, so a longer one cannot outlive the fade back.
		colorTween.Kill();
		colorTween = DOTween.To(() => SelfSprite.color, (color) => SelfSprite.color = color, orgColor, 0.3f);
	}

	private void On_AttackButton_OnClick( Notification notification )
	{
		colorTween.Kill();
		colorTween = DOTween.To(() => SelfSprite.color, (color) => SelfSprite.color = color, orgColor, 0.3f);
	}

	private void On_FeverTime_On( Notification notification )
	{
		Reset();
		colorTween = DOTween.To(() => SelfSprite.color, (color) => SelfSprite.color = color, feverColor, 0.3f);
	}
	private void On_FeverTime_Off(Notification notification)
	{
		colorTween.Kill();
		colorTween = DOTween.To(() => SelfSprite.color, (color) => SelfSprite.color = color, orgColor, 0.3f);
	}
}
