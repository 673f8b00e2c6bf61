/*
 * Each time the click handler runs, it adds one instance of the serialized tutorial prefab as a
 * child of the serialized parent.
 */
using UnityEngine;

public class TutorialSelectButton : MonoBehaviour {
    [SerializeField]
    private GameObject tutorialParent;

    [SerializeField]
    private GameObject tutorialPrefab;

    public TutorialSelectButton() {
    }

    private void OnClick_TutorialButton() {
        GameObject tempObj = NGUITools.AddChild(tutorialParent, tutorialPrefab);
	}
}
