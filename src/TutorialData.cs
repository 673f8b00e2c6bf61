/*
 * Serializable pair of a tutorial index and a mode string.
 */
using UnityEngine;

[System.Serializable]
public class TutorialData {

    public int index;
    public string mode;

}
