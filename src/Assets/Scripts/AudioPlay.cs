/*
 * Base class for the sound and music players. In Awake, each child AudioSource that has no clip
 * gets one loaded from Resources at ClipPath plus the child's name. Subclasses then find a source
 * by the name of an AudioType, stop one source or all of them, and apply a volume to every source.
 */
using UnityEngine;

/// <summary>
/// 预制体Sound和Music：每个AudioManager.AudioType一个子物体AudioSource，以类型命名，
/// 音频从Resources/<ClipPath><type>加载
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
                // A clip already set on the source is kept. If the load finds nothing, or finds
                // something that is not an AudioClip, the clip stays null.
                source.clip = Resources.Load(ClipPath + child.name) as AudioClip;
            }
        }
    }

    protected AudioSource GetSource(AudioManager.AudioType type)
    {
        // Only direct children are searched; an AudioType with no child of that name gives null,
        // which callers check.
        Transform child = transform.Find(type.ToString());
        return child != null ? child.GetComponent<AudioSource>() : null;
    }

    /// <summary>
    /// 停止除except以外的所有音源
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
    /// 把设置中的音量应用到所有音源；音量接近0时静音
    /// </summary>
    protected void SetVolum(float volum)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            AudioSource source = transform.GetChild(i).GetComponent<AudioSource>();
            if (source != null)
            {
                source.volume = volum;
                // Below 0.01 the source is muted as well as set to that volume. For example, 0.005
                // is muted, while 0.01 plays quietly.
                source.mute = volum < MuteVolum;
            }
        }
    }
}
