using UnityEngine;

/// <summary>
/// The background music (prefab "Music"): one music plays at a time
/// </summary>
public class MusicPlay : AudioPlay
{
    protected override string ClipPath { get { return "Music/"; } }

    public void PlayMusic(AudioManager.AudioType type)
    {
        AudioSource music = GetSource(type);
        if (music == null)
        {
            return;
        }
        StopAll(music);
        if (!music.isPlaying)
        {
            music.Play();
        }
    }

    public void StopMusic(AudioManager.AudioType type)
    {
        Stop(type);
    }

    public void StopAllMusics()
    {
        StopAll(null);
    }

    public void UpdateMusic()
    {
        SetVolum(AudioManager.Instance.MusicVolum);
    }
}
