/*
 * A board tile: setting Num updates the label and picks a background sprite and text color by
 * value. While enabled it follows game-state changes. Outside the BlockMoving, Input and
 * MissileFire states it shows an animated noise background with a dimmed white label; inside them
 * it restores the normal sprite and the color Num last chose. Enabling plays a pop-in tween and
 * clears the swamp mark. Disabling announces Block_Disable with this block under "block" and hides
 * the swamp and guided-missile effects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Block : MonoBehaviour
{
	public UILabel label;
	// Num에 따라 타일 굴곡 스프라이트를 붙여준다.
	[SerializeField]
	private UISprite bgSprite;
	[SerializeField]
	private UISprite noiseBG;

	public GameObject warning;
	public SwampSkillEffect swamp;
	public UISprite guidedMissileEffect;

	[SerializeField]
	private Color color2n4 = Color.white;

	// 타일 합병
	[Space(10.0f)]
	private bool combine;

	private int num;
	private Vector2 location;

	public bool moving;
	private Vector2 curTarget;
	private GameObject combineTarget;

	private Coroutine noiseCoroutine;

	/// <summary>
	/// Color picked by the Num setter, restored when noise turns off so the dimmed white does not
	/// stick.
	/// </summary>
	private Color orgLabelColor;
	
	private int combo;

	// 타일 합병
	public bool Combine
	{
		get { return combine; }
		set { combine = value; }
	}

	public int Num
	{
		get { return num; }
		set
		{
			num = value;
			label.text = num.ToString();

			// Only the exact values 2 to 256 get their own sprite. Example: Num = 16 gives
			// "tail_4_4" and white text, while 512, 3 or 0 all fall through to "tail_9_9".
			if (num == 2)
			{
				bgSprite.spriteName = "tail_1_1";
				// 숫자 2와 4의 경우 글자색상이 바뀐다.
				label.color = color2n4;
			}
			else if (num == 4)
			{
				bgSprite.spriteName = "tail_2_2";
				// 숫자 2와 4의 경우 글자색상이 바뀐다.
				label.color = color2n4;
			}
			else if (num == 8)
			{
				bgSprite.spriteName = "tail_3_3";
				label.color = Color.white;
			}
			else if (num == 16)
			{
				bgSprite.spriteName = "tail_4_4";
				label.color = Color.white;
			}
			else if (num == 32)
			{
				bgSprite.spriteName = "tail_5_5";
				label.color = Color.white;
			}
			else if (num == 64)
			{
				bgSprite.spriteName = "tail_6_6";
				label.color = Color.white;
			}
			else if (num == 128)
			{
				bgSprite.spriteName = "tail_7_7";
				label.color = Color.white;
			}
			else if (num == 256)
			{
				bgSprite.spriteName = "tail_8_8";
				label.color = Color.white;
			}
			else
			{
				bgSprite.spriteName = "tail_9_9";
				label.color = Color.white;
			}

			// Recorded after every branch so Noise(false) can bring back the per-value color.
			orgLabelColor = label.color;
		}
	}

	public Vector2 Location
	{
		get {
			return location;
		}
	}

	public bool IsSwampInfection
	{
		get
		{
			// Infected only while a swamp object exists and is active; OnEnable and OnDisable
			// deactivate it, so each enable starts uninfected.
			if(swamp != null && swamp.gameObject.activeSelf)
				return true;
			return false;
		}
	}

	public bool IsCanFireMissile
	{
		get
		{
			// Either swamp infection or an inactive object makes this false.
			if (IsSwampInfection)
				return false;
			else if (!gameObject.activeSelf)
				return false;
			return true;
		}
	}

	public int Combo
	{
		get { return combo; }
		set { combo = value; }
	}
	
	void OnEnable()
	{
		combineTarget = null;

		// Pop-in: starts at a tenth of full size and bounces up to 1 over 0.2 seconds.
		transform.localScale = Vector3.one * 0.1f;
		TweenScale tweenScale = TweenScale.Begin(gameObject, 0.2f, Vector3.one);
		tweenScale.steeperCurves = true;
		tweenScale.method = UITweener.Method.BounceIn;

		// 디버프 아이콘은 당연히 초기화해준다.
		if (swamp != null)
		{
			swamp.gameObject.SetActive(false);
		}

		// 상태
		NotificationCenter center = NotificationCenter.Instance;
		if (center != null)
		{
			// Subscribed per enable and removed in OnDisable, so only active blocks react to state
			// changes.
			center.AddObserver(On_GameManager_ChangeState, Message.GameManager_ChangeState);
		}

		// Checked at once so a block enabled mid-state shows the right look without waiting for
		// the next change.
		CheckNoise();
	}

	void OnDisable()
	{
		NotificationCenter center = NotificationCenter.Instance;
		if (center != null)
		{
			Dictionary<string, object> userInfo = new Dictionary<string, object>();
			userInfo.Add("block", this);
			center.SendNotification(Message.Block_Disable, userInfo);

			center.RemoveObserver(On_GameManager_ChangeState);
		}

		// 디버프 아이콘은 당연히 하지만 재확인한다.
		if (swamp != null)
		{
			swamp.gameObject.SetActive(false);
		}

		// 가이디드 미사일 이펙트 초기화
		if (guidedMissileEffect != null)
		{
			guidedMissileEffect.alpha = 0.0f;
			guidedMissileEffect.gameObject.SetActive(false);
		}
	}

	public void SetLocation(Vector2 location)
	{
		this.location = location;
	}

	private void CheckNoise()
	{
		eGameState gameState = GameManager.Instance.CurrentState;
		if ( gameState != eGameState.BlockMoving &&
			gameState != eGameState.Input &&
			gameState != eGameState.MissileFire)
		{
			Noise(true);
		}
		else
		{
			Noise(false);
		}
	}

	private void Noise(bool on)
	{
		// Noise hides the normal sprite, shows noiseBG and sets the label to 40% white; turning it
		// off stops the frame loop and undoes each change.
		if (on)
		{
			bgSprite.gameObject.SetActive(false);
			noiseBG.gameObject.SetActive(true);
			label.color = Color.white;
			label.alpha = 0.4f;

			noiseCoroutine = StartCoroutine(NoiseCoroutine());
		}
		else if (!on)
		{
			if (noiseCoroutine != null)
			{
				StopCoroutine(noiseCoroutine);
				noiseCoroutine = null;
			}

			bgSprite.gameObject.SetActive(true);
			noiseBG.gameObject.SetActive(false);
			label.color = orgLabelColor;
			label.alpha = 1.0f;
		}
	}

	private IEnumerator NoiseCoroutine()
	{
		// Cycles nine frames forever, each held a random 0.07–0.25 s, so one pass takes between
		// 0.63 and 2.25 s. It ends through StopCoroutine in Noise(false), or when Unity stops
		// coroutines as the object is disabled.
		while (true)
		{
			noiseBG.spriteName = "tile noize_1";
			float rand1 = UnityEngine.Random.Range(0.07f, 0.25f);
			yield return new WaitForSeconds(rand1);

			noiseBG.spriteName = "tile noize_2";
			float rand2 = UnityEngine.Random.Range(0.07f, 0.25f);
			yield return new WaitForSeconds(rand2);

			noiseBG.spriteName = "tile noize_3";
			float rand3 = UnityEngine.Random.Range(0.07f, 0.25f);
			yield return new WaitForSeconds(rand3);

			noiseBG.spriteName = "tile noize_4";
			float rand4 = UnityEngine.Random.Range(0.07f, 0.25f);
			yield return new WaitForSeconds(rand4);

			noiseBG.spriteName = "tile noize_5";
 			float rand5 = UnityEngine.Random.Range(0.07f, 0.25f);
			yield return new WaitForSeconds(rand5);

			noiseBG.spriteName = "tile noize_6";
			float rand6 = UnityEngine.Random.Range(0.07f, 0.25f);
			yield return new WaitForSeconds(rand6);

			noiseBG.spriteName = "tile noize_7";
			float rand7 = UnityEngine.Random.Range(0.07f, 0.25f);
			yield return new WaitForSeconds(rand7);

			noiseBG.spriteName = "tile noize_8";
			float rand8 = UnityEngine.Random.Range(0.07f, 0.25f);
			yield return new WaitForSeconds(rand8);

			noiseBG.spriteName = "tile noize_9";
			float rand9 = UnityEngine.Random.Range(0.07f, 0.25f);
			yield return new WaitForSeconds(rand9);
		}
	}

	// ------------------------------------------------------------------------------------------
	// Notification
	// ------------------------------------------------------------------------------------------

	private void On_GameManager_ChangeState(Notification notification)
	{
		CheckNoise();
	}
}
