/*
 * Tracks laser time at one cut point of an organ, where each point owns an equal share of
 * MaxCutTime. Each write rebuilds the organ's CutTime from the points already removed plus the
 * fraction each remaining point has reached. The point is then removed once its share is passed.
 */
using UnityEngine;

/// <summary>
/// 激光切割器官的切割点：每个点平分器官的切割时间，切断后计入器官的切割点数并删除
/// </summary>
public class CutPoint : MonoBehaviour {
    public OrganBase organBaseScript;

    private float cutTime;

    /// <summary>
    /// 激光在该点的切割时间；器官的CutTime为所有切割点的切割进度
    /// </summary>
    public float CutTime
    {
        set
        {
            if (cutTime > ShareTime)
            {
                return;
            }
            cutTime = value;

            // Example: 4 points, 1 already cut, and this point at half its share gives cutPart = 1
            // + 0.5 = 1.5, so CutTime = MaxCutTime * 1.5 / 4.
            float cutPart = organBaseScript.CutPointCnt;
            Transform organ = organBaseScript.transform;
            for (int i = 0; i < organ.childCount; i++)
            {
                CutPoint point = organ.GetChild(i).GetComponent<CutPoint>();
                if (point != null && point.organBaseScript == organBaseScript)
                {
                    cutPart += Mathf.Min(point.cutTime / ShareTime, 1.0f);
                }
            }
            // Capping at the total keeps the organ's CutTime from exceeding MaxCutTime.
            cutPart = Mathf.Min(cutPart, organBaseScript.totalCutPointNum);
            organBaseScript.CutTime = OrganBase.MaxCutTime * cutPart / organBaseScript.totalCutPointNum;

            if (cutTime > ShareTime)
            {
                organBaseScript.CutPointCnt++;
                Destroy(gameObject);
            }
        }
        get
        {
            return cutTime;
        }
    }

    /// <summary>
    /// 每个切割点所需的激光时间
    /// </summary>
    private float ShareTime
    {
        get
        {
            return OrganBase.MaxCutTime / (float)organBaseScript.totalCutPointNum;
        }
    }
}
