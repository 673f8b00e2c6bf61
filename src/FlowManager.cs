/*
 * Holds the current game flow state and advances it from notifications: GameInit moves it to
 * PressToStart, and PressToStart moves it to InGame. AddObserver must be called before these
 * messages arrive and RemoveObserver undoes it. Both do nothing when no NotificationCenter
 * instance is found.
 */
using UnityEngine;

public class FlowManager : Singleton<FlowManager>
{
    /// <summary>
    /// SerializeField shows the private state in the Inspector, while code reads and writes it
    /// through Current_Flow.
    /// </summary>
    [SerializeField]
    private eFlow currentFlow;
    public bool isInfinity = false;

    public eFlow Current_Flow
    {
        get
        {
            return currentFlow;
        }
        set
        {
            currentFlow = value;
        }
    }

    #region OBSERVER
    public void AddObserver()
    {
        NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;

        if(center != null)
        {
            center.AddObserver(this.On_GameManager_GameInit, Message.GameManager_GameInit);
            center.AddObserver(this.On_GameManager_PressToStart, Message.GameManager_PressToStart);
        }
    }

    public void RemoveObserver()
    {
        NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;

        if(center != null)
        {
            center.RemoveObserver(this.On_GameManager_GameInit);
            center.RemoveObserver(this.On_GameManager_PressToStart);
        }
    }
    #endregion

    #region HANDLER
    private void On_GameManager_GameInit(Notification notification)
    {
        Current_Flow = eFlow.PressToStart;
    }

    private void On_GameManager_PressToStart(Notification notification)
    {
        Current_Flow = eFlow.InGame;
    }
    #endregion
}
