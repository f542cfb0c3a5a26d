/*
 * Keeps one manager alive across scenes. It builds UI panels from prefabs under the current
 * scene's UIRoot and tracks them in three layers: one main panel at depth 0, tutorial panels, and
 * a stack of popups. Update notices when a new scene's UIRoot appears and opens that scene's main
 * panel. Popup depths climb by two per panel, and PanelNum and FindPanel drop destroyed entries
 * before use. Scene changes go through the Loading scene, with the target index left in loadLevel.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 打开和关闭UI面板（预制体UIPanel/<type>），管理其深度，并通过Loading场景加载场景
/// </summary>
public class UIManager : MonoBehaviour
{
    public enum UIPanelType
    {
        MainTable,
        Playing,
        Tutorial,
        SBTutorial,
        LevelSelect,
        Shop,
        Energy,
        Cash,
        DailyBonus,
        Sale,
        Setting,
        Credits,
        PlayerProfile,
        Notice,
        Warning,
        Exit,
        Rating,
        Pause,
        GiveUpComfirm,
        Reborn,
        GameWin,
        GameFail,
        SBAdvice,
        SBConfirm
    }

    /// <summary>
    /// Set by the first instance to wake; later copies destroy themselves in Awake.
    /// </summary>
    public static UIManager Instance;

    // 按build顺序排列的场景
    static readonly string[] ScenceNames = { "FirstLoading", "MainUI", "Loading", "OperationScence", "CTRoom", "BattleFieldHospital", "ElevatorScence", "Ambulance" };
    /// <summary>
    /// Position of Loading in ScenceNames; Update treats any scene listed after it as a gameplay
    /// scene.
    /// </summary>
    const int LoadingScenceIndex = 2;

    const string PanelPath = "UIPanel/";
    const string DisablePanelName = "Disable";
    // 弹出面板的深度间隔为2：面板的滚动视图占用其深度+1
    const int PanelDepthStep = 2;

    /// <summary>
    /// 打开的弹出面板（不含主面板MainTable/Playing和教程），最后一个在最上面
    /// </summary>
    public List<UIPanelFunc> panelList = new List<UIPanelFunc>();

    /// <summary>
    /// Invoked only when a popup opens; main and tutorial panels do not fire it.
    /// </summary>
    public System.Action OnGeneratePanel;
    /// <summary>
    /// Invoked only when the panel closed by DisableUIPanel was a popup.
    /// </summary>
    public System.Action OnDisablePanel;

    /// <summary>
    /// Loading场景要加载的场景的build序号
    /// </summary>
    public int loadLevel;

    UIPanelFunc mainPanel; //MainTable或Playing
    List<UIPanelFunc> guideList = new List<UIPanelFunc>(); //Tutorial、SBTutorial
    UIPanel disablePanel; //全屏面板，屏蔽其深度以下的触摸
    UIRoot curRoot;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            // 再次进入MainUI：管理器已经存在
            Destroy(gameObject);
            return;
        }
        Instance = this;
        // The manager survives scene loads, so curRoot and the panel lists outlive the scene that
        // filled them.
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        // 新场景的UI已加载：打开该场景的主面板
        if (UIRoot.list.Count == 0 || UIRoot.list[0] == curRoot)
        {
            return;
        }
        // A new root means a scene has loaded. MainUI gets MainTable, and a scene listed after
        // Loading gets Playing. FirstLoading, Loading, or a name missing from ScenceNames (index
        // -1) gets no main panel.
        curRoot = UIRoot.list[0];
        string scence = Application.loadedLevelName;
        if (scence == "MainUI")
        {
            EnableUIPanel(UIPanelType.MainTable);
        }
        else if (System.Array.IndexOf(ScenceNames, scence) > LoadingScenceIndex)
        {
            EnableUIPanel(UIPanelType.Playing);
        }
    }

    public bool IsFirstPlay
    {
        get { return DataManager.Instance.IsFirstPlay; }
        set { DataManager.Instance.IsFirstPlay = value; }
    }

    public int PanelNum
    {
        get
        {
            // Destroyed panels compare equal to null in Unity, so this pruning keeps the count to
            // live popups.
            panelList.RemoveAll(p => p == null);
            return panelList.Count;
        }
    }

    public UIPanelType TopPanelType
    {
        get
        {
            if (PanelNum > 0)
            {
                return panelList[panelList.Count - 1].curPanelType;
            }
            // With no popup and no main panel, this reports MainTable.
            return mainPanel != null ? mainPanel.curPanelType : UIPanelType.MainTable;
        }
    }

    static bool IsMainPanel(UIPanelType type)
    {
        return type == UIPanelType.MainTable || type == UIPanelType.Playing;
    }

    static bool IsGuidePanel(UIPanelType type)
    {
        return type == UIPanelType.Tutorial || type == UIPanelType.SBTutorial;
    }

    /// <summary>
    /// Searches the main panel, then tutorials, then popups, and returns the first match;
    /// EnableUIPanel relies on this to keep one panel per type.
    /// </summary>
    UIPanelFunc FindPanel(UIPanelType type)
    {
        panelList.RemoveAll(p => p == null);
        guideList.RemoveAll(p => p == null);
        if (mainPanel != null && mainPanel.curPanelType == type)
        {
            return mainPanel;
        }
        foreach (UIPanelFunc panel in guideList)
        {
            if (panel.curPanelType == type)
                return panel;
        }
        foreach (UIPanelFunc panel in panelList)
        {
            if (panel.curPanelType == type)
                return panel;
        }
        return null;
    }

    /// <summary>
    /// 最上层弹出面板的深度，没有弹出面板时为主面板的深度
    /// </summary>
    int TopDepth
    {
        get
        {
            if (PanelNum > 0)
            {
                return panelList[panelList.Count - 1].Depth;
            }
            return mainPanel != null ? mainPanel.Depth : 0;
        }
    }

    GameObject CreateUnderRoot(string name)
    {
        // The prefab must exist at Resources path UIPanel/<name>, and at least one UIRoot must be
        // live.
        GameObject go = Instantiate(Resources.Load(PanelPath + name)) as GameObject;
        go.name = name;
        Transform t = go.transform;
        Vector3 pos = t.localPosition;
        // Local position and scale are saved before reparenting and restored after it, because
        // assigning parent keeps the world transform and the root is scaled.
        Vector3 scale = t.localScale;
        t.parent = UIRoot.list[0].transform;
        t.localPosition = pos;
        t.localScale = scale;
        return go;
    }

    public void EnableUIPanel(UIPanelType type)
    {
        if (FindPanel(type) != null)
        {
            return;
        }
        // The prefab name is the enum name, so GameWin loads UIPanel/GameWin.
        UIPanelFunc panel = CreateUnderRoot(type.ToString()).GetComponent<UIPanelFunc>();
        panel.curPanelType = type;

        if (IsMainPanel(type))
        {
            mainPanel = panel;
            panel.Depth = 0;
        }
        else if (IsGuidePanel(type))
        {
            // 教程在主面板之上、弹出面板之下；需要时自己提高深度
            panel.Depth = TopDepth + 1;
            guideList.Add(panel);
        }
        else
        {
            // Example: the main panel is at 0, the first popup at 2 and the second at 4. A
            // tutorial opened after them sits at 5, because TopDepth ignores tutorials.
            panel.Depth = TopDepth + PanelDepthStep;
            panelList.Add(panel);
            if (OnGeneratePanel != null)
            {
                OnGeneratePanel();
            }
        }
    }

    public void DisableUIPanel(UIPanelType type)
    {
        UIPanelFunc panel = FindPanel(type);
        if (panel == null)
        {
            return;
        }
        // Remove returns true only for a popup, and that decides whether OnDisablePanel fires.
        bool isPopup = panelList.Remove(panel);
        guideList.Remove(panel);
        if (panel == mainPanel)
        {
            mainPanel = null;
        }
        Destroy(panel.gameObject);
        if (isPopup && OnDisablePanel != null)
        {
            OnDisablePanel();
        }
    }

    public int GetPanelDepth(UIPanelType type)
    {
        UIPanelFunc panel = FindPanel(type);
        // -1 means no panel of that type is open.
        return panel != null ? panel.Depth : -1;
    }

    /// <summary>
    /// 屏蔽该深度以下面板的触摸（负数不屏蔽）
    /// </summary>
    public void SetDisableDepth(int depth)
    {
        if (disablePanel == null)
        {
            // The panel is created on first use and then reused; ClearAllUIPanel destroys it, so
            // the next call builds a new one.
            disablePanel = CreateUnderRoot(DisablePanelName).GetComponent<UIPanel>();
        }
        disablePanel.depth = depth;
    }

    public void ClearAllUIPanel()
    {
        foreach (UIPanelFunc panel in panelList)
        {
            if (panel != null)
                Destroy(panel.gameObject);
        }
        foreach (UIPanelFunc panel in guideList)
        {
            if (panel != null)
                Destroy(panel.gameObject);
        }
        if (mainPanel != null)
        {
            Destroy(mainPanel.gameObject);
        }
        if (disablePanel != null)
        {
            Destroy(disablePanel.gameObject);
        }
        // The lists and references are emptied after the destroys, so FindPanel and TopDepth start
        // from nothing.
        panelList.Clear();
        guideList.Clear();
        mainPanel = null;
        disablePanel = null;
    }

    /// <summary>
    /// 通过Loading场景加载场景
    /// </summary>
    public void LoadScence(string sceneName)
    {
        // A name missing from ScenceNames stores -1, but the Loading scene is still loaded.
        loadLevel = System.Array.IndexOf(ScenceNames, sceneName);
        Application.LoadLevelAsync(ScenceNames[LoadingScenceIndex]);
    }
}
