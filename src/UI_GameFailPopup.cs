/*
 * Runs the game-over popup. Set stores the fail type and fills the kill, accuracy and damage
 * labels from RecordManager. It then picks either the line-over visuals with bobbing, shaking and
 * a blinking cursor, or the empty-rocket visuals with a blinking cursor and X. It also parks the
 * score board 1500 units up. When the appearance ends, AppearEnd plays the fail sound and drops
 * the board into place with shrinking bounces. Two button shadows pulse on an offset loop, and OK
 * hides the banner and reloads the active scene.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class UI_GameFailPopup : AlphaPopupBase {
    [SerializeField]
    private UISprite gameOver;

    [SerializeField]
    private GameObject moveObject;

    [SerializeField]
    private GameObject lineOver;

    [SerializeField]
    private GameObject rocketEmpty;

    [SerializeField]
    private UISprite bgSprite;

    [SerializeField]
    private UISprite enemySprite;

    [SerializeField]
    private UISprite cursor;

    [SerializeField]
    private UISprite xSprite;

    [Header("- Record Label")]
    [SerializeField]
    private UILabel killLabel;
    
    [SerializeField]
    private UILabel accuracyLabel;
    
    [SerializeField]
    private UILabel damageLabel;

    [Header("- Button Shadow")]
    [SerializeField]
    private UISprite buttonShadow1;

    [SerializeField]
    private UISprite buttonShadow2;

    private WaitForSeconds waitShakeAnim;

    private WaitForSeconds waitCursorAnim;

    private WaitForSeconds waitXAnim;

    private FailType failType;

    /// <summary>
    /// Creates the blink waits used by CursorAnimation and XAnimation, and loads the banner ad that
    /// OnClick_OK later hides.
    /// </summary>
    void Start() {
        waitCursorAnim = new WaitForSeconds(0.5f);
        waitXAnim = new WaitForSeconds(0.35f);
        SceneSingleton<AdsBannerManager>.Instance.Load();
    }

    /// <summary>
    /// Besides choosing visuals, this moves the score board to y 1500, off screen, so
    /// FailPopupProduction can drop it down.
    /// </summary>
    public void Set(FailType _failType) {
        failType = _failType;
        SetLabels();

        if (failType == FailType.Kill) {
            lineOver.SetActive(true);
            rocketEmpty.SetActive(false);
            // Only the Kill case creates waitShakeAnim, and only this case starts ShakeAnimation,
            // which shakes the enemy for 0.35 s every 3 s.
            waitShakeAnim = new WaitForSeconds(3f);
            YoYoAnimation();
            StartCoroutine(ShakeAnimation());
            StartCoroutine(CursorAnimation());
        } else {
            rocketEmpty.SetActive(true);
            lineOver.SetActive(false);
            StartCoroutine(CursorAnimation());
            StartCoroutine(XAnimation());
        }

        //점수판으로 이동
        moveObject.transform.localPosition = new Vector3(0, 1500f);
        StartCoroutine(BGShadowAnimation());
    }

    /// <summary>
    /// The base AppearEnd runs first, then the sound and board drop start once the popup has
    /// finished appearing.
    /// </summary>
    protected override void AppearEnd() {
        base.AppearEnd();
        
        GameSceneSound.Instance.playSound(EGameSceneSound.GameFail);
        StartCoroutine(FailPopupProduction());
    }

    private void SetLabels() {
        killLabel.text = Singleton<RecordManager>.Instance.kill.ToString();
        // Formats accuracy with two decimals and a percent sign, for example 87.5 becomes
        // "87.50%". GetString reads it back.
        StringEditorGH.AppendFormat("{0:F2}%", new object[] { Singleton<RecordManager>.Instance.GetMissileAccuracy() });
        accuracyLabel.text = StringEditorGH.GetString();
        damageLabel.text = Singleton<RecordManager>.Instance.totalDamage.ToString();
    }

    private void YoYoAnimation() {
        // The background bobs 15 units over 2 s each way, the enemy 30 units over 3.5 s. The
        // different periods keep them out of step.
        bgSprite.transform.DOLocalMoveY(bgSprite.transform.localPosition.y + 15f, 2f).SetEase(Ease.InOutCubic).SetLoops(-1, LoopType.Yoyo);
        enemySprite.transform.DOLocalMoveY(enemySprite.transform.localPosition.y + 30f, 3.5f).SetEase(Ease.InOutCubic).SetLoops(-1, LoopType.Yoyo);
    }

    public void OnClick_OK() {
        SceneSingleton<AdsBannerManager>.Instance.Hide();
        // Reloads the current scene by build index, restarting the game.
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }

    private IEnumerator ShakeAnimation() {
        while(true) {
            yield return waitShakeAnim;
            enemySprite.transform.DOShakeScale(0.35f, 2f, 50);
        }
    }

    /// <summary>
    /// The cursor blinks 0.5 s on and 0.5 s off, forever.
    /// </summary>
    private IEnumerator CursorAnimation() {
        while(true) {
            cursor.gameObject.SetActive(true);
            yield return waitCursorAnim;
            cursor.gameObject.SetActive(false);
            yield return waitCursorAnim;
        }
    }

    /// <summary>
    /// Same blink as the cursor, with a faster 0.35 s on and 0.35 s off.
    /// </summary>
    private IEnumerator XAnimation() {
        while(true) {
            xSprite.gameObject.SetActive(true);
            yield return waitXAnim;
            xSprite.gameObject.SetActive(false);
            yield return waitXAnim;
        }
    }

    private IEnumerator FailPopupProduction() {
        // Each yield waits for its tween to finish. The board falls from 1500 to 0 in 1 s. It then
        // jumps in place three times, 80, 30 and 10 units high, over 0.33, 0.2 and 0.1 s, to
        // settle.
        yield return moveObject.transform.DOLocalMoveY(0, 1f).SetEase(Ease.InSine).WaitForCompletion();
        yield return moveObject.transform.DOLocalJump(moveObject.transform.localPosition, 80f, 1, 0.33f).WaitForCompletion();
        yield return moveObject.transform.DOLocalJump(moveObject.transform.localPosition, 30f, 1, 0.2f).WaitForCompletion();
        yield return moveObject.transform.DOLocalJump(moveObject.transform.localPosition, 10f, 1, 0.1f).WaitForCompletion();
    }

    //버튼 뒤에 반짝거림 연출
    private IEnumerator BGShadowAnimation() {
        Sequence shadow1 = DOTween.Sequence();
        buttonShadow1.alpha = 0.8f;
        buttonShadow2.alpha = 0.8f;
        shadow1.Append(buttonShadow1.transform.DOScale(new Vector3(1.5f, 2f), 0.8f))
               .Insert(0.25f, DOTween.To(() => { return buttonShadow1.alpha; },
                                    (float a) => { buttonShadow1.alpha = a; }, 0, 0.25f))
               .AppendCallback(
		            () => {
                        buttonShadow1.transform.localScale = Vector3.one;
                        buttonShadow1.alpha = 0.8f;
                    }
               )
               .AppendInterval(0.5f)
               .SetEase(Ease.OutSine)
               .SetLoops(-1);

        yield return new WaitForSeconds(0.025f);

        Sequence shadow2 = DOTween.Sequence();
        shadow2.Append(buttonShadow2.transform.DOScale(new Vector3(1.5f, 2f), 0.8f))
               .Insert(0.25f, DOTween.To(() => { return buttonShadow2.alpha; },
                                    (float a) => { buttonShadow2.alpha = a; }, 0, 0.25f))
               .AppendCallback(
		            () => {
                        buttonShadow2.transform.localScale = Vector3.one;
                        buttonShadow2.alpha = 0.8f;
                    }
               )
               .AppendInterval(0.5f)
               .SetEase(Ease.OutSine)
               .SetLoops(-1);
    }
}
