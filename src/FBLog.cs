/*
 * Reports game events to Facebook App Events as named counters, each logged with a value of 1.
 * Every method has the Conditional USE_FBLOG attribute, so calls to it are compiled away unless
 * that symbol is defined for the calling code. The stage events attach the stage number under a
 * "stage" parameter; the others send no parameters.
 */
using UnityEngine;
using System.Diagnostics;
using System.Collections.Generic;

using Facebook.Unity;

public class FBLog
{
	//게임에 처음 접속했을 떄
	[System.Diagnostics.Conditional("USE_FBLOG")]
	public static void GameStart(int stage)
	{
		// A new dictionary is built on each call and passed to FB.LogAppEvent as the event's
		// parameters.
		Dictionary<string, object> Param = new Dictionary<string, object>();
		Param.Add ("stage", stage);
		FB.LogAppEvent("game_start", 1, Param);
	}


	//광고버튼 눌렀을 때
	[System.Diagnostics.Conditional("USE_FBLOG")]
	public static void OnClickAdsButton ()
	{
		FB.LogAppEvent("onclick_ads", 1, null);
	}

	//광고가 없을 때
	[System.Diagnostics.Conditional("USE_FBLOG")]
	public static void DoNotHaveAds ()
	{
		FB.LogAppEvent("ads_no_fill", 1, null);
	}

	//스테이지 클리어
	[System.Diagnostics.Conditional("USE_FBLOG")]
	public static void StageSuccess (int stage)
	{
		Dictionary<string, object> Param = new Dictionary<string, object>();
		Param.Add("stage", stage);
		FB.LogAppEvent("stage_success", 1, Param);
	}

	//스테이지 실패
	[System.Diagnostics.Conditional("USE_FBLOG")]
	public static void StageFail (int stage)
	{
		Dictionary<string, object> Param = new Dictionary<string, object>();
		Param.Add("stage", stage);
		FB.LogAppEvent("stage_fail", 1, Param);
	}

	//옵션버튼 눌렀을 때
	[System.Diagnostics.Conditional("USE_FBLOG")]
	public static void OnClickOption()
	{
		FB.LogAppEvent("onclick_option", 1, null);
	}

	//배경음악 On상태
	[System.Diagnostics.Conditional("USE_FBLOG")]
	public static void BGM_On()
	{
		FB.LogAppEvent("bgm_on", 1, null);
	}
	//배경음악 Off상태
	[System.Diagnostics.Conditional("USE_FBLOG")]
	public static void BGM_Off()
	{
		FB.LogAppEvent("bgm_off", 1, null);
	}
}
