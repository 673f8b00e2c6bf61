/*
 * End-of-stage result popup. Set shows the panel, button text and sound for the outcome and fills
 * stats from RecordManager. Each button shows an interstitial ad to non-subscribers, then
 * navigates: Back to stage select, Retry reloads the game, and Next-or-Retry advances a win to the
 * next stage when it exists and is available, else falls back to stage select.
 */
using UnityEngine;

public class Popup_GameResult : AlphaPopupBase
{
	[SerializeField] private GameObject perfactWin;
	[SerializeField] private GameObject normalWin;
	[SerializeField] private GameObject lineOverFail;
	[SerializeField] private GameObject missileEmptyFail;
	[SerializeField] private UILabel moveTileLabel;
	[SerializeField] private UILabel rocketLabel;
	[SerializeField] private UILabel killLabel;
	[SerializeField] private UILabel accuracyLabel;
	[SerializeField] private UILocalize nextOrRetryLocalize;

	private eGameResultType currentType;

	public void Set(eGameResultType type)
	{
		currentType = type;
		
		// Each case turns on exactly one of the four panels and off the other three; an unlisted
		// type changes no panel and plays no sound but still sets the labels.
		switch(type)
		{
			case eGameResultType.NormalWin:
				normalWin.SetActive(true);
				perfactWin.SetActive(false);
				lineOverFail.SetActive(false);
				missileEmptyFail.SetActive(false);
				nextOrRetryLocalize.key = "localize_next";
				GameSceneSound.Instance.playSound(EGameSceneSound.GameSuccess);
				break;

			case eGameResultType.PerfactWin:
				perfactWin.SetActive(true);
				normalWin.SetActive(false);
				lineOverFail.SetActive(false);
				missileEmptyFail.SetActive(false);
				nextOrRetryLocalize.key = "localize_next";
				GameSceneSound.Instance.playSound(EGameSceneSound.GameSuccess);
				break;

			case eGameResultType.LineOverFail:
				lineOverFail.SetActive(true);
				normalWin.SetActive(false);
				perfactWin.SetActive(false);
				missileEmptyFail.SetActive(false);
				nextOrRetryLocalize.key = "localize_retry";
				GameSceneSound.Instance.playSound(EGameSceneSound.GameFail);
				break;

			case eGameResultType.MissileEmptyFail:
				missileEmptyFail.SetActive(true);
				lineOverFail.SetActive(false);
				normalWin.SetActive(false);
				perfactWin.SetActive(false);
				nextOrRetryLocalize.key = "localize_retry";
				GameSceneSound.Instance.playSound(EGameSceneSound.GameFail);
				break;
		}

		SetLabels();
	}

	private void SetLabels()
	{
		killLabel.text = Singleton<RecordManager>.Instance.kill.ToString();
		// Two decimals plus a percent sign, e.g. 87.456 becomes 87.46%.
		accuracyLabel.text = string.Format("{0:F2}%", Singleton<RecordManager>.Instance.GetMissileAccuracy());
		moveTileLabel.text = Singleton<RecordManager>.Instance.blockMoveCnt.ToString();
	}

	private void OnClick_BackButton()
	{
		ShowInterstitialAds();
        // Setting the flow before loading Main lets the main scene open on stage select; the logo,
        // for one, starts hidden in that flow.
        Singleton<FlowManager>.Instance.Current_Flow = eFlow.StageSelect;
        Singleton<Scene_Manager>.Instance.LoadScene(eSceneType.Main, true);
	}

	private void OnClick_NextOrRetryButton()
	{
		ShowInterstitialAds();
		// Wins look up the next stage; losses reload Game without touching rawStageData.
		if (currentType == eGameResultType.NormalWin || currentType == eGameResultType.PerfactWin)
		{
			RawStageData currentRawData = SceneSingleton<GameManager>.Instance.rawStageData;
			RawStageData nextRawData = null;

			// 튜토리얼이라면 다음 튜토리얼 데이터를 가져옴.
			if (currentRawData.isTutorial)
			{
				// Tutorial stages advance by global index; past the last one, play returns to
				// stage select.
				nextRawData = Singleton<GameDataManager>.Instance.GetRawStageDataByIndex(currentRawData.index + 1);
				if (nextRawData == null)
				{
					Singleton<FlowManager>.Instance.Current_Flow = eFlow.StageSelect;
        			Singleton<Scene_Manager>.Instance.LoadScene(eSceneType.Main, true);
					return;
				}
			}
			else
			{
				// Regular stages advance within the same TileCoord, e.g. stage 5 to stage 6; no
				// next stage ends at stage select.
				nextRawData = Singleton<GameDataManager>.Instance.GetRawStageData(currentRawData.TileCoord, currentRawData.stage + 1);
				if (nextRawData == null)
				{
					Singleton<FlowManager>.Instance.Current_Flow = eFlow.StageSelect;
        			Singleton<Scene_Manager>.Instance.LoadScene(eSceneType.Main, true);
					return;
				}

				// A subscription stage needs a subscriber, and an ad or free stage must already be
				// in the unlocked index list; otherwise stage select opens instead.
				if (nextRawData.isSubscription && !UserDataManager.Instance.IsSubscriptionUser)
				{
					Singleton<FlowManager>.Instance.Current_Flow = eFlow.StageSelect;
        			Singleton<Scene_Manager>.Instance.LoadScene(eSceneType.Main, true);
					return;
				}

				if (nextRawData.isAds || nextRawData.isFree)
				{
					if (!UserDataManager.Instance.UnlockStageIndexList.Contains(nextRawData.index))
					{
						Singleton<FlowManager>.Instance.Current_Flow = eFlow.StageSelect;
        				Singleton<Scene_Manager>.Instance.LoadScene(eSceneType.Main, true);
						return;
					}
				}
			}
			// Hands the next stage's data to RecordManager before the game scene loads.
			Singleton<RecordManager>.Instance.rawStageData = nextRawData;
			Singleton<Scene_Manager>.Instance.LoadScene(eSceneType.Game, true);
		}
		else
		{
			Singleton<Scene_Manager>.Instance.LoadScene(eSceneType.Game, true);
		}
		
	}

	private void OnClick_RetryButton()
	{
		ShowInterstitialAds();
        Singleton<Scene_Manager>.Instance.LoadScene(eSceneType.Game, true);
	}

	private void ShowInterstitialAds()
	{
		// The ad is not awaited: navigation continues right after, and a not-ready ad is only
		// requested to load for a later attempt.
		if (!UserDataManager.Instance.IsSubscriptionUser)
		{
			if (AdsManager.Instance.IsReady("GameOverVideo"))
			{
				AdsManager.Instance.ShowAds("GameOverVideo");
			}
			else
			{
				AdsManager.Instance.LoadAd("GameOverVideo");
			}
		}
	}
}
