/*
 * Sound-effect player built on the inherited AudioPlay helpers, with clips under the Sound/
 * resource folder; each public method forwards to one of those helpers.
 */
using UnityEngine;

/// <summary>
/// 音效（预制体Sound）
/// </summary>
public class SoundPlay : AudioPlay
{
    protected override string ClipPath { get { return "Sound/"; } }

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
        Stop(type);
    }

    public void StopAllSounds()
    {
        StopAll(null);
    }

    public void UpdateSound()
    {
        // Reads AudioManager's volume at call time, so call this again whenever that setting
        // changes.
        SetVolum(AudioManager.Instance.SoundVolum);
    }
}
