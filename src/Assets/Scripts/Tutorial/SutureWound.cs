/*
 * Automatically sutures the knife wound nearest to GetWoundPos and destroys every other wound in
 * the container. CheckIfDone finds the wound lazily and reports done when there is none or it is
 * sutured. _Update stitches the wound's numerically named child areas two at a time every 0.2
 * seconds, in ascending order, through OnSurture.
 */
using UnityEngine;
using System.Collections.Generic;

public class SutureWound : ExpertBase {

    private KnifeWoundMgr woundMgr;
    private float t;

    private List<AreaAndIndex> hitAreaList;

    private int sutureIndex;

    private float interval = 0.2f; //每一针的间隔时间

    private struct AreaAndIndex
    {
        public int index;
        public GameObject obj;
        public AreaAndIndex(int i, GameObject o)
        {
            index = i;
            obj = o;
        }
    }

    public SutureWound(Expert exp) : base(exp) { }

    protected override bool CheckIfDone()
    {   //缝合未选中dissecter时，需要搜索
        // The search repeats on each check until a wound is found, because FindWound sets the list
        // that the stitching needs.
        if (woundMgr == null)
        {
            //查找需要缝合的切口
            woundMgr = FindWound();
        }
        if (woundMgr == null)
        {
            // With no wound to suture, the step counts as finished.
            return true;
        }
        else
        {
            return woundMgr.isSutured;
        }
    }

    #region 特殊处理

    public override void SetCameraPos()
    {
        SetCamPosOut();
    }

    #endregion

    protected override void _Start()
    {
        UIPlaying.Instance.redArea.active = false;

        t = 0;
        // Resetting the timer and pair position makes a restarted step begin with the first pair.
        sutureIndex = 0;
    }

    protected override void _Update()
    {
        if (woundMgr == null || (woundMgr != null && woundMgr.isSutured)) return;
        t += Time.deltaTime;
        if (t > interval)
        {
            t = 0;
            SutureWoundByIndex();
        }
    }

    private void SutureWoundByIndex()
    {
        if (sutureIndex >= hitAreaList.Count)
        {
            return;
        }

        Vector3 dir = hitAreaList[sutureIndex].obj.transform.position - hitAreaList[sutureIndex + 1].obj.transform.position;
        dir = dir.normalized;

        // dir points from the second area to the first, so each end moves 0.6 units toward the
        // other. Areas 4 units apart give a stitch 2.8 units long.
        Vector3 pos1 = hitAreaList[sutureIndex].obj.transform.position - dir * 0.6f;
        Vector3 pos2 = hitAreaList[sutureIndex + 1].obj.transform.position + dir * 0.6f;

        woundMgr.OnSurture(pos1, pos2, hitAreaList[sutureIndex].obj, hitAreaList[sutureIndex + 1].obj);


        sutureIndex += 2;
    }

    /// <summary>
    /// 查找需要缝合的切口（离设定位置最近的切口）
    /// </summary>
    /// <returns></returns>
    private KnifeWoundMgr FindWound()
    {
        int n = SelectTool.Instance.knifeWoundContainer.transform.childCount;
        // Only wounds closer than 1000 units can be chosen. With distances of 3 and 7, the first
        // wins, and equal distances keep the earlier child.
        float minDistance = 1000;
        GameObject tar = null;
        Vector3 woundPos = GetWoundPos();
        for (int i = 0; i < n; i++)
        {
            Vector3 wPos = SelectTool.Instance.knifeWoundContainer.transform.GetChild(i).position;
            float d = Vector3.Distance(wPos, woundPos);
            if (d < minDistance)
            {
                minDistance = d;
                tar = SelectTool.Instance.knifeWoundContainer.transform.GetChild(i).gameObject;
            }
        }
        // Every wound but the target is destroyed; if nothing was chosen, all of them are.
        for (int i = 0; i < n; i++)
        {
            if (SelectTool.Instance.knifeWoundContainer.transform.GetChild(i).gameObject != tar)
            {
                Object.Destroy(SelectTool.Instance.knifeWoundContainer.transform.GetChild(i).gameObject);
            }
        }
        if (tar == null)
        {
            return null;
        }


        if (hitAreaList == null)
            hitAreaList = new List<AreaAndIndex>();
        else
            hitAreaList.Clear();

        for (int i = 0; i < tar.transform.childCount; i++)
        {
            int areaIndex;
            // Only children named with an integer become stitch areas.
            if (int.TryParse(tar.transform.GetChild(i).name, out areaIndex))
            {
                AreaAndIndex aai = new AreaAndIndex(areaIndex, tar.transform.GetChild(i).gameObject);
                hitAreaList.Add(aai);
            }
        }
        hitAreaList.Sort(CompareIndex);
        // A missing KnifeWoundMgr gives null here, which CheckIfDone treats as finished.
        return tar.GetComponent<KnifeWoundMgr>();
    }

    //根据area的名字来排序
    private int CompareIndex(AreaAndIndex x, AreaAndIndex y)
    {
        if (x.index < y.index)
            return -1;
        else if (x.index > y.index)
            return 1;
        else
            return 0;
    }
}
