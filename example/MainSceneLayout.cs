using System.Reflection;
using UnityEngine;

/// <summary>
/// The links that the Main scene file would hold between its objects: the flow manager's mode-select and stage-select
/// panels are the scene's own UI_ModeSelect and UI_StageSelect panels (the stand-in gave it blank ones, put away here).
/// A root listed before GameSceneFlowManager, so the links are in place when it wakes.
/// </summary>
public class MainSceneLayout : MonoBehaviour
{
	void Awake()
	{
		GameSceneFlowManager flow = FindObjectOfType<GameSceneFlowManager>();
		Link(flow, "modeSelect", FindObjectOfType<UI_ModeSelect>());
		Link(flow, "stageSelectPanel", FindObjectOfType<UI_StageSelect>());
	}

	static void Link(GameSceneFlowManager flow, string field, Component panel)
	{
		FieldInfo f = typeof(GameSceneFlowManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance);
		Destroy(((UIPanel)f.GetValue(flow)).gameObject);
		f.SetValue(flow, panel.GetComponent<UIPanel>());
	}
}
