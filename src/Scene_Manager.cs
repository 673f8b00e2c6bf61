using UnityEngine;
using DG.Tweening;
/// <summary>
/// 씬 매니저
/// </summary>
public class Scene_Manager : Singleton<Scene_Manager> 
{
    private eSceneType CurrentState = eSceneType.Main;

    private AsyncOperation Operation = null;

    private eSceneType NextState = eSceneType.None;

    private eSceneType LoadingState = eSceneType.None;

    private float StackTime = 0f;

    private bool IsAsyc = true;


    public eSceneType CURRENT_SCENE
    {
        get { return this.CurrentState; }
    }

   /// <summary>
   /// 씬 이동
   /// </summary>
   /// <param name="_type"></param>
    public void LoadScene(eSceneType _type, bool _async = true)
    {
        //DOTween을 모두 Clear 해준다.!
        DOTween.Clear(false);


        this.NextState = _type;
        this.IsAsyc = _async;
    }

    /// <summary>
    /// Drives scene changes one frame after LoadScene, so a request made mid-frame is applied on
    /// the next Update.
    /// </summary>
    void Update()
    {
        // While an async load is running, every other request waits in NextState and is loaded
        // after it; a request for the scene being loaded is served by that load.
        if (Operation != null)
        {
            StackTime += Time.deltaTime;
            if (Operation.isDone == true)
            {
                CurrentState = LoadingState;
                ComplateLoad(CurrentState);
                Operation = null;
                if (NextState == CurrentState)
                {
                    NextState = eSceneType.None;
                }
            }
            else
            {
                return;
            }
        }

        // With CurrentState None the manager never starts another load.
        if (CurrentState == eSceneType.None)
        { return; }

        if (NextState != eSceneType.None)
        {
            // The old scene's observers are torn down before loading so stats are not counted
            // twice.
            DisableScene(CurrentState);
            if (IsAsyc == true)
            {
                // The enum name is used as the scene name, so each eSceneType value must match a
                // scene in the build.
                Operation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(NextState.ToString("F"));
                LoadingState = NextState;
                StackTime = 0f;
            }
            else
            {
                // The synchronous load takes effect the next frame, yet completion handlers run
                // right away.
                UnityEngine.SceneManagement.SceneManager.LoadScene(NextState.ToString("F"));
                this.CurrentState = NextState;
                this.NextState = eSceneType.None;
                ComplateLoad(CurrentState);
            }
        }
    }

    /// <summary>
    /// State에 따른 씬 로드 완료 시 처리
    /// </summary>
    /// <param name="_type"></param>
    void ComplateLoad(eSceneType _type)
    {
        switch (_type)
        {
            case eSceneType.None:
                break;
            case eSceneType.Main:
                // Main adds RecordManager observers, and leaving Main clears them again, so they
                // are live only while a scene is active.
                Singleton<RecordManager>.Instance.AddObserver();
                Singleton<FlowManager>.Instance.isInfinity = false;
                break;
            case eSceneType.Game:
                Singleton<RecordManager>.Instance.AddObserver();
                Singleton<FlowManager>.Instance.AddObserver();

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// State에 따른 씬 Disable 시 처리
    /// </summary>
    /// <param name="_type"></param>
    void DisableScene(eSceneType _type)
    {
        switch (_type)
        {
            case eSceneType.None:
                break;
            case eSceneType.Main:
                Singleton<RecordManager>.Instance.Clear();
                break;
            case eSceneType.Game:
                Singleton<RecordManager>.Instance.Clear();
                Singleton<FlowManager>.Instance.RemoveObserver();
                break;
            default:
                break;
        }
    }
}
