/*
 * Shows the turns left with a punch animation on each turn, raising color and scale as the count
 * runs low; in practice mode it counts turns up instead. GameManager notifications drive it. Game
 * start shows the object and draws the first display. Each next turn and each enemy sent to the
 * tomb redraws it through Set, which starts the Punch coroutine, and the game-over warning tints
 * all parts. Display state lives in the sprite, label and down widgets plus the dontSet and
 * forPracticeTurn fields.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class UI_Turn : MonoBehaviour
{
    [SerializeField]
    private UISprite sprite;
    [SerializeField]
    private UILabel label;
    [SerializeField]
    private UILabel down;

    [SerializeField]
    private Color warningColor = Color.white;
    [SerializeField]
    private Color warningColor2 = Color.white;
    [SerializeField]
    private Color warningColor3 = Color.white;
    /// <summary>
    /// Label color captured in Awake; it is restored on game start and when the game-over tint is
    /// cleared.
    /// </summary>
    private Color orgColor;

    private bool changedColor;
    private bool finalTurn;
    /// <summary>
    /// Set once the last turn is shown while the next turn is game over. It is only ever set to
    /// true, so later Normal-mode punches on this instance stop at the check.
    /// </summary>
    private bool dontSet;

    private void Awake()
    {
        NotificationCenter nc = SceneSingleton<NotificationCenter>.Instance;
        if (nc != null)
        {
            nc.AddObserver(On_GameManager_GameStart, Message.GameManager_GameStart);
            nc.AddObserver(On_GameManager_NextTurn, Message.GameManager_NextTurn);
            nc.AddObserver(On_GameManager_NextMoveIsGameOver, Message.GameManager_NextMoveIsGameOver);
            nc.AddObserver(On_EnemyManager_Enemy_GoToTomb, Message.EnemyManager_Enemy_GoToTomb);
        }

        // The widget starts hidden and is shown by On_GameManager_GameStart.
        gameObject.SetActive(false);
        orgColor = label.color;
    }

    private void OnDestroy()
    {
        NotificationCenter nc = SceneSingleton<NotificationCenter>.Instance;
        if (nc != null)
        {
            nc.RemoveObserver(On_GameManager_GameStart);
            nc.RemoveObserver(On_GameManager_NextTurn);
            nc.RemoveObserver(On_GameManager_NextMoveIsGameOver);
            nc.RemoveObserver(On_EnemyManager_Enemy_GoToTomb);
        }
    }

    private void Set()
    {
        StartCoroutine(Punch());
    }

    /// <summary>
    /// Practice-mode turn count, raised on every Set and reset to 0 when an enemy goes to the tomb.
    /// </summary>
    private int forPracticeTurn = 0;

    /// <summary>
    /// Normal mode reads GameManager.Turn and picks a look. Above 3 it is white, or warningColor
    /// when the next turn is game over, at scale 1. At 3 it is warningColor at 1.5x, and at 2 it is
    /// warningColor2 at 2x. At 1 or less the number is hidden and down is shown in warningColor3 at
    /// 2.5x.
    /// </summary>
    private IEnumerator Punch()
    {
        if (SceneSingleton<GameManager>.Instance.CurrentGameMode == eGameMode.Normal)
        {
            if (dontSet) yield break;

            // Killing the shared UITrun id stops any running punch so punches do not stack. Scales
            // are reset below because DOPunchScale shakes around the current scale and returns to
            // it.
            DOTween.Kill("UITrun");

            // Waiting one frame lets callers such as On_GameManager_GameStart apply their colors
            // first; the colors set below then override them.
            yield return null;

            int turn = SceneSingleton<GameManager>.Instance.Turn;
            if (turn > 3)
            {
                label.gameObject.SetActive(true);
                down.gameObject.SetActive(false);
                sprite.gameObject.SetActive(true);
                label.text = turn.ToString();
                if (SceneSingleton<GameManager>.Instance.NextTurnIsGameOver)
                {
                    sprite.color = warningColor;
                    label.color = warningColor;
                }
                else
                {
                    sprite.color = Color.white;
                    label.color = Color.white;
                }

                sprite.transform.localScale = Vector3.one;
                label.transform.localScale = Vector3.one;
                sprite.transform.DOPunchScale(Vector3.one * 0.5f, 0.2f).SetId<Tween>("UITrun");
                label.transform.DOPunchScale(Vector3.one * 0.5f, 0.2f).SetId<Tween>("UITrun");
            }
            else if (turn == 3)
            {
                label.gameObject.SetActive(true);
                down.gameObject.SetActive(false);
                sprite.gameObject.SetActive(true);
                label.text = turn.ToString();

                sprite.color = warningColor;
                label.color = warningColor;

                sprite.transform.localScale = Vector3.one * 1.5f;
                label.transform.localScale = Vector3.one * 1.5f;
                sprite.transform.DOPunchScale(Vector3.one * 1.2f, 0.2f).SetId<Tween>("UITrun");
                label.transform.DOPunchScale(Vector3.one * 1.2f, 0.2f).SetId<Tween>("UITrun");
            }
            else if (turn == 2)
            {
                label.gameObject.SetActive(true);
                down.gameObject.SetActive(false);
                sprite.gameObject.SetActive(true);
                label.text = turn.ToString();

                sprite.color = warningColor2;
                label.color = warningColor2;

                sprite.transform.localScale = Vector3.one * 2f;
                label.transform.localScale = Vector3.one * 2f;
                sprite.transform.DOPunchScale(Vector3.one * 1.2f, 0.2f).SetId<Tween>("UITrun");
                label.transform.DOPunchScale(Vector3.one * 1.2f, 0.2f).SetId<Tween>("UITrun");
            }
            else
            {
                down.gameObject.SetActive(true);
                label.gameObject.SetActive(false);
                sprite.gameObject.SetActive(false);

                down.color = warningColor3;
                down.transform.localScale = Vector3.one * 2.5f;
                down.transform.DOPunchScale(Vector3.one * 1.2f, 0.2f).SetId<Tween>("UITrun");

                if (SceneSingleton<GameManager>.Instance.NextTurnIsGameOver)
                {
                    dontSet = true;
                }
            }
        }
        else if (SceneSingleton<GameManager>.Instance.CurrentGameMode == eGameMode.PracticeMode)
        {
            // Practice mode hides down, advances the counter and punches label and sprite, leaving
            // colors unchanged.
            down.gameObject.SetActive(false);
            forPracticeTurn++;
            label.text = forPracticeTurn.ToString();
            
            label.transform.localScale = Vector3.one;
            label.transform.DOPunchScale(Vector3.one * 0.5f, 0.2f).SetId<Tween>("UITrun");

            sprite.transform.localScale = Vector3.one;
            sprite.transform.DOPunchScale(Vector3.one * 0.5f, 0.2f).SetId<Tween>("UITrun");
        }
    }

    #region Message

    private void On_GameManager_NextTurn(Notification notification)
    {
        Set();
    }

    private void On_GameManager_GameStart(Notification notification)
    {
        // The object must be active before Set, because Set starts a coroutine on it.
        gameObject.SetActive(true);
        Set();
        sprite.color = orgColor;
        label.color = orgColor;
    }

    /// <summary>
    /// When the next move ends the game, tints sprite, label and down a fixed red at about
    /// two-thirds alpha. It restores orgColor only if this handler applied the tint before.
    /// </summary>
    private void On_GameManager_NextMoveIsGameOver(Notification notification)
    {
        if (SceneSingleton<GameManager>.Instance.NextTurnIsGameOver)
        {
            sprite.color = new Color(1, 0.192156866f, 0.192156866f, 0.6666667f);
            label.color = new Color(1, 0.192156866f, 0.192156866f, 0.6666667f);
            down.color = new Color(1, 0.192156866f, 0.192156866f, 0.6666667f);
            changedColor = true;
            finalTurn = true;
        }
        else if (changedColor)
        {
            sprite.color = orgColor;
            label.color = orgColor;
            down.color = orgColor;
            changedColor = false;
            finalTurn = false;
        }
    }

    private void On_EnemyManager_Enemy_GoToTomb(Notification notification)
    {
        // Resetting before Set makes the practice counter show 1 after an enemy reaches the tomb;
        // in Normal mode the call only replays the turn display.
        forPracticeTurn = 0;
        Set();
    }
    #endregion
}
