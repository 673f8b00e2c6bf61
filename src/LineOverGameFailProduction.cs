/*
 * Plays the line-over defeat. On Start, every enemy in every EnemyManager core sinks to y = -1
 * over 2.5 s while the camera zooms to orthographic size 0.5 over 2 s. When the zoom completes it
 * sends GameOver with failType LineOver, half a second before the enemies finish sinking. All
 * these tweens share one id so they can be killed together.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class LineOverGameFailProduction : MonoBehaviour {
	void Start () {
		GameSceneSound.Instance.playSound(EGameSceneSound.GameFail_EnemyBoice);

		var aryEnemyManagerCore = SceneSingleton<EnemyManager>.Instance.coreList;
		for (int i = 0; i < aryEnemyManagerCore.Count; i += 1) {
			var enemyManagerCore = aryEnemyManagerCore[i];

			for (int j = 0; j < enemyManagerCore.enemyList.Count; j += 1) {
				var enemy = enemyManagerCore.enemyList[j];
				enemy.transform.DOMoveY(-1F, 2.5F).SetEase(Ease.InSine).SetId("LineOverGameFailProduction");
			}
		}

		Camera mainCamera = Utility.MainCamera;
		mainCamera.DOOrthoSize(0.5F, 2F).SetId("LineOverGameFailProduction").OnComplete(() => {
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict.Add("failType", FailType.LineOver);
			SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.GameManager_GameOver, dict);
		});
	}
}
