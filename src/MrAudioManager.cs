/*
 * Keeps one persistent audio manager with three sources, for music, general effects and a second
 * effect channel. Their mute states follow two on/off settings stored in PlayerPrefs. Clips are
 * loaded by Resources path. The shared sources swap their clip on each call, while PlayerPlayAudio
 * and PlayDeathAudio create a temporary source for each sound.
 */
using UnityEngine;

public class MrAudioManager : MonoBehaviour
{
    public static MrAudioManager Instance;
    public AudioSource bgAudio;//用于播放背景音乐
    public AudioSource normalAudio;//用于播放常规音频
    public AudioSource otherAudio;//用于播放特殊音频

    /// <summary>
    /// These paths are relative to a Resources folder and are passed to Resources.Load.
    /// </summary>
    public const string clip_bgm = "AudioClip/bgm";
    public const string clip_button = "AudioClip/UI";
    public const string clip_bounce = "AudioClip/反弹音效";
    public const string clip_gun = "AudioClip/开枪音效";
    public const string clip_death1 = "AudioClip/死亡音效";
    public const string clip_death2 = "AudioClip/死亡音效2";
    public const string clip_bomb = "AudioClip/bomb";
    public const string clip_coin = "AudioClip/coin";

    private bool isAudio;//控制音效开启
    private bool isMusic;//控制音乐开启
    /// <summary>
    /// Read from PlayerPrefs on every access, defaulting to on. bool.ToString writes "True" or
    /// "False", which the getter compares against. The setter also mutes or unmutes the effect
    /// sources at once.
    /// </summary>
    public bool IsAudio
    {
        get
        {
            return PlayerPrefs.GetString("IsAudio", "True") == "True";
        }
        set
        {
            PlayerPrefs.SetString("IsAudio", value.ToString());
            normalAudio.mute = !value;
            if (otherAudio != null)
            {
                otherAudio.mute = !value;
            }
        }
    }
    /// <summary>
    /// Same string storage as IsAudio, but it only affects the background source.
    /// </summary>
    public bool IsMusic
    {
        get
        {
            return PlayerPrefs.GetString("IsMusic", "True") == "True";
        }
        set
        {
            PlayerPrefs.SetString("IsMusic", value.ToString());
            bgAudio.mute = !value;
        }
    }

    private void Awake()
    {
        // A second instance destroys its own object, so the first, persistent one stays as
        // Instance.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        if (normalAudio == null)
        {
            normalAudio = gameObject.AddComponent<AudioSource>();
        }
        DontDestroyOnLoad(this);
        // Applies the saved settings at startup, because the sources' own mute values are not
        // saved.
        bgAudio.mute = !IsMusic;
        normalAudio.mute = !IsAudio;
        if (otherAudio != null)
        {
            otherAudio.mute = !IsAudio;
        }
    }

    #region 播放背景音乐
    public void PlayBGM()
    {
        if (bgAudio != null)
        {
            if (!bgAudio.isPlaying)
            {
                bgAudio.Play();
            }
        }
    }
    public void StopBGM()
    {
        if (bgAudio != null)
        {
            if (bgAudio.isPlaying)
            {
                bgAudio.Stop();
            }
        }
    }
    public void PlayNorAudioByName(string clip_name)
    {
        if (normalAudio != null)
        {
            // Replacing the clip on the shared source cuts off whatever it was playing.
            normalAudio.clip = Resources.Load<AudioClip>(clip_name);
            normalAudio.Play();
        }
    }
    public void PlayOthAudioByName(string clip_name)
    {
        if (otherAudio != null)
        {
            otherAudio.clip = Resources.Load<AudioClip>(clip_name);
            otherAudio.Play();
        }
    }
    public void PlayerPlayAudio(string clipSource)
    {
        // A separate object per call lets sounds overlap. Mute is fixed at creation, and the
        // object is destroyed once the clip's length has passed.
        AudioSource audioSource = new GameObject("PlayerAudio").AddComponent<AudioSource>();
        audioSource.mute = !this.IsAudio;
        AudioClip clip = Resources.Load<AudioClip>(clipSource);
        audioSource.clip = clip;
        audioSource.Play();
        //动态销毁自身
        Destroy(audioSource.gameObject, clip.length);
    }
    public void PlayDeathAudio()
    {
        AudioSource audioSource = new GameObject("DeathAudio").AddComponent<AudioSource>();
        audioSource.mute = !this.IsAudio;        
        AudioClip clip;
        // Integer Random.Range excludes the upper bound, so the result is 1 or 2 and picks one of
        // the two death clips.
        int result= Random.Range(1, 3);
        if (result == 1)
        {
            clip = Resources.Load<AudioClip>(clip_death1);
        }
        else
        {
            clip = Resources.Load<AudioClip>(clip_death2);
        }
        audioSource.clip = clip;
        audioSource.Play();
        //动态销毁自身
        Destroy(audioSource.gameObject, clip.length);
    }
    #endregion
}
