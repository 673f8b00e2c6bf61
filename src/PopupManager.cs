/*
 * Tracks which popups are open by listening for Popup_Open and Popup_Close notifications, which
 * carry the PopupBase under "popup". The GameObjects of open popups are kept in activePopupList.
 * Callers can ask whether a popup type is open, close every open popup of a type, or read the
 * count. ClosePopup only asks popups to MoveOut; a popup leaves the list when its Popup_Close
 * arrives.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupManager : SceneSingleton<PopupManager>
{
    [SerializeField]
    List<GameObject> activePopupList = new List<GameObject>();

    // ===================================================================== //
    // * Default callbacks * //
    private void Awake()
    {
        NotificationCenter notificationCenter = NotificationCenter.Instance;

        if( notificationCenter != null )
        {
            notificationCenter.AddObserver( On_Popup_Open , Message.Popup_Open );
            notificationCenter.AddObserver( On_Popup_Close , Message.Popup_Close );
        }
    }

    // ------------------------------------------------------------------------- //

    void OnDestroy()
    {
        NotificationCenter notificationCenter = NotificationCenter.Instance;

        if( notificationCenter != null )
        {
            notificationCenter.RemoveObserver( On_Popup_Open );
            notificationCenter.RemoveObserver( On_Popup_Close );
        }
    }

    // ===================================================================== //
    // * Local functions * //

    public bool PopupOpenCheck( System.Type type )
    {
        if( activePopupList.Count <= 0 )
        {
            return false;
        }

        for( int i = 0; i < activePopupList.Count; i++ )
        {
            GameObject popupObject = activePopupList[i];
            // An entry without a PopupBase component is skipped, and the search goes on.
            PopupBase popup = popupObject.GetComponent<PopupBase>();

            if( popup == null )
            {
                continue;
            }

            // Popup 리스트에 찾는 타입이 있으면 true 반환
            if( popup.GetType() == type )
            {
                return true;
            }
        }

        return false;
    }


    public void ClosePopup( System.Type type )
    {
        if(activePopupList.Count <= 0 )
        {
            return;
        }

        for( int i = 0; i < activePopupList.Count; i++ )
        {
            GameObject popupObject = activePopupList[i];
            PopupBase popup = popupObject.GetComponent<PopupBase>();

            if( popup == null )
            {
                continue;
            }

           
            if( popup.GetType() == type )
            {
                // Every open popup of that type gets MoveOut; none are removed from the list here.
                popup.MoveOut();
            }
        } // end of for
    }

    public int GetActivePopupCount()
    {
        return activePopupList.Count;
    }

    // ===================================================================== //
    // * Notification callbacks * //

    void On_Popup_Open(Notification notification)
    {
        PopupBase popup = (PopupBase) notification.userInfo["popup"];

        if(popup == null)
        {
            return;
        }

        // There is no duplicate check: a popup opened twice appears twice, and each Popup_Close
        // removes only one entry, because List.Remove drops the first match.
        activePopupList.Add( popup.gameObject );
    }

    void On_Popup_Close( Notification notification )
    {
        PopupBase popup = (PopupBase) notification.userInfo["popup"];

        if( popup == null )
        {
            return;
        }

        if( activePopupList.Contains( popup.gameObject ) )
        {
            activePopupList.Remove( popup.gameObject );
        }
    }
}
