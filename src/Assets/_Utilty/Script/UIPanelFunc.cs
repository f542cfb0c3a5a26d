/*
 * Base behaviour for UI panels: Unity's Awake, Start and Update call the virtual hooks PanelAwake,
 * PanelStart and PanelUpdate, so subclasses override those instead of the Unity messages. Start
 * first stretches the panel horizontally to fit the screen aspect. Update closes the panel through
 * UIManager when Escape is released while this panel counts as the front one.
 */
using UnityEngine;

public class UIPanelFunc : MonoBehaviour 
{
    public UIManager.UIPanelType curPanelType;

    UIPanel curPanelScript;
    /// <summary>
    /// Looks up the sibling UIPanel lazily and caches it. Reads give -1 when there is none, and
    /// writes are then dropped without calling OnPanelDepthSet.
    /// </summary>
    public int Depth
    {
        get
        {
            if (curPanelScript == null)
            {
                curPanelScript = transform.GetComponent<UIPanel>();
            }
            return curPanelScript == null ? -1 : curPanelScript.depth;
        } 
        set
        {
            if (curPanelScript == null)
            {
                curPanelScript = transform.GetComponent<UIPanel>();
            }
            if (curPanelScript != null)
            {
                curPanelScript.depth = value;
                OnPanelDepthSet();
            }
        }
    }

    protected virtual void OnPanelDepthSet()
    { 

    }

    void Awake()
    {
        PanelAwake();
    }

    protected virtual void PanelAwake()
    {

    }

    void Start()
    {
        PanelScreenAdapt(gameObject);
        PanelStart();
    }

    protected virtual void PanelStart()
    {

    }


    /// <summary>
    /// Scales x by the screen aspect divided by 0.6 and leaves y and z at 1. A 1080 by 1920 screen
    /// gives 0.5625 / 0.6 = 0.9375.
    /// </summary>
    protected void PanelScreenAdapt(GameObject obj)
    {
        float curScreenRatio = Screen.width * 1.0f / Screen.height;
        float maxScreenRatio = 0.6f;

        obj.transform.localScale = new Vector3(curScreenRatio / maxScreenRatio, 1.0f, 1.0f);
    }
 
    protected virtual void InitAllButton()
    {

    }

    /// <summary>
    /// Reuses an existing ButtonBase, so calling this again on the same object does not add a
    /// second component.
    /// </summary>
    public static ButtonBase InitSingleButton(GameObject obj)
    {
        ButtonBase result = obj.GetComponent<ButtonBase>();
        if (result == null)
        {
            result = obj.AddComponent<ButtonBase>();
        }
        return result;
    }

    protected bool IsTouch()
    {
        return true;
    }
    
    protected virtual void OnEscapeKeyBtnClick()
    {
        UIManager.Instance.DisableUIPanel(curPanelType);
    }

    /// <summary>
    /// MainTable and Playing react only when UIManager reports no open panels; every other panel
    /// reacts only while it is the top panel.
    /// </summary>
    private bool CheckIfMainUILeft()
    {
        if (curPanelType == UIManager.UIPanelType.MainTable || curPanelType == UIManager.UIPanelType.Playing)
        {
            return UIManager.Instance.PanelNum == 0;
        }
        return UIManager.Instance.TopPanelType == curPanelType;
    }

    void Update()
    {
        if(GetEscapeKey() && CheckIfMainUILeft() && !UIManager.Instance.IsFirstPlay)
        {
            OnEscapeKeyBtnClick();
        }
        PanelUpdate();
    }

    protected virtual void PanelUpdate()
    {
    }

    protected bool GetEscapeKey()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyUp(KeyCode.Escape))
                return true;
        }
        else
        {
            if (Input.GetKeyUp(KeyCode.Escape))
                return true;
        }
        return false;
    }

    /// <summary>
    /// With no object given, this tweens the first child. It returns with no effect if there is no
    /// child or the target lacks a TweenScale, and otherwise pops the target from 0.8 to full size.
    /// </summary>
    protected virtual void StartTweenScale(float duration = 0.2f, GameObject obj = null)
    {
        if (obj == null)
        {
            if (transform.childCount == 0)
            {
                return;
            }
            obj = transform.GetChild(0).gameObject;
        }
        TweenScale tweenScale = obj.GetComponent<TweenScale>();
        if (tweenScale == null)
        {
            return;
        }
        tweenScale.from = Vector3.one * 0.8f;
        tweenScale.to = Vector3.one;
        tweenScale.duration = duration;
        tweenScale.ResetToBeginning();
        tweenScale.PlayForward();
        // Invoke finds PlaySound by its name string, so renaming that method means this call no
        // longer reaches it.
        Invoke("PlaySound", 0.1f);
    }

    private void PlaySound()
    {
    }
}
