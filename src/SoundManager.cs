/*
 * Queues sound effects and plays them one at a time after a short delay, through this object's
 * AudioSource or, when it has none, through NGUITools.PlaySound, whose returned source is then
 * kept for later plays. soundCanPlay queues a clip unless the same clip is already waiting and
 * schedules sfxPlay 0.1 seconds later; sfxPlay plays and removes the first entry, then schedules
 * the sfxEnded hook. Looping clips are recorded by clip so stopLoopSFX can stop them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SoundManager : SceneSingleton<SoundManager>
{

    private AudioSource mAudioSource;
    public AudioSource SelfAudioSource
    {
        get
        {
            // Caches the component on first access; if none is attached, the lookup repeats on
            // each access until mAudioSource is set.
            if (mAudioSource == null)
            {
                mAudioSource = GetComponent<AudioSource>();
            }
            return mAudioSource;
        }
    }

    public static SoundManager Instance
    {
        // Searches the scene on every access and returns null when no SoundManager exists.
        get { return FindObjectOfType(typeof(SoundManager)) as SoundManager; }
    }

    protected Dictionary<AudioClip, AudioSource> currentLoopSFXdic;
    protected List<SFXClip> listSFX;
    
    void Awake()
    {
        currentLoopSFXdic = new Dictionary<AudioClip, AudioSource>();
        listSFX = new List<SFXClip>();

        initSoundManager();
    }

    protected virtual void initSoundManager()
    {

    }
    
    protected bool soundCanPlay(AudioClip _audio, bool _loop)
    {
        return soundCanPlay(_audio, 1.0f, _loop);
    }
    protected bool soundCanPlay(AudioClip _audio, float _volume, bool _loop)
    {
        if (_audio == null)
        {
            return false;
        }

        // A clip already waiting returns true without queuing again, so repeated requests before
        // playback give one sound.
        foreach (SFXClip c in listSFX)
        {
            if (c._audio.Equals(_audio))
            {
                return true;
            }
        }

        SFXClip sfx = new SFXClip(_audio, _volume, _loop);
        listSFX.Add(sfx);
        // Invoke takes a method name; each queued clip schedules exactly one sfxPlay, and each
        // call plays one entry.
        Invoke(new Action(sfxPlay).Method.Name, 0.1f);
        return true;
    }

    protected void stopLoopSFX(AudioClip _clip)
    {
        // A clip not recorded as looping is ignored.
        if (currentLoopSFXdic.ContainsKey(_clip))
        {
            AudioSource audio = currentLoopSFXdic[_clip];
            audio.Stop();
            currentLoopSFXdic.Remove(_clip);
        }
    }

    protected void sfxPlay()
    {
        if (listSFX == null)
        {
            return;
        }

        int count = listSFX.Count;

        if (count > 0)
        {
            SFXClip sfx = listSFX[0];

            if (SelfAudioSource == null)
            {
                mAudioSource = NGUITools.PlaySound(sfx._audio, sfx._volume, 1f);

            }
            else
            {
                SelfAudioSource.PlayOneShot(sfx._audio, sfx._volume);
            }

            // A looping clip replays through the shared source, stopping any other loop on it; the
            // same clip asked again keeps a single entry.
            if (SelfAudioSource != null && sfx._loop == true)
            {
                SelfAudioSource.clip = sfx._audio;
                SelfAudioSource.loop = sfx._loop;
                SelfAudioSource.Stop();
                SelfAudioSource.Play();
                currentLoopSFXdic[sfx._audio] = SelfAudioSource;
            }

            listSFX.Remove(sfx);
            // The end hook fires at 70% of the clip's length: a 2-second clip calls sfxEnded after
            // 1.4 seconds.
            Invoke(new Action(sfxEnded).Method.Name, (sfx._audio.length * 0.7f));
        }
    }

    protected virtual void sfxEnded()
    {

    }

    public static void playGameSceneSound(EGameSceneSound sound)
    {
        // Does nothing when no GameSceneSound instance is found.
        GameSceneSound gameSceneSound = GameSceneSound.Instance;
        if (gameSceneSound != null)
            gameSceneSound.playSound(sound);
    }

    public struct SFXClip
    {
        public AudioClip _audio;
        public float _volume;
        public bool _loop;

        public SFXClip(AudioClip audio, float volume, bool loop)
        {
            _audio = audio;
            _volume = volume;
            _loop = loop;
        }
    }
}
