/*
 * Plays looping background music picked from bgmList by EBgm value, fading the volume in and out
 * with DOTween tweens tagged "BGM". Awake keeps only one instance alive across scene loads.
 * storedBGM remembers the default track so that pauseBGM(false) can replay it after a stop.
 */
using UnityEngine;
using DG.Tweening;

public class BgmSoundManager : SceneSingleton<BgmSoundManager>
{
    [SerializeField] float volume = 0.65f;

    /// <summary>
    /// Enum values are used as bgmList indices, so Normal maps to element 0 and Fever to element 1.
    /// </summary>
    public enum EBgm
    {
        Normal,
        Fever
    }

    public AudioClip[] bgmList;
    protected AudioSource currentBGM;
    protected AudioClip storedBGM;


    void Awake()
    {
        BgmSoundManager[] obj = FindObjectsOfType<BgmSoundManager>();

        // A second copy found in a newly loaded scene destroys itself, leaving the first
        // persistent instance in charge.
        if (obj.Length > 1)
        {
            Destroy(gameObject);
            return;
        }

        gameObject.name = this.GetType().ToString();

        DontDestroyOnLoad(this);
    }

    protected void playBGM(AudioClip _audio)
    {
        if (!OptionManager.sharedManager.bgm)
            return;

        stopBGM();

        // Kills any pending "BGM" volume tween, including the fade-out that stopBGM just started,
        // so only the new fade-in drives the volume.
        DOTween.Kill("BGM");

        currentBGM = NGUITools.PlaySound(_audio, volume);

        currentBGM.loop = true;

        currentBGM.clip = _audio;

        currentBGM.Stop();
        currentBGM.Play();

        // Starts silent and rises to the configured volume over 0.5 seconds. The lambda parameter
        // named volume is the tweened value, and this.volume is the target.
        currentBGM.volume = 0;

        DOTween.To(() => currentBGM.volume, volume => currentBGM.volume = volume, this.volume, 0.5f)
        .SetId("BGM");
    }

    public void stopBGM()
    {
        DOTween.Kill("BGM");

        DOTween.To(() => currentBGM.volume, volume => currentBGM.volume = volume, 0f, 0.5f)
        .SetId("BGM")
        .OnComplete(() =>
        {
            if (currentBGM != null)
            {
                currentBGM.Stop();
                currentBGM = null;
            }
        });
    }

    /// <summary>
    /// Pauses and resumes in place without any fade. Resuming also requires a stored default track,
    /// while pausing does not.
    /// </summary>
    public void RealPauseBGM(bool _value)
    {
        if (_value)
        {
            if (currentBGM != null)
                currentBGM.Pause();
        }
        else
        {
            if (storedBGM != null && currentBGM != null)
                currentBGM.UnPause();
        }
    }

    public void pauseBGM(bool _value)
    {
        if (_value)
            stopBGM();
        else
        {
            if (storedBGM != null)
                playBGM(storedBGM);
        }
    }

    public void setDefaultBGM(EBgm _b)
    {
        storedBGM = bgmList[(int)_b];
    }

    public void playBGMWithType(EBgm _b)
    {
        int index = (int)_b;
        AudioClip _targetAudio = bgmList[index];

        playBGM(_targetAudio);
    }
    
    /// <summary>
    /// Does nothing if the requested track is already the stored default and still playing;
    /// otherwise stores it and plays it.
    /// </summary>
    public void ChangeBGM(BgmSoundManager.EBgm _b)
    {
        int index = (int)_b;
        AudioClip _targetAudio = bgmList[index];

        if (storedBGM != _targetAudio || currentBGM == null)
        {
            setDefaultBGM(_b);
            playBGMWithType(_b);
        }
        else
        {
            return;
        }
    }
}
