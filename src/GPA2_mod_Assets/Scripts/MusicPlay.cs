using UnityEngine;

/// <summary>
/// The background music (prefab "Music"): one child AudioSource per AudioManager.AudioType M_*, named by the type,
/// its clip loaded from Resources/Music/<type>; one music plays at a time
/// </summary>
public class MusicPlay : MonoBehaviour
{
    const string ClipPath = "Music/";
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

    public void PlayMusic(AudioManager.AudioType type)
    {
        AudioSource music = GetSource(type);
        if (music == null)
        {
            return;
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            AudioSource source = transform.GetChild(i).GetComponent<AudioSource>();
            if (source != null && source != music)
            {
                source.Stop();
            }
        }
        if (!music.isPlaying)
        {
            music.Play();
        }
    }

    public void StopMusic(AudioManager.AudioType type)
    {
        AudioSource music = GetSource(type);
        if (music != null)
        {
            music.Stop();
        }
    }

    public void StopAllMusics()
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
    /// Applies the music volume of the settings; a volume near 0 mutes
    /// </summary>
    public void UpdateMusic()
    {
        float volum = AudioManager.Instance.MusicVolum;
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
