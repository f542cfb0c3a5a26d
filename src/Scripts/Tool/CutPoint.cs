using UnityEngine;

/// <summary>
/// A point where the laser cuts its organ loose. Each point takes an equal share of the organ's cutting time;
/// a point cut through counts on its organ and is gone
/// </summary>
public class CutPoint : MonoBehaviour
{
    public OrganBase organBaseScript;

    private float cutTime;

    /// <summary>
    /// How long the laser has cut here; the organ's CutTime shows the cutting done on all its points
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
    /// The laser time this point takes
    /// </summary>
    private float ShareTime
    {
        get
        {
            return OrganBase.MaxCutTime / (float)organBaseScript.totalCutPointNum;
        }
    }
}
