/*
 * Automatically sutures a wound inside the organ for the two foreign-body disease types.
 * CheckIfDone chooses two target points, finds under the knife-wound container a wound within 5
 * units of their midpoint that still holds foreign bodies or is unsutured, and collects that
 * wound's numerically named children sorted by number. Every 0.2 seconds, _Update stitches the
 * next pair of those areas. On the first tick it also removes "ring(Clone)" children, clears the
 * foreign-body count and marks the key step finished. The step is done once the key step is
 * finished and the chosen wound, if any, is sutured.
 */
using UnityEngine;
using System.Collections.Generic;

public class SutureInsideWound : ExpertBase 
{
    private Vector3 startPos;
    private Vector3 endPos;

    private KnifeWoundMgr tarKnifeWoundMgr;
    /// <summary>
    /// Time gathered since the last stitch, compared against interval.
    /// </summary>
    private float t;

    private List<AreaAndIndex> hitAreaList;

    /// <summary>
    /// Position of the first area of the next pair; it advances by 2 per stitch.
    /// </summary>
    private int sutureIndex;

    private float interval = 0.2f; //每一针的间隔时间


    /// <summary>
    /// Pairs a child area object with the number parsed from its name, so areas can be ordered by
    /// number.
    /// </summary>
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

    public SutureInsideWound(Expert exp) : base(exp) { }

    protected override void _Start()
    {
        StopAllBlood();
    }

    //完成任务后的操作

    public override void OptFinish()
    {
        if (DataManager.Instance.curLevelIndex == 1 || DataManager.Instance.curLevelIndex == 6)
        {
            UIPlaying.Instance.adviceIndex = 8;
        }
    }


    /// <summary>
    /// 检查根据设置检查是否完成
    /// </summary>
    /// <returns></returns>
    protected override bool CheckIfDone()
    {
        if(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.Dachang_ForeignBody)
        {
            // The points are in the intestine's local space and are turned into world positions;
            // without an Intestine instance, fixed world positions are used.
            startPos = new Vector3(3.7255f, 1.3135f, 1.03f);
            endPos = new Vector3(3.733f, 2.9468f, 0.857792f);
            if(Intestine.Instance != null)
            {
                startPos = Intestine.Instance.transform.TransformPoint(startPos);
                endPos = Intestine.Instance.transform.TransformPoint(endPos);
            }
            else
            {
                startPos = new Vector3(-81.17f, 6.18f, -15);
                endPos = new Vector3(-81.17f, 6.18f, -13.46f);
            }
        }
        else if(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.ForeignBody)
        {
            startPos = new Vector3(-0.6013f, -0.4917f, 1.22f);
            endPos = new Vector3(-1.177f, 0.33558f, 1.2f);
            if(Stomach.Instance != null)
            {
                startPos = Stomach.Instance.transform.TransformPoint(startPos);
                endPos = Stomach.Instance.transform.TransformPoint(endPos);
            }
            else
            {
                startPos = new Vector3(-87.133f, 6.945f, -22.4f);
                endPos = new Vector3(-86.314f, 6.945f, -21.22f);
            }
        }

        // For other disease types, startPos and endPos keep their earlier values, which are
        // Vector3.zero on the first call.
        Transform knifeWoundContainer = SelectTool.Instance.knifeWoundContainer.transform;
        Vector3 c = (startPos + endPos) / 2f;
        // Every qualifying wound overwrites the target and rebuilds the list, so the last match in
        // child order wins.
        for (int i = 0; i < knifeWoundContainer.childCount; i++)
        {
            if (Vector3.Distance(knifeWoundContainer.GetChild(i).position, c) <= 5)
            {
                KnifeWoundMgr woundMgr = knifeWoundContainer.GetChild(i).GetComponent<KnifeWoundMgr>();
                if (woundMgr.forignBodyNum > 0 || woundMgr.isSutured == false)
                {
                    tarKnifeWoundMgr = woundMgr;

                    if (hitAreaList == null)
                        hitAreaList = new List<AreaAndIndex>();
                    else
                        hitAreaList.Clear();

                    for (int j = 0; j < tarKnifeWoundMgr.transform.childCount; j++)
                    {
                        int areaIndex;
                        // Children whose names are not integers, such as the ring objects, are
                        // left out of the stitch list.
                        if (int.TryParse(tarKnifeWoundMgr.transform.GetChild(j).name, out areaIndex))
                        {
                            AreaAndIndex aai = new AreaAndIndex(areaIndex, tarKnifeWoundMgr.transform.GetChild(j).gameObject);
                            hitAreaList.Add(aai);
                        }
                    }
                    Debug.Log("area num:" + hitAreaList.Count);
                    // Ascending order makes the stitches join (0,1), (2,3) and so on.
                    hitAreaList.Sort(CompareIndex);
                }
            }
        }

        // With no target wound, only the key-step flag decides completion.
        isDone = DataManager.Instance.isKeyStepFinish && (tarKnifeWoundMgr == null || (tarKnifeWoundMgr != null && tarKnifeWoundMgr.isSutured));

        return isDone;
    }

    protected override void _Update()
    {
        if (tarKnifeWoundMgr == null || (tarKnifeWoundMgr != null && tarKnifeWoundMgr.isSutured)) return;

        t += Time.deltaTime;

        if (t > interval)
        {
            if(tarKnifeWoundMgr.forignBodyNum > 0)
            {
                for (int i = 0; i < tarKnifeWoundMgr.transform.childCount; i++)
                {
                    if (tarKnifeWoundMgr.transform.GetChild(i).name == "ring(Clone)")
                    {
                        // Destroy takes effect after the current update, so the child count and
                        // indexes stay valid during this loop.
                        GameObject.Destroy(tarKnifeWoundMgr.transform.GetChild(i).gameObject);
                    }
                }
                tarKnifeWoundMgr.forignBodyNum = 0;
                DataManager.Instance.isKeyStepFinish = true;
            }
            t = 0;

            SutureWoundByIndex();
        }
    }

    public override void SetCameraPos()
    {
        base.SetCameraPos();
    }

    /// <summary>
    /// Each call needs an area at sutureIndex + 1, so the sorted list is used in pairs.
    /// </summary>
    private void SutureWoundByIndex()
    {
        if (sutureIndex >= hitAreaList.Count)
        {
            return;
        }

        Vector3 dir = hitAreaList[sutureIndex].obj.transform.position - hitAreaList[sutureIndex + 1].obj.transform.position;
        dir = dir.normalized;

        // dir points from the second area to the first, so both ends move 1.6 units toward each
        // other. For A at (0,0,0) and B at (4,0,0), the stitch runs from (1.6,0,0) to (2.4,0,0).
        Vector3 pos1 = hitAreaList[sutureIndex].obj.transform.position - dir * 1.6f;
        Vector3 pos2 = hitAreaList[sutureIndex + 1].obj.transform.position + dir * 1.6f;

        tarKnifeWoundMgr.OnSurture(pos1, pos2, hitAreaList[sutureIndex].obj, hitAreaList[sutureIndex + 1].obj);


        sutureIndex += 2;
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
