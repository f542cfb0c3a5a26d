/*
 * Music player built on AudioPlay: clips load from Music/, and PlayMusic stops every other source
 * before playing the chosen one.
 */
using UnityEngine;

/// <summary>
/// 背景音乐（预制体Music）：同时只播放一首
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
        // A track that is already playing keeps running rather than restarting.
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
