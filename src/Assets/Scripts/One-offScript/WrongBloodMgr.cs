/*
 * Tracks how much of the blood on its children has been cleared. It reads each child's MarkNum and
 * particle system into parallel lists and turns the lowest ceof near the spray point into a
 * completion percentage. On levels 1 and 6 it shows a tutorial hint at full completion.
 */
using UnityEngine;
using System.Collections.Generic;

public class WrongBloodMgr : MonoBehaviour
{
    List<MarkNum> markNumList;

    List<ParticleSystem> particleList;

    float ceof = 1;
	// Use this for initialization
	void Start ()
    {
        markNumList = new List<MarkNum>();
        particleList = new List<ParticleSystem>();
	}

    //获取器身上的脚本
    public void GetAllScripts()
    {
        // Lists stay index-aligned with the children, so call this after Start has created them.
        markNumList.Clear();
        particleList.Clear();

        for (int i = 0; i < transform.childCount; i++)
        {
            markNumList.Add(transform.GetChild(i).GetComponent<MarkNum>());

            particleList.Add(transform.GetChild(i).particleSystem);
        }
    }

    public void SetSprayPos(Vector3 pos)
    {
        // Reset so the result is the minimum over this call only.
        ceof = 1;
        bool valid = false;

        for (int i = 0; i < particleList.Count; i++)
        {
            //首先粒子得是打开的
            //当粒子系统打开时
            if (particleList[i].enableEmission
                //然后再判断在一定的范围之类
                && Vector3.Distance(pos, particleList[i].transform.position) < 50)
            {

                valid = true;

                markNumList[i].SetCeof();

                ceof = Mathf.Min(ceof, markNumList[i].ceof);
            }
        }

        // If no emitting particle is within range, the label is left unchanged.
        if (valid)
            UIPlaying.Instance.SetCompletePercentLabel(1 - ceof);


        if (DataManager.Instance.curLevelIndex == 1 || DataManager.Instance.curLevelIndex == 6)
        {
            if (!OperationCamMov.Instance.isIn)
                return;

            // Example: a lowest ceof of 0.005 gives 0.995, which shows the hint.
            if (1 - ceof > 0.99f)
            {
                UIPlaying.Instance.adviceIndex = (int)UIPlaying.PlayGuideType.BloodClearFinish;
                if (UISBTutorial.Instance != null)
                    UISBTutorial.Instance.ShowAdvice((int)UIPlaying.PlayGuideType.Cell, true, 11,true);
            }
        }
    }


    public void ResetBloodParticle()
    {
        ceof = 1;
        for (int i = 0; i < particleList.Count; i++)
        {
            if (!particleList[i].enableEmission)
                continue;

            particleList[i].emissionRate = 10;
        }
    }
}
