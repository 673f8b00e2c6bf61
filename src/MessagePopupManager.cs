/*
 * Shows a Popup_Message under popupParent and hands it a text key, such as "message_coming_soon"
 * from GameSceneFlowManager.
 */
using UnityEngine;

public class MessagePopupManager : SceneSingleton<MessagePopupManager>
{
    [SerializeField]
    Popup_Message messagePopupPrefab;

    [SerializeField]
    GameObject popupParent;

    public void OnClick_OK( string key )
    {

    }

    public void OnClick_NO( string key )
    {

    }


    /// <summary>
    /// Each call adds a new popup copy, and Set receives the key unchanged.
    /// </summary>
    public void MessagePopup( string key )
    {

        GameObject messagePopupGo = NGUITools.AddChild( popupParent , messagePopupPrefab.gameObject );

        if( messagePopupGo != null )
        {
            Popup_Message messagePopup = messagePopupGo.GetComponent<Popup_Message>();
            if( messagePopup != null )
            {
                messagePopup.Set( key );
            }
        }
    }
}
