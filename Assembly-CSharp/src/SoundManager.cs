/*
 * Plays background music and sound effects through the AudioSource components found under this
 * object, with the first source reserved for music and the rest pooled for effects. Start disables
 * auto-play and looping on every source, loads clips by key from the game data table through the
 * resource loader, then applies the saved volumes. Callers play clips by key, and keys with no
 * loaded clip are ignored. Effects go to a source already playing the clip, an idle source, or a
 * random busy one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Lazily resolved singleton: the first access reuses a SoundManager already in the scene, or
    /// creates a new GameObject carrying one.
    /// </summary>
    private static SoundManager _instance;
    public static SoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
                if (_instance == null)
                {
                    GameObject obj = new GameObject("SoundManager");
                    _instance = obj.AddComponent<SoundManager>();
                }
            }
            return _instance;
        }
    }

    Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();
    /// <summary>
    /// Index 0 is the music source and indices 1 and up are effect sources; filled in Start by
    /// GetComponentsInChildren.
    /// </summary>
    private AudioSource[] _soundEffects;


    void Start()
    {
        _soundEffects = this.gameObject.GetComponentsInChildren<AudioSource>();
        foreach(var source in _soundEffects)
        {
            source.playOnAwake = false;
            source.loop = false;
        }

        AudioClip clip = null;
        foreach (var sound in GameDataTables.Instance.EffectsByName)
        {
            // In the scene named "Logo", entries that are not unlocked are skipped and never get a
            // clip.
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.CompareTo("Logo") == 0)
                if (!sound.Value.IsUnlocked)
                    continue;

            clip = ResourceLoader.Instance.Load<AudioClip>("Sounds/" + sound.Value.Subtitle, false);

            // Entries whose clip fails to load get no key, so later play calls with that key do
            // nothing.
            if (null != clip)
                _clips.Add(sound.Key, clip);
           
        }

        SetVolume(GameContext.Options.MusicVolume, GameContext.Options.SoundVolume);
    }

    public void SetVolume(float musicVolume, float SoundVolume)
    {
        // Music is scaled to 70% of the option value, e.g. 1.0 gives 0.7 and 0.5 gives 0.35.
        _soundEffects[0].volume = musicVolume * 0.7f;
        for (int i = 1; i < _soundEffects.Length; ++i)
            _soundEffects[i].volume = SoundVolume;
    }

    public void SetMusicVolume(float volume)
    {
        _soundEffects[0].volume = volume * 0.7f;
    }

    public void SetSoundVolume(float volume)
    {
        for (int i = 1; i < _soundEffects.Length; ++i)
            _soundEffects[i].volume = volume;
    }

    public void PlayBGM(string clip_key)
    {
        AudioClip clip = null;
        if (_clips.TryGetValue(clip_key, out clip))
        {
            // The clip and looping are set even when the method then returns on mute, so the
            // parameterless PlayBGM can start it later.
            _soundEffects[0].clip = clip;
            _soundEffects[0].loop = true;
            if (GameContext.Options.MusicMute)
                return;
            if (GameContext.IsInitialized)
                return;

            if(false == _soundEffects[0].isPlaying)
                _soundEffects[0].Play();
        }
    }

    public void PlayBGM()
    {
        if (GameContext.Options.MusicMute)
            return;

        if (null != _soundEffects[0])
            _soundEffects[0].Play();
    }

    public void StopBGM()
    {
        _soundEffects[0].Stop();
    }

    void PlaySND(AudioClip clip, bool force = false)
    {
        if (!force)
        {
            if (GameContext.Options.SoundMute)
                return;
            if (GameContext.IsInitialized)
                return;
        }

        // If this clip is already playing on three effect sources, the third one found is
        // restarted rather than using another source.
        int count = 0;
        for (int i = 1; i < _soundEffects.Length; i++)
        {
            if (_soundEffects[i].isPlaying)
            {
                if (_soundEffects[i].clip == clip)
                {
                    count++;
                    if (count >= 3)
                    {
                        _soundEffects[i].Play();
                        return;
                    }
                }
            }
        }

        // Otherwise the first idle effect source takes the clip.
        for (int i = 1; i < _soundEffects.Length; i++)
        {
            if (false == _soundEffects[i].isPlaying)
            {
                _soundEffects[i].clip = clip;
                _soundEffects[i].Play();
                return;
            }
        }

        // All effect sources are busy, so one is picked at random; the upper bound is exclusive,
        // giving 1 to Length - 1.
        int index = UnityEngine.Random.Range(1, _soundEffects.Length);
        _soundEffects[index].clip = clip;
        _soundEffects[index].Play();
    }
    public void PlaySND(string clip_key, float delayTime = 0f)
    {
        AudioClip clip = null;
        if (_clips.TryGetValue(clip_key, out clip))
        {
            // A positive delay defers playback to a coroutine; zero or a negative delay plays at
            // once.
            if (0f < delayTime)
            {
                var param = new ClipPlayRequest();
                param.clip = clip;
                param.time = delayTime;
                StartCoroutine("CoAfterPlay", param);
            }
            else
                PlaySND(clip, false);
        }
    }

    /// <summary>
    /// Passes force, so the mute and initialization checks in PlaySND are skipped.
    /// </summary>
    public void PlaySNDForce(string clip_key)
    {
        AudioClip clip = null;
        if (_clips.TryGetValue(clip_key, out clip))
        {
            PlaySND(clip, true);
        }
    }

    private class ClipPlayRequest
    {
        public AudioClip clip;
        public float time;
    }

    IEnumerator CoAfterPlay(ClipPlayRequest param)
    {
        yield return new WaitForSeconds(param.time);

        // The delayed play is not forced, so mute is checked when the delay ends, not when it was
        // requested.
        if (null != param.clip)
            PlaySND(param.clip);
    }
}
