/*
 * Animates the "fever time" label for a given combo. Play first tints the line, the glow, the x
 * mark, the combo outline and the particles with one of four inspector colors, and asks the
 * EffectManager for a matching particle burst. The coroutine then pops the label in, plays the
 * particles at the peak, pulses it three times and shrinks it away. Reset, which Play also calls,
 * stops the coroutine, hides the label at scale zero and stops the particles.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class FeverTimeLabelEffect : MonoBehaviour
{
    [SerializeField] private UISprite feverTime;
    // 선
    [SerializeField] private UISprite feverTimeLine;
    // 글로우
    [SerializeField] private UISprite feverTimeGlow;

    [SerializeField] private ParticleSystem particle;

    [SerializeField] private UISprite xGlow;
    [SerializeField] private UILabel comboLabel;

    [Header("- Color")]
    [SerializeField] private Color oneComboColor = Color.white;
    [SerializeField] private Color twoComboColor = Color.white;
    [SerializeField] private Color threeComboColor = Color.white;
    [SerializeField] private Color fourComboColor = Color.white;

    public void Reset()
    {
        StopAllCoroutines();

        feverTime.transform.localScale = Vector3.zero;
        particle.Stop();
    }

    public void Play(int combo)
    {
        Reset();
        comboLabel.text = combo.ToString();
        // The particle main module is a struct view, but setting startColor on it still writes to
        // the particle system.
        var mainParticle = particle.main;
        
        // Example: a combo of 5 matches no explicit case, so it falls to the else branch and gets
        // fourComboColor. The label text still reads "5".
        if (combo == 1)
        {
            feverTimeLine.color = oneComboColor;
            feverTimeGlow.color = oneComboColor;
            xGlow.color = oneComboColor;
            comboLabel.effectColor = oneComboColor;
            mainParticle.startColor = oneComboColor;
            SceneSingleton<EffectManager>.Instance.PlayFeverTimeParticle(combo, oneComboColor);
        }
        else if (combo == 2)
        {
            feverTimeLine.color = twoComboColor;
            feverTimeGlow.color = twoComboColor;
            xGlow.color = twoComboColor;
            comboLabel.effectColor = twoComboColor;
            mainParticle.startColor = twoComboColor;
            SceneSingleton<EffectManager>.Instance.PlayFeverTimeParticle(combo, twoComboColor);
        }
        else if (combo == 3)
        {
            feverTimeLine.color = threeComboColor;
            feverTimeGlow.color = threeComboColor;
            xGlow.color = threeComboColor;
            comboLabel.effectColor = threeComboColor;
            mainParticle.startColor = threeComboColor;
            SceneSingleton<EffectManager>.Instance.PlayFeverTimeParticle(combo, threeComboColor);
        }
        else
        {
            feverTimeLine.color = fourComboColor;
            feverTimeGlow.color = fourComboColor;
            xGlow.color = fourComboColor;
            comboLabel.effectColor = fourComboColor;
            mainParticle.startColor = fourComboColor;
            SceneSingleton<EffectManager>.Instance.PlayFeverTimeParticle(combo, fourComboColor);
        }

        StartCoroutine(PlayCoroutine());
    }

    private IEnumerator PlayCoroutine()
    {
        Sequence sequence = DOTween.Sequence();

        // The coroutine waits until the pop-in is done: a scale to 2 over 0.45 s, then particles
        // at that peak, then a settle to 1 over 0.2 s.
        yield return sequence.Append(feverTime.transform.DOScale(2.0f, 0.45f).SetEase(Ease.OutSine)).AppendCallback(() =>
        {
            particle.Play();
        })
        .Append(feverTime.transform.DOScale(1.0f, 0.2f).SetEase(Ease.InSine)).SetId("FeverTimeEffect").WaitForCompletion();

        Sequence sequence2 = DOTween.Sequence();
        // Each loop scales to 1.1 and back to 1 over 1.6 s, so three loops take 4.8 s. After that
        // the label shrinks to zero in 0.25 s. The key is set as the target here, and DOTween's
        // kill by key matches targets as well as ids.
        sequence2.Append(feverTime.transform.DOScale(1.1f, 0.8f).SetEase(Ease.OutQuad))
        .Append(feverTime.transform.DOScale(1.0f, 0.8f).SetEase(Ease.OutQuad))
        .SetLoops(3, LoopType.Restart).SetTarget("FeverTimeEffect")
        .OnComplete(() =>
        {
            feverTime.transform.DOScale(0.0f, 0.25f).SetEase(Ease.InSine);
        });
    }
}
