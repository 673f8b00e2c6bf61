/*
 * Animates two pulsing background shadows behind the practice mode button; a click plays the start
 * sound, starts practice mode and hides the button.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class UI_PracticeModeButton : MonoBehaviour
{
    [SerializeField] private UISprite bgShadow;
    [SerializeField] private UISprite bgShadow2;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(BGShadowAnimation());
    }

    /// <summary>
    /// Each sequence scales its shadow toward (1.5, 2) over 0.8 s while alpha drops from 0.8 to 0
    /// between 0.25 s and 0.5 s. It then snaps back, waits 0.5 s and repeats forever, a 1.3 s
    /// cycle, with the ease applied across the whole sequence.
    /// </summary>
    private IEnumerator BGShadowAnimation()
    {
        Sequence shadow1 = DOTween.Sequence();

        bgShadow.alpha = 0.8f;
        bgShadow2.alpha = 0.8f;

        shadow1.Append(bgShadow.transform.DOScale(new Vector3(1.5f, 2.0f), 0.8f))
        .Insert(0.25f, DOTween.To(() => bgShadow.alpha, (float a) => { bgShadow.alpha = a; }, 0, 0.25f)).AppendCallback(delegate ()
        {
            bgShadow.transform.localScale = Vector3.one;
            bgShadow.alpha = 0.8f;
        })
        .AppendInterval(0.5f)
        .SetEase(Ease.OutSine)
        .SetLoops(-1, LoopType.Restart);

        // The second shadow starts 0.025 s later, offsetting its pulse from the first.
        yield return new WaitForSeconds(0.025f);

        Sequence shadow2 = DOTween.Sequence();
        shadow2.Append(bgShadow2.transform.DOScale(new Vector3(1.5f, 2.0f), 0.8f))
        .Insert(0.25f, DOTween.To(() => bgShadow2.alpha, (float a) => { bgShadow2.alpha = a; }, 0, 0.25f)).AppendCallback(delegate ()
        {
            bgShadow2.transform.localScale = Vector3.one;
            bgShadow2.alpha = 0.8f;
        })
        .AppendInterval(0.5f)
        .SetEase(Ease.OutSine)
        .SetLoops(-1, LoopType.Restart);
    }

    private void OnClick_PracticeModeButton()
    {
        GameSceneSound.Instance.playSound(EGameSceneSound.PressToStart_Start);
        SceneSingleton<GameManager>.Instance.PracticeModeStart();
        gameObject.SetActive(false);
    }

}
