using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's saved progress: stage counters, last chosen stage, tutorial progress, how each
/// stage was cleared, stages unlocked by ad or link, and the subscription flags. Read from the
/// store on first use and written back on every change (Utility, file USER_DATA_FILE_NAME).
/// </summary>
public class UserDataManager : Singleton<UserDataManager>
{
	public static string USER_DATA_FILE_NAME = "invaders2048_user_data";

	/// <summary>
	/// What is stored; the initializers are a new player's values.
	/// </summary>
	[Serializable]
	public class SavedData
	{
		public int curStageIndex = 1;
		public int currentStage = 1;
		public int lastClearStage = 0;
		public int lastSelectStageIndex = 0;
		public eTutorialType curTutorial = eTutorialType.Step1_2048;
		public bool tutorialFinished = false;
		public bool isSubscriptionUser = false;
		public bool isShowSubscriptionPopup = false;
		public List<int> unlockStageIndexList = new List<int>();
		public Dictionary<int, eStageSuccessType> successTypeByStageIndex = new Dictionary<int, eStageSuccessType>();
	}

	private SavedData data;

	private SavedData Data
	{
		get
		{
			if (data == null)
			{
				data = Utility.LoadValue<SavedData>(USER_DATA_FILE_NAME);
				if (data == null)
				{
					data = new SavedData();
				}
			}
			return data;
		}
	}

	private void Save()
	{
		Utility.SaveValue(USER_DATA_FILE_NAME, Data);
	}

	public int CurStageIndex
	{
		get { return Data.curStageIndex; }
		set { Data.curStageIndex = value; Save(); }
	}

	public int CurrentStage
	{
		get { return Data.currentStage; }
		set { Data.currentStage = value; Save(); }
	}

	public int LastClearStage
	{
		get { return Data.lastClearStage; }
		set { Data.lastClearStage = value; Save(); }
	}

	/// <summary>
	/// Index of the stage last chosen; tutorial stages are 10000 and above.
	/// </summary>
	public int LAST_SELECT_STAGE_INDEX
	{
		get { return Data.lastSelectStageIndex; }
		set { Data.lastSelectStageIndex = value; Save(); }
	}

	/// <summary>
	/// The tutorial to play next: Step1_2048 for a new player, Finished after the fifth.
	/// </summary>
	public eTutorialType CurTutorial
	{
		get { return Data.curTutorial; }
		set { Data.curTutorial = value; Save(); }
	}

	public bool TutorialFinished
	{
		get { return Data.tutorialFinished; }
		set { Data.tutorialFinished = value; Save(); }
	}

	public bool IsSubscriptionUser
	{
		get { return Data.isSubscriptionUser; }
		set { Data.isSubscriptionUser = value; Save(); }
	}

	/// <summary>
	/// Whether the full subscription popup has been shown (once per install).
	/// </summary>
	public bool IsShowSubscriptionPopup
	{
		get { return Data.isShowSubscriptionPopup; }
		set { Data.isShowSubscriptionPopup = value; Save(); }
	}

	/// <summary>
	/// Stage indices unlocked by an ad or a link.
	/// </summary>
	public List<int> UnlockStageIndexList
	{
		get { return Data.unlockStageIndexList; }
	}

	public void AddUnlockStageIndex(int stageIndex)
	{
		if (!Data.unlockStageIndexList.Contains(stageIndex))
		{
			Data.unlockStageIndexList.Add(stageIndex);
			Save();
		}
	}

	/// <summary>
	/// Records how the stage was cleared, replacing what was recorded before.
	/// </summary>
	public void AddSuccessStageIndex(int stageIndex, eStageSuccessType type)
	{
		Data.successTypeByStageIndex[stageIndex] = type;
		Save();
	}

	/// <summary>
	/// None for a stage never cleared.
	/// </summary>
	public eStageSuccessType GetSuccessType(int stageIndex)
	{
		eStageSuccessType type;
		if (Data.successTypeByStageIndex.TryGetValue(stageIndex, out type))
		{
			return type;
		}
		return eStageSuccessType.None;
	}
}
