/*
 * Runs the tool script that sits on the same held-tool object. Start looks up the ToolInterface
 * component and calls ToolBegin. Each frame, Update calls ToolFunction only while the current
 * touch began off the UI and no popup panel is open. It then calls ToolSelfFunction whether or not
 * ToolFunction ran. The static IsOnUI ray test is also used by ToolMove, and GetToolNameByType
 * maps a tool type to a name string.
 */
using UnityEngine;

/// <summary>
/// 每个工具预制体上：工具在手上时驱动其工具脚本（由SelectTool启用）
/// </summary>
public class ToolFunMgr : MonoBehaviour
{
    // 与UIPlaying.OperateDescriptin编号相同：TutorialStep.txt和TutorialDescription.txt对照读取
    public enum ToolType
    {
        Tweezers = 1,
        Knife = 2,
        Retractor = 3,
        Lazer = 4,
        Syrine = 5,
        Spray = 6,
        Needle = 7,
        Bandage = 8,
        Hammer = 9,
        AED = 10,
        Adrenaline = 11,
        PowerSaw = 12,
        Drill = 13,
        Saw = 14,
        BloodBag = 15,
        SuperStypic = 16,
        Expert = 17,
        FingerAdvice = 18,
        Heart = 19
    }

    public ToolType curType;

    ToolInterface toolScript;
    /// <summary>
    /// 当前触摸开始于UI按钮上，而不是病人身上
    /// </summary>
    bool isTouchOnUI;

    void Start()
    {
        // The component is looked up only here; if the object has no ToolInterface, Update returns
        // at once on every frame.
        toolScript = GetComponent<ToolInterface>();
        if (toolScript != null)
        {
            toolScript.ToolBegin();
        }
    }

    void Update()
    {
        if (toolScript == null)
        {
            return;
        }
        // The on-UI decision is made only when a touch begins and is kept until the next touch
        // begins. A drag that starts on a button never drives the tool, even after it moves onto
        // the patient.
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
        {
            isTouchOnUI = IsOnUI(Input.GetTouch(0).position);
        }
        // PanelNum counts open popups only, so the main panel and tutorials do not block the tool.
        if (!isTouchOnUI && UIManager.Instance.PanelNum == 0)
        {
            toolScript.ToolFunction();
        }
        // 在ToolFunction之后：工具在这里保存上一帧的状态，供下一次ToolFunction使用（HeartTool的lastCanToolUsed）
        toolScript.ToolSelfFunction();
    }

    /// <summary>
    /// 该位置的触摸是否落在UI按钮上，而不是后面的手术区域
    /// </summary>
    public static bool IsOnUI(Vector2 screenPos)
    {
        Camera uiCam = UICamera.mainCamera;
        if (uiCam == null)
        {
            return false;
        }
        // The ray covers the UI camera's whole depth range and hits any collider on the layers
        // that camera renders.
        RaycastHit[] hits = Physics.RaycastAll(uiCam.ScreenPointToRay(screenPos), uiCam.farClipPlane - uiCam.nearClipPlane, uiCam.cullingMask);
        for (int i = 0; i < hits.Length; i++)
        {
            // Any hit other than the tool-used button counts as UI, so a touch on that button
            // still reaches the tool. With no UIPlaying instance, every hit counts as UI.
            if (UIPlaying.Instance == null || hits[i].transform.gameObject != UIPlaying.Instance.toolUsedBtn)
            {
                return true;
            }
        }
        return false;
    }

    public static string GetToolNameByType(ToolType type)
    {
        switch (type)
        {
            case ToolType.Tweezers:
                return "TweezersCutton";
            case ToolType.Knife:
                return "Knife";
            case ToolType.Retractor:
                return "Retractor";
            case ToolType.Lazer:
                return "jiguang";
            case ToolType.Syrine:
                return "Syrine";
            case ToolType.Spray:
                return "Spray";
            case ToolType.Needle:
                return "zhen";
            case ToolType.Bandage:
                return "Bandage";
            case ToolType.Hammer:
                return "Hammer";
            case ToolType.AED:
                return "ChuChan";
            case ToolType.Adrenaline:
                return "Adrenaline";
            case ToolType.PowerSaw:
                return "zhuanlun1";
            case ToolType.Drill:
                return "Drill";
            case ToolType.Saw:
                return "Saw";
            case ToolType.BloodBag:
                return "BloodBag";
            case ToolType.SuperStypic:
                return "SuperStypic";
            case ToolType.Expert:
                return "Expert";
            case ToolType.FingerAdvice:
                return "Finger";
            case ToolType.Heart:
                return "ZZHeart";
        }
        // Reached for a value outside the enum, such as (ToolType)0, which yields an empty name.
        return string.Empty;
    }
}
