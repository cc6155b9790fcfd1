using UnityEngine;

/// <summary>
/// A sound channel: an AudioSource whose volume and mute follow the settings of its kind of
/// sound in IcAudioSystem.
/// </summary>
public class IcAudioSource : MonoBehaviour
{
    public AudioSource audio = null;
    public eAudioType audioType = eAudioType.SoundEffect;

    private float m_volume = 1f;

    /// <summary>
    /// The volume asked for, before the kind's volume is applied.
    /// </summary>
    public float volume
    {
        get { return m_volume; }
        set
        {
            m_volume = value;
            Refresh();
        }
    }

    public bool loop
    {
        get { return audio != null && audio.loop; }
        set
        {
            if (audio != null)
            {
                audio.loop = value;
            }
        }
    }

    public void Play()
    {
        Refresh();
        if (audio != null && !IcAudioSystem.Instance.GetMute(audioType))
        {
            audio.Play();
        }
    }

    public void Stop()
    {
        if (audio != null)
        {
            audio.Stop();
        }
    }

    /// <summary>
    /// Applies the kind's volume and mute.
    /// </summary>
    public void Refresh()
    {
        if (audio == null)
        {
            return;
        }
        audio.volume = m_volume * IcAudioSystem.Instance.GetVolume(audioType);
        audio.mute = IcAudioSystem.Instance.GetMute(audioType);
    }
}
