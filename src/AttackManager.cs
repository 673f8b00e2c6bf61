/*
 * Turns a press-and-hold input into an attack. A press start begins a timer coroutine and a
 * row-by-row charging effect on the active blocks, and a press end stops both. If the hold lasts
 * past attackChargeDuration, the timer sends AttackButton_OnClick through the shared
 * NotificationCenter. Releasing earlier cancels it and no attack is sent. The two coroutine
 * handles are the only state shared between the press callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AttackManager : MonoBehaviour
{
    /// <summary>
    /// Hold time in seconds needed to fire, also passed as the duration of every block charging
    /// effect.
    /// </summary>
    [SerializeField] float attackChargeDuration = 0.8f;

    Coroutine blockMissileChargingCoroutine;
    /// <summary>
    /// Cached 0.2 second wait between rows of the charging effect, so each yield reuses one
    /// instance instead of allocating a new one.
    /// </summary>
    WaitForSeconds waitBlockMissileCharging;

    Coroutine pressCoroutine;

    void Awake()
    {
        NotificationCenter sharedNotiCenter = SceneSingleton<NotificationCenter>.Instance;

        if (sharedNotiCenter != null)
        {
            sharedNotiCenter.AddObserver(On_Input_PressStart, Message.Input_PressStart);
            sharedNotiCenter.AddObserver(On_Input_PressEnd, Message.Input_PressEnd);
        }

        waitBlockMissileCharging = new WaitForSeconds(0.2f);
    }

    void OnDestroy()
    {
        NotificationCenter sharedNotiCenter = SceneSingleton<NotificationCenter>.Instance;

        if (sharedNotiCenter != null)
        {
            sharedNotiCenter.RemoveObserver(On_Input_PressStart);
            sharedNotiCenter.RemoveObserver(On_Input_PressEnd);
        }
    }

    void On_Input_PressStart(Notification notification)
    {
        pressCoroutine = StartCoroutine(PressCoroutine());
        blockMissileChargingCoroutine = StartCoroutine(PlayBlockMissileChargingEffect());
    }

    void On_Input_PressEnd(Notification notification)
    {
        // Handles are null when no press has started, and they are cleared here so a repeated
        // release does nothing.
        if (pressCoroutine != null)
        {
            StopCoroutine(pressCoroutine);
            pressCoroutine = null;
        }

        if (blockMissileChargingCoroutine != null)
        {
            StopCoroutine(blockMissileChargingCoroutine);
            blockMissileChargingCoroutine = null;
        }
    }

    IEnumerator PressCoroutine()
    {
        float stack = 0;

        // Counts frame time until it passes the duration. With 0.8 and frames of about 16.7 ms,
        // this yields for about 48 frames before the notification goes out.
        while (stack <= attackChargeDuration)
        {
            stack += Time.deltaTime;
            yield return null;
        }

        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.AttackButton_OnClick);
    }

    IEnumerator PlayBlockMissileChargingEffect()
    {
        List<Block> activeBlocks = SceneSingleton<BlockManager>.Instance.activeBlockList;
        List<Block> y3List = new List<Block>();
        List<Block> y2List = new List<Block>();
        List<Block> y1List = new List<Block>();
        List<Block> y0List = new List<Block>();

        bool already = false;

        for (int i = 0; i < activeBlocks.Count; i++)
        {
            Block block = activeBlocks[i];

            // Swamp-infected blocks get no charging effect, and blocks on rows other than 0 to 3
            // fall through the chain below and are skipped as well.
            if (block.IsSwampInfection == true)
                continue;

            if (block.Location.y == 3)
            {
                y3List.Add(block);
            }
            else if (block.Location.y == 2)
            {
                y2List.Add(block);
            }
            else if (block.Location.y == 1)
            {
                y1List.Add(block);
            }
            else if (block.Location.y == 0)
            {
                y0List.Add(block);
            }
        }

        // already marks that an earlier row has played, so the 0.2 second wait goes only between
        // non-empty rows and never before the first one. Example with rows 2 and 0 filled and the
        // others empty: row 2 plays at once, row 1 is skipped without waiting, and row 0 plays 0.2
        // seconds later.
        if (y3List.Count > 0)
        {
            already = true;
        }
        
        for (int i = 0; i < y3List.Count; i++)
        {
            SceneSingleton<EffectManager>.Instance.PlayBlockMissileChargingEffect(y3List[i], attackChargeDuration);
        }


        if (y2List.Count > 0)
        {
            if (already == true)
            {
                yield return waitBlockMissileCharging;
            }
        
            already = true;
        }
        
        for (int i = 0; i < y2List.Count; i++)
        {
            SceneSingleton<EffectManager>.Instance.PlayBlockMissileChargingEffect(y2List[i], attackChargeDuration);
        }


        if (y1List.Count > 0)
        {
            if (already == true)
            {
                yield return waitBlockMissileCharging;
            }
        
            already = true;
        }
        
        for (int i = 0; i < y1List.Count; i++)
        {
            SceneSingleton<EffectManager>.Instance.PlayBlockMissileChargingEffect(y1List[i], attackChargeDuration);
        }


        if (y0List.Count > 0 && already == true)
        {
            yield return waitBlockMissileCharging;
        }
        
        for (int i = 0; i < y0List.Count; i++)
        {
            SceneSingleton<EffectManager>.Instance.PlayBlockMissileChargingEffect(y0List[i], attackChargeDuration);
        }
    }
}
