using UnityEngine;

/// <summary>
/// The sound effects (prefab "Sound"): one child AudioSource per AudioManager.AudioType, named by the type,
/// its clip loaded from Resources/Sound/<type>
/// </summary>
public class SoundPlay : MonoBehaviour
{
    const string ClipPath = "Sound/";
    const float MuteVolum = 0.01f;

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

    AudioSource GetSource(AudioManager.AudioType type)
    {
        Transform child = transform.Find(type.ToString());
        return child != null ? child.GetComponent<AudioSource>() : null;
    }

    public void PlaySound(AudioManager.AudioType type)
    {
        AudioSource source = GetSource(type);
        if (source != null)
        {
            source.Play();
        }
    }

    public void StopSound(AudioManager.AudioType type)
    {
        AudioSource source = GetSource(type);
        if (source != null)
        {
            source.Stop();
        }
    }

    public void StopAllSounds()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            AudioSource source = transform.GetChild(i).GetComponent<AudioSource>();
            if (source != null)
            {
                source.Stop();
            }
        }
    }

    /// <summary>
    /// Applies the sound volume of the settings; a volume near 0 mutes
    /// </summary>
    public void UpdateSound()
    {
        float volum = AudioManager.Instance.SoundVolum;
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
