/*
 * Fills a grid of profile cells with achievement types in sorted order, hides the cells for six
 * specific types, then repositions the grid. SortAchievement builds 1-based numbers that match
 * infoList positions. If every achievement value is zero it keeps that order; otherwise it sorts
 * with Compare. Cell i takes the i-th sorted number, so sortHelper needs at least as many entries
 * as profileCellList.
 */
using UnityEngine;
using System.Collections.Generic;
public class ProfileHornorManager : MonoBehaviour
{
    public ProfileCell[] profileCellList;
    List<int> sortHelper;
    // Use this for initialization
    void Start()
    {
        InitCellInfo();
    }

    void InitCellInfo()
    {
        SortAchievement();

        for (int i = 0; i < profileCellList.Length; i++ )
        {
            // The 1-based number is cast straight to AchievementType.
            profileCellList[i].SetInfo((AchievementMgr.AchievementType)sortHelper[i]);
            if (sortHelper[i] == (int)AchievementMgr.AchievementType.CTDiagnosis)
            {
                profileCellList[i].gameObject.SetActiveRecursively(false);
            }
            if (sortHelper[i] == (int)AchievementMgr.AchievementType.ProAnalyser)
            {
                profileCellList[i].gameObject.SetActiveRecursively(false);
            }
            if (sortHelper[i] == (int)AchievementMgr.AchievementType.WarmUp)
            {
                profileCellList[i].gameObject.SetActiveRecursively(false);
            }
            if (sortHelper[i] == (int)AchievementMgr.AchievementType.Trouble)
            {
                profileCellList[i].gameObject.SetActiveRecursively(false);
            }
            if (sortHelper[i] == (int)AchievementMgr.AchievementType.Disaster)
            {
                profileCellList[i].gameObject.SetActiveRecursively(false);
            }
            if (sortHelper[i] == (int)AchievementMgr.AchievementType.Fired)
            {
                profileCellList[i].gameObject.SetActiveRecursively(false);
            }
    }

        // Reposition runs after the loop so the grid sees each cell's final active state.
        UIGrid grid = transform.GetComponent<UIGrid>();
        grid.Reposition();

    }

    void SortAchievement()
    {
        bool isFirstPlay = true;

        sortHelper = new List<int>();
        for (int i = 0; i < AchievementMgr.Instance.infoList.Count; i++)
        {
            // The numbers are stored as i+1, and Compare subtracts one from each to index
            // infoList.
            sortHelper.Add(i+1);
        }

        for (int i = 0; i < AchievementMgr.Instance.infoList.Count; i++)
        {
            if (AchievementMgr.Instance.infoList[i].achieveVal != 0)
            {
                isFirstPlay = false;
                break;
            }
        }
        if (isFirstPlay)
        {
            return;
        }
        sortHelper.Sort(Compare);
        
    }

    /// <summary>
    /// Puts unearned achievements (not finished, or finished but not received) before earned ones.
    /// Among unearned ones, higher achieveVal/tarAchieveVal comes first. Two earned ones compare
    /// equal.
    /// </summary>
    static int Compare(int a, int b)
    {
        int result = 0;
        AchievementMgr.AchievementInfo aInfo = AchievementMgr.Instance.infoList[a - 1];
        AchievementMgr.AchievementInfo bInfo = AchievementMgr.Instance.infoList[b - 1];

        bool aHasGot = aInfo.IsFinished && AchievementMgr.Instance.IsReceived(aInfo.achieveType);
        bool bHasGot = bInfo.IsFinished && AchievementMgr.Instance.IsReceived(bInfo.achieveType);

        if (aHasGot && bHasGot)
        {
            return result;
        }
        else if (aHasGot && !bHasGot)
        {
            return 1;
        }
        else if (!aHasGot && bHasGot)
        {
            return -1;
        }

        // A zero tarAchieveVal gives an infinite ratio, or NaN when achieveVal is also zero.
        float aNum = aInfo.achieveVal * 1.0f / aInfo.tarAchieveVal;
        float bNum = bInfo.achieveVal * 1.0f / bInfo.tarAchieveVal;

        // For a at 3/10 and b at 5/10, 0.3 < 0.5 returns 1, so b comes first.
        if (aNum > bNum)
        {
            return -1;
        }
        else if (aNum < bNum)
        {
            return 1;
        }
        return result;

    }
}
