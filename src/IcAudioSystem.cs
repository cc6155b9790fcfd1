/*
 * Plays background music and sound effects, and applies a volume and mute setting to each
 * eAudioType. One object survives scene loads; it is made on the first Instance access, or taken
 * from the first Awake. SetVolume and SetMute store the value, then push it to each registered
 * IcAudioSource of that type, and also to the music AudioSource when the type is Music. PlayEffect
 * loads a clip, finds an idle channel that it made earlier on the emitter or adds a new one, and
 * plays the clip there.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's sound: background music, sound effects played at an emitter, and the volume and
/// mute of each kind of sound. One instance, made on first use.
/// </summary>
public class IcAudioSystem : MonoBehaviour
{
    private static IcAudioSystem s_instance = null;

    /// <summary>
    /// Object the 2D sound channels are put on.
    /// </summary>
    public Transform m_UIRoot = null;
    public AudioClip m_worldMapClip = null;

    private AudioSource m_bgMusic = null;
    /// <summary>
    /// A type that was never set reads as volume 1 and not muted (see GetVolume and GetMute).
    /// </summary>
    private Dictionary<eAudioType, float> m_volumes = new Dictionary<eAudioType, float>();
    private Dictionary<eAudioType, bool> m_mutes = new Dictionary<eAudioType, bool>();
    private List<IcAudioSource> m_sources = new List<IcAudioSource>();
    /// <summary>
    /// Holds only the channels that PlayEffect made. Other IcAudioSource components on an emitter
    /// are never reused for effects.
    /// </summary>
    private List<IcAudioSource> m_effectChannels = new List<IcAudioSource>();

    public static IcAudioSystem Instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject go = new GameObject("IcAudioSystem");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<IcAudioSystem>();
            }
            return s_instance;
        }
    }

    void Awake()
    {
        // An instance that is already set is kept, so a later Awake leaves s_instance pointing at
        // the first object.
        if (s_instance == null)
        {
            s_instance = this;
        }
        if (m_UIRoot == null)
        {
            m_UIRoot = transform;
        }
    }

    public float GetVolume(eAudioType type)
    {
        float volume;
        return m_volumes.TryGetValue(type, out volume) ? volume : 1f;
    }

    public void SetVolume(eAudioType type, float volume)
    {
        // Stored clamped to the range 0..1: 1.5 becomes 1 and -0.2 becomes 0.
        m_volumes[type] = Mathf.Clamp01(volume);
        RefreshAll(type);
    }

    public bool GetMute(eAudioType type)
    {
        bool mute;
        return m_mutes.TryGetValue(type, out mute) && mute;
    }

    public void SetMute(eAudioType type, bool mute)
    {
        m_mutes[type] = mute;
        RefreshAll(type);
    }

    private void RefreshAll(eAudioType type)
    {
        // Drops channels whose objects were destroyed, so Refresh is never called on one of them.
        m_sources.RemoveAll(s => s == null);
        foreach (IcAudioSource source in m_sources)
        {
            if (source.audioType == type)
            {
                source.Refresh();
            }
        }
        // The music AudioSource is not in m_sources, so it is updated here on its own.
        if (type == eAudioType.Music && m_bgMusic != null)
        {
            m_bgMusic.volume = GetVolume(eAudioType.Music);
            m_bgMusic.mute = GetMute(eAudioType.Music);
        }
    }

    /// <summary>
    /// Puts a channel under the volume and mute of a kind of sound.
    /// </summary>
    public void AddAudio(IcAudioSource source, eAudioType type)
    {
        if (source == null)
        {
            return;
        }
        source.audioType = type;
        // Registering a source a second time only changes its type; no duplicate entry is added.
        if (!m_sources.Contains(source))
        {
            m_sources.Add(source);
        }
        source.Refresh();
    }

    public void PlayBGMusic(string clipName)
    {
        // "0" counts as no clip, the same as an empty name.
        if (string.IsNullOrEmpty(clipName) || clipName == "0")
        {
            return;
        }
        PlayBGMusic(CGameWorld.GetResources().GetAudioClip(string.Format("{0}{1}", "syncLoad/audio/music/", clipName)));
    }

    public void PlayBGMusic(AudioClip clip)
    {
        if (m_bgMusic == null)
        {
            m_bgMusic = gameObject.AddComponent<AudioSource>();
            m_bgMusic.playOnAwake = false;
        }
        // A null clip keeps the current music playing. The clip already assigned returns without
        // restarting.
        if (clip == null || m_bgMusic.clip == clip)
        {
            return;
        }
        m_bgMusic.Stop();
        m_bgMusic.clip = clip;
        m_bgMusic.loop = true;
        m_bgMusic.volume = GetVolume(eAudioType.Music);
        m_bgMusic.mute = GetMute(eAudioType.Music);
        m_bgMusic.Play();
    }

    /// <summary>
    /// Plays a sound effect (a file under the sound folder) on a free channel at emitter (the
    /// interface root when none); channels are kept on the emitter and used again.
    /// </summary>
    public IcAudioSource PlayEffect(string fileName, Transform emitter, float volume = 1f, bool loop = false)
    {
        if (string.IsNullOrEmpty(fileName) || fileName == "0")
        {
            return null;
        }
        AudioClip clip = CGameWorld.GetResources().GetAudioClip(string.Format("{0}{1}", "syncLoad/audio/sound/", fileName));
        if (clip == null)
        {
            return null;
        }
        // With no emitter, the effect plays on the interface root.
        Transform parent = emitter != null ? emitter : m_UIRoot;
        if (parent == null)
        {
            return null;
        }
        IcAudioSource source = null;
        foreach (IcAudioSource channel in parent.GetComponents<IcAudioSource>())
        {
            // A channel is free only when it has an AudioSource, is not playing, and was made by
            // this method.
            if (channel.audio != null && !channel.audio.isPlaying && m_effectChannels.Contains(channel))
            {
                source = channel;
                break;
            }
        }
        if (source == null)
        {
            source = parent.gameObject.AddComponent<IcAudioSource>();
            source.audio = parent.gameObject.AddComponent<AudioSource>();
            // Gives the channel the sound-effect type, volume and mute; the volume passed to this
            // call is set below.
            AddAudio(source, eAudioType.SoundEffect);
            m_effectChannels.Add(source);
        }
        source.audio.clip = clip;
        source.volume = volume;
        source.loop = loop;
        source.Play();
        return source;
    }
}
