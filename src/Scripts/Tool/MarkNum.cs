/*
 * Washes out one blood mark under the spray: each SetCeof call lowers ceof and scales particle
 * emission with it, until it reaches zero.
 */
using UnityEngine;

/// <summary>
/// 体内手术的血：num为其代表的失血量，ceof为剩下的血（喷雾冲洗时从1降到0），
/// isHammer表示是否由锤子造成。手术刀造成的出血在缝合伤口后停止，
/// 锤子的血没有伤口可缝，冲掉后出血停止
/// </summary>
public class MarkNum : MonoBehaviour
{
    public float num;
    public bool isHammer;
    public float ceof;

    /// <summary>
    /// 冲掉一处血需要喷的秒数
    /// </summary>
    const float WashTime = 1f;

    void Awake()
    {
        ceof = 1f;
    }

    /// <summary>
    /// 喷雾在这处血上喷了一帧：血减少；冲掉后停止出血
    /// </summary>
    public void SetCeof()
    {
        if (ceof <= 0f)
        {
            return;
        }

        // At 60 frames per second, each call removes about 0.017, so about one second of spraying
        // clears the mark; emission falls from 10 to 0 along with it.
        ceof = Mathf.Max(0f, ceof - Time.deltaTime / WashTime);
        particleSystem.emissionRate = 10f * ceof;

        if (ceof > 0f)
        {
            return;
        }

        particleSystem.enableEmission = false;
        if (isHammer)
        {
            // Runs once, because later calls return early at the top. num is truncated, so 7.8
            // takes off 7.
            UIPlaying.Instance.LoseHealthVal -= (int)num;
        }
    }
}
