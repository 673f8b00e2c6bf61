/*
 * Spawns floating UI feedback on the NGUI panel: combo text with a sound chosen by combo size,
 * miss text, damage numbers, a tutorial hint, and a 2048 warning shown one at a time.
 * GetUIPosition maps world points seen by the main camera onto the UI camera through viewport
 * coordinates. Damage numbers are queued per target in forSequenceDamageDict, and a coroutine
 * started on that target's first hit releases them 0.02 seconds apart.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class UIManager : SceneSingleton<UIManager>
{
    [SerializeField]
    private Camera uiCamera;
    [SerializeField]
    private UIPanel uiPanel;
    [SerializeField]
    private UIAnchor bottomAnchor;

    [Header("- UI")]
    [SerializeField]
    private UI_MissileCount missileCount;

    [Header("- Prefabs")]
    [SerializeField]
    private UI_Combo comboPrefab;
    [SerializeField]
    private UI_Miss missPrefab;
    [SerializeField]
    private UI_Damage damagePrefab;
    [SerializeField]
    private UI_Tutorial tutorialPrefab;
    [SerializeField]
    private Warning_In2048Puzzle warningIn2048PuzzlePrefab;

    [Header("- Fonts")]
    public Font notosans_cjkFont;
    public Font notosans_boldFont;

    /// <summary>
    /// Damage popups already shown, in order; the last entry's label depth sets the depth of the
    /// next popup.
    /// </summary>
    public List<UI_Damage> activeDamageList = new List<UI_Damage>();

    public List<UI_Damage> forSequentialDamage = new List<UI_Damage>();
    private WaitForSeconds waitSequenceDamage;
    private Coroutine sequenceDamage;

    /// <summary>
    /// Per-target queue of waiting damage popups. A target has a key only while its coroutine runs,
    /// which is how Damage decides whether to start a new one.
    /// </summary>
    private Dictionary<GameObject, List<UI_Damage>> forSequenceDamageDict = new Dictionary<GameObject, List<UI_Damage>>();

    public List<string> warningList = new List<string>();

    public UI_MissileCount UIMissileCount { get { return missileCount; } }
    private void Awake()
    {
        // One cached wait object is reused by every yield, so the 0.02 second gap allocates
        // nothing per popup.
        waitSequenceDamage = new WaitForSeconds(0.02f);
    }

    public void Combo(int combo, GameObject target)
    {
        var comboUI = GameObjectPool.Instantiate<UI_Combo>(comboPrefab.gameObject);
        var uiPos = GetUIPosition(target.transform.position);

        comboUI.transform.SetParent(uiPanel.transform);
        comboUI.transform.position = uiPos;
        comboUI.transform.localScale = Vector3.one;

        comboUI.Set(combo);

        // Combos 1 and 2 have their own sounds; 3 and above, and also 0 or negatives, all use the
        // third sound.
        if(combo == 1)
        {
            GameSceneSound.Instance.playSound(EGameSceneSound.Combo_01);
        }
        else if(combo == 2)
        {
            GameSceneSound.Instance.playSound(EGameSceneSound.Combo_02);
        }
        else
        {
            GameSceneSound.Instance.playSound(EGameSceneSound.Combo_03);
        }
    }

    public void Miss(Vector3 position)
    {
        var miss = GameObjectPool.Instantiate<UI_Miss>(missPrefab.gameObject);
        var uiPos = GetUIPosition(position);
        // The two-argument Vector3 constructor also sets z to 0.
        uiPos = new Vector3(uiPos.x, uiPos.y - 0.08f); // 미스 글자가 타일 밑으로 스치듯 지나가게
        miss.transform.SetParent(uiPanel.transform);
        miss.transform.position = uiPos;
        miss.transform.localScale = Vector3.zero; // 코루틴에서 스케일 키움.

        miss.Play();
    }

    #region Position
    /// <summary>
    /// Maps a world point to the matching UI point. For example, a point at the centre of the main
    /// camera's view becomes viewport (0.5, 0.5, d) and lands at the centre of the UI camera's
    /// view. The viewport z, the distance d from the main camera, is reused as the distance from
    /// the UI camera.
    /// </summary>
    public Vector3 GetUIPosition(Vector3 worldPosition)
    {
        Vector3 viewportPosition = Utility.MainCamera.WorldToViewportPoint(worldPosition);

        return uiCamera.ViewportToWorldPoint(viewportPosition);
    }
    #endregion

    /// <summary>
    /// Does not position the popup; the per-target coroutine sets its position and depth when its
    /// turn comes. The first hit on a target with no queue creates the list and starts the
    /// coroutine. Later hits that arrive before the queue drains, even during its final wait, only
    /// append, so one target's numbers appear 0.02 seconds apart.
    /// </summary>
    public void Damage(GameObject target, int value) // target enemy
    {
        var damage = GameObjectPool.Instantiate<UI_Damage>(damagePrefab.gameObject);
        damage.gameObject.SetActive(false);     // start에서 active true가 되면서 active false 되는것을 방지
        damage.transform.SetParent(uiPanel.transform);
        damage.transform.localScale = Vector3.zero;
        damage.mValue = value;

        if (forSequenceDamageDict.ContainsKey(target))
        {
            forSequenceDamageDict[target].Add(damage);
        }
        else
        {
            List<UI_Damage> list = new List<UI_Damage>();
            list.Add(damage);
            forSequenceDamageDict.Add(target, list);
            StartCoroutine(SequenceDamage(target));
        }
    }

    public void Tutorial()
    {
        // NGUITools.AddChild makes a fresh copy of the prefab under the bottom anchor on every
        // call.
        GameObject go = NGUITools.AddChild(bottomAnchor.gameObject, tutorialPrefab.gameObject);
        if (go != null)
        {
            var tutorial = go.GetComponent<UI_Tutorial>();
            tutorial.Play();
        }
    }

    public void Warning_In2048Puzzle(string localKey, float duration)
    {
        // 2048 경고가 여러개 나오게 되면 배치가 겹치므로
        // 2048 Puzzle 경고를 동시에 하나만 보여준다.
        if (warningList.Count > 0)
            return;

        // This method only adds to warningList, so another warning can appear only after other
        // code empties the list.
        var uiWarning = GameObjectPool.Instantiate<Warning_In2048Puzzle>(warningIn2048PuzzlePrefab.gameObject);
        var trans = uiWarning.transform;
        trans.SetParent(bottomAnchor.transform);
        trans.localPosition = new Vector3(0, 372);

        warningList.Add(localKey);      // 현재 경고중인 내용을 추가하여 경고 target frame내에 중복 경고 예방.
        uiWarning.Play(localKey, duration);
    }

    private IEnumerator SequenceDamage(List<UI_Damage> damageList, GameObject target)
    {
        while (damageList.Count > 0)
        {
            damageList[0].Play();
            damageList.RemoveAt(0);
            yield return waitSequenceDamage;
        }

        forSequenceDamageDict.Remove(target);
    }

    private IEnumerator SequenceDamage(GameObject target)
    {
        // Re-reads the target's position for each popup, so the numbers follow an enemy that
        // moves; once the target is destroyed the rest show where it was last seen.
        var list = forSequenceDamageDict[target];
        // This first read has no null check, so the target must still exist when the coroutine
        // starts.
        Vector3 targetPosition = target.transform.position;

        while(list.Count > 0)
        {
            UI_Damage damage = list[0];
            if (target != null)
            {
                targetPosition = target.transform.position;
            }
            damage.transform.position = GetUIPosition(targetPosition);

            // Stacks each number above the most recent one. If the last active label has depth
            // 105, this one gets 106; the first popup ever gets 100.
            if(activeDamageList.Count > 0)
            {
                damage.label.depth = activeDamageList[activeDamageList.Count - 1].label.depth + 1;
            }
            else
            {
                damage.label.depth = 100;
            }
            activeDamageList.Add(damage);
            damage.Play();
            list.Remove(damage);
            yield return waitSequenceDamage;
        }

        // Dropping the key lets the next Damage call on this target start a fresh coroutine.
        forSequenceDamageDict.Remove(target);
    }
}
