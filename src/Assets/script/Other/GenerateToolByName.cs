/*
 * Keeps one surgical tool object's look and its selection button in step with game state. At Start
 * it clears its cached position in SelectTool's tool list and subscribes to SelectTool's "in" and
 * "out" events. A few frames later it applies the "out" state once. Each event uses the toolName
 * string to decide whether the tool is enabled; SetToolState then fades its renderers to alpha 1
 * or 0.3 and enables or disables the matching UIPlaying button by list index. UpdateEquipState
 * separately swaps premium and basic child models from DataManager's equip, count and used flags,
 * and equips the low variant when the premium one is unavailable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GenerateToolByName : MonoBehaviour
{
    /// <summary>
    /// Matched against the case labels in UpdateEquipState and both state switches; an unlisted
    /// name takes the default branch in the state methods and changes nothing in UpdateEquipState.
    /// </summary>
    public string toolName;

    /// <summary>
    /// Renderers whose materials receive the "_Alpha" float in SetToolRenderAlpha.
    /// </summary>
    public MeshRenderer[] renderGos;

    public ToolFunMgr.ToolType toolType;

    /// <summary>
    /// Position of this GameObject in SelectTool.Instance.toolList, or -1 until found; passed to
    /// UIPlaying as the button index.
    /// </summary>
    private int index;

    public bool oldEnableState;

    /// <summary>
    /// Last value given to SetToolState, read through IsEnabled; starts true.
    /// </summary>
    private bool isEnabled = true;

    void Awake()
    {
        isEnabled = true;
    }

    void Start()
    {
        // Reset so that FindIndexInToolList scans the list again.
        index = -1;
        // Each call adds another subscription of both handlers, so calling it twice would run each
        // handler twice per event.
        SetIfNeedChange();

        StartCoroutine(UpdateAfterStart());
    }

    IEnumerator UpdateAfterStart()
    {
        // The initial "out" state is applied only after four end-of-frame waits, not during Start
        // itself.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        SetCurToolStateIfOut();
    }

    /// <summary>
    /// 更新装备显示情况类
    /// </summary>
    public void UpdateEquipState()
    {
        switch (toolName)
        {
            case "Knife":
                // The premium knife counts as available when it is equipped and its stock is above
                // zero or it is already marked used; for example, equipped with count 0 and not
                // used goes to the else branch.
                if (DataManager.Instance.IsToolEquipped(DataManager.ShopToolType.Knife) && (DataManager.Instance.GetToolNum(DataManager.ShopToolType.Knife) > 0 || DataManager.Instance.IsToolUsed(DataManager.ShopToolType.Knife)))
                {
                    transform.Find("shoushudao_jin").gameObject.SetActiveRecursively(true);
                    transform.Find("shoushudao_bai").gameObject.SetActiveRecursively(false);
                }
                else
                {
                    //主刀过期，改装备一次性手术刀
                    DataManager.Instance.SetToolEquipped(DataManager.ShopToolType.LowKnife);
                    transform.Find("shoushudao_jin").gameObject.SetActiveRecursively(false);
                    transform.Find("shoushudao_bai").gameObject.SetActiveRecursively(true);
                }
                break;
            case "TweezersCutton":
                if (DataManager.Instance.IsToolEquipped(DataManager.ShopToolType.Tweezers) && (DataManager.Instance.GetToolNum(DataManager.ShopToolType.Tweezers) > 0 || DataManager.Instance.IsToolUsed(DataManager.ShopToolType.Tweezers)))
                {
                    transform.Find("niezi_lan").gameObject.SetActiveRecursively(true);
                    transform.Find("niezi_zhi").gameObject.SetActiveRecursively(false);
                }
                else
                {
                    // As with the knife, the basic variant is actually equipped in DataManager,
                    // not only shown.
                    DataManager.Instance.SetToolEquipped(DataManager.ShopToolType.LowTweezers);
                    transform.Find("niezi_lan").gameObject.SetActiveRecursively(false);
                    transform.Find("niezi_zhi").gameObject.SetActiveRecursively(true);
                }
                break;
            case "Bandage":
                if (DataManager.Instance.IsToolEquipped(DataManager.ShopToolType.Bandage) && (DataManager.Instance.GetToolNum(DataManager.ShopToolType.Bandage) > 0 || DataManager.Instance.IsToolUsed(DataManager.ShopToolType.Bandage)))
                {
                    transform.Find("blue").gameObject.SetActiveRecursively(true);
                    transform.Find("white").gameObject.SetActiveRecursively(false);
                }
                else
                {
                    DataManager.Instance.SetToolEquipped(DataManager.ShopToolType.LowBandage);
                    transform.Find("blue").gameObject.SetActiveRecursively(false);
                    transform.Find("white").gameObject.SetActiveRecursively(true);
                }
                break;
            case "Spray":
                if (DataManager.Instance.IsToolEquipped(DataManager.ShopToolType.Spray) && (DataManager.Instance.GetToolNum(DataManager.ShopToolType.Spray) > 0 || DataManager.Instance.IsToolUsed(DataManager.ShopToolType.Spray)))
                {
                    transform.Find("Blue").gameObject.SetActiveRecursively(true);
                    transform.Find("Gray").gameObject.SetActiveRecursively(false);
                }
                else
                {
                    DataManager.Instance.SetToolEquipped(DataManager.ShopToolType.LowSpray);
                    transform.Find("Blue").gameObject.SetActiveRecursively(false);
                    transform.Find("Gray").gameObject.SetActiveRecursively(true);
                }
                break;
            case "Syrine":
                if (DataManager.Instance.IsToolEquipped(DataManager.ShopToolType.NeedleA) && (DataManager.Instance.GetToolNum(DataManager.ShopToolType.NeedleA) > 0 || DataManager.Instance.IsToolUsed(DataManager.ShopToolType.NeedleA)))
                {
                    // On low-performance devices the equip flag still changes but the models are
                    // not swapped; these models sit under the first child.
                    if (!DataManager.Instance.IsLowPerformance)
                    {
                        transform.GetChild(0).Find("blue").gameObject.SetActiveRecursively(true);
                        transform.GetChild(0).Find("gray").gameObject.SetActiveRecursively(false);
                    }
                }
                else
                {
                    DataManager.Instance.SetToolEquipped(DataManager.ShopToolType.LowSyrine);
                    if (!DataManager.Instance.IsLowPerformance)
                    {
                        transform.GetChild(0).Find("blue").gameObject.SetActiveRecursively(false);
                        transform.GetChild(0).Find("gray").gameObject.SetActiveRecursively(true);
                    }
                }
                break;
        }
    }

    public void SetIfNeedChange()
    {
        SelectTool.Instance.SetStateIfIn += new SelectTool.ToolDelegate(SetCurToolStateIfIn);
        SelectTool.Instance.SetStateIfOut += new SelectTool.ToolDelegate(SetCurToolStateIfOut);
    }

    /// <summary>
    /// 查找自身在工具列表中的索引
    /// </summary>
    private void FindIndexInToolList()
    {
        // An index above zero is kept; at -1 or 0 the list is scanned again on each call, and if
        // nothing matches, index keeps its old value.
        if (index > 0 || SelectTool.Instance == null)
        {
            return;
        }
        for (int i = 0; i < SelectTool.Instance.toolList.Count; i++)
        {
            if (SelectTool.Instance.toolList[i] == gameObject)
            {
                index = i;
                break;
            }
        }
    }

    /// <summary>
    /// 设置工具渲染透明度，在 SetToolState 方法中调用
    /// </summary>
    private void SetToolRenderAlpha(float alpha)
    {
        if (renderGos == null)
        {
            return;
        }

        for (int i = 0; i < renderGos.Length; i++)
        {
            // With several materials each one gets the value; with one, the single material
            // property is used.
            if (renderGos[i].materials.Length > 1)
            {
                for (int j = 0; j < renderGos[i].materials.Length; j++)
                {
                    renderGos[i].materials[j].SetFloat("_Alpha", alpha);
                }
            }
            else
            {
                renderGos[i].material.SetFloat("_Alpha", alpha);
            }
        }
    }

    private void SetCurToolStateIfIn()
    {
        // An index below zero means this object is not in the tool list, so the state is left
        // unchanged.
        FindIndexInToolList();
        if (index < 0)
        {
            return;
        }
        // While a tool is "in", Retractor, Saw and zhuanlun1 are disabled, ChuChan is left as it
        // is, and every other name, organs included, is enabled.
        switch (toolName)
        {
            case "ChuChan":
                break;
            case "Retractor":
            case "Saw":
            case "zhuanlun1":
                SetToolState(false);
                break;
            case "ZZHeart":
            case "Stomach":
            case "Liver":
            case "KidneyLeft":
            case "KidneyRight":
            case "Brain":
                SetToolState(true);
                break;
            default:
                SetToolState(true);
                break;
        }
    }

    public bool IsEnabled
    {
        get
        {
            return isEnabled;
        }
    }

    public void SetToolState(bool enabled)
    {
        // Refreshes index before it is handed to UIPlaying.
        FindIndexInToolList();
        if (enabled)
        {
            SetToolRenderAlpha(1f);
            UIPlaying.Instance.EnableSelectToolBtn(index);
        }
        else
        {
            // A disabled tool stays visible at 30% alpha rather than being hidden.
            SetToolRenderAlpha(0.3f);
            UIPlaying.Instance.DisableSelectToolBtn(index);
        }
        // Recorded only after the visuals and button have been changed.
        isEnabled = enabled;
    }

    private void SetCurToolStateIfOut()
    {
        FindIndexInToolList();
        if (index < 0)
        {
            return;
        }

        // The "out" state reverses the "in" one: organs are disabled, while Retractor, Saw and any
        // unlisted name are enabled.
        switch (toolName)
        {
            case "ChuChan":
                break;
            case "Retractor":
                SetToolState(true);
                break;
            case "Saw":
                SetToolState(true);
                break;
            case "ZZHeart":
            case "Stomach":
            case "Liver":
            case "Brain":
            case "KidneyLeft":
            case "KidneyRight":
                SetToolState(false);
                break;
            case "zhuanlun1":
                // zhuanlun1 is enabled only when the ElecSaw count is above zero; with zero it
                // keeps its previous state, for example disabled from an earlier "in" event.
                if (DataManager.Instance.GetToolNum(DataManager.ShopToolType.ElecSaw) > 0)
                {
                    SetToolState(true);
                }
                break;
            default:
                SetToolState(true);
                break;
        }
    }
}
