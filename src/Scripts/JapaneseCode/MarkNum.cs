using UnityEngine;

/// <summary>
/// On the blood of an operation inside the body: num is the bleeding it stands for, ceof how much of the blood is
/// left (1 down to 0 as the spray washes it), isHammer whether the hammer made it. A scalpel's bleeding stops when its
/// wound is sutured; a hammer's blood has no wound to suture, so washing it away stops its bleeding
/// </summary>
public class MarkNum : MonoBehaviour
{
    public float num;
    public bool isHammer;
    public float ceof;

    /// <summary>
    /// Seconds of spray that wash a blood away
    /// </summary>
    const float WashTime = 1f;

    void Awake()
    {
        ceof = 1f;
    }

    /// <summary>
    /// The spray is on this blood for a frame: less of it is left; washed away, it stops
    /// </summary>
    public void SetCeof()
    {
        if (ceof <= 0f)
        {
            return;
        }

        ceof = Mathf.Max(0f, ceof - Time.deltaTime / WashTime);
        particleSystem.emissionRate = 10f * ceof;

        if (ceof > 0f)
        {
            return;
        }

        particleSystem.enableEmission = false;
        if (isHammer)
        {
            UIPlaying.Instance.LoseHealthVal -= (int)num;
        }
    }
}
