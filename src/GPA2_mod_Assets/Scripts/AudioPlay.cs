using UnityEngine;

/// <summary>
/// The prefabs "Sound" and "Music": one child AudioSource per AudioManager.AudioType, named by the type,
/// its clip loaded from Resources/<ClipPath><type>
/// </summary>
public abstract class AudioPlay : MonoBehaviour
{
    const float MuteVolum = 0.01f;

    protected abstract string ClipPath { get; }

    void Awake()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            AudioSource source = child.GetComponent<AudioSource>();
            if (source != null && source.clip == null)
            {
                source.clip = Resources.Load(ClipPath + child.name) as AudioClip;
            }
        }
    }

    protected AudioSource GetSource(AudioManager.AudioType type)
    {
        Transform child = transform.Find(type.ToString());
        return child != null ? child.GetComponent<AudioSource>() : null;
    }

    /// <summary>
    /// Stops every source but the one given
    /// </summary>
    protected void StopAll(AudioSource except)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            AudioSource source = transform.GetChild(i).GetComponent<AudioSource>();
            if (source != null && source != except)
            {
                source.Stop();
            }
        }
    }

    protected void Stop(AudioManager.AudioType type)
    {
        AudioSource source = GetSource(type);
        if (source != null)
        {
            source.Stop();
        }
    }

    /// <summary>
    /// Applies a volume of the settings to every source; a volume near 0 mutes
    /// </summary>
    protected void SetVolum(float volum)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            AudioSource source = transform.GetChild(i).GetComponent<AudioSource>();
            if (source != null)
            {
                source.volume = volum;
                source.mute = volum < MuteVolum;
            }
        }
    }
}
