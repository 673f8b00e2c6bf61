/*
 * Tutorial popup whose OK marks the tutorial finished in user data and closes.
 */
using UnityEngine;

public class Popup_ComboTutorial : ScalingPopupBase 
{
    public void OnClick_OK()
    {
        UserDataManager.Instance.TutorialFinished = true;

        MoveOut();
    }
}
