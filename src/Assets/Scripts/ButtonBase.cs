/*
 * NGUI sends touch messages to ButtonMessageReceiver, which forwards them to the abstract Press,
 * Click and Drag. ButtonBase implements these: it checks isActive and a click lock, shrinks the
 * button while it is pressed, can play the button sound, and calls the delegates its owner has
 * set. Init stores the per-button options and clears the lock. Update counts the lock down by one
 * each frame.
 */
using UnityEngine;

/// <summary>
/// 接收NGUI发给被触摸物体的消息（OnPress、OnClick、OnDrag），
/// 由ButtonBase交给同名的委托
/// </summary>
public abstract class ButtonMessageReceiver : MonoBehaviour
{
    protected void OnPress(bool isPressed)
    {
        Press(isPressed);
    }

    protected void OnClick()
    {
        Click();
    }

    protected void OnDrag(Vector2 delta)
    {
        Drag(delta);
    }

    protected abstract void Press(bool isPressed);
    protected abstract void Click();
    protected abstract void Drag(Vector2 delta);
}

/// <summary>
/// 游戏的按钮：带碰撞体的控件；调用者设置OnClick / OnPress / OnDrag并调用Init
/// </summary>
public class ButtonBase : ButtonMessageReceiver
{
    public delegate void OperateButtonDelegate(ButtonBase btn);
    public delegate void DragButtonDelegate(ButtonBase btn, Vector2 delta);

    /// <summary>
    /// `new` hides the base class's OnClick, OnPress and OnDrag methods from code that uses
    /// ButtonBase; those base methods still forward into Click, Press and Drag.
    /// </summary>
    public new OperateButtonDelegate OnClick;
    public new OperateButtonDelegate OnPress;
    public new DragButtonDelegate OnDrag;

    public int index;
    /// <summary>
    /// 不可用的按钮不响应触摸（变灰的工具和摄像机按钮）
    /// </summary>
    public bool isActive = true;
    /// <summary>
    /// 手指按在按钮上
    /// </summary>
    public bool m_ButtonIsPressed;

    const float PressedScale = 0.9f;
    // 单击按钮点击后在这些帧内不再响应点击
    const int ClickLockFrames = 15;

    bool scaleOnPress;
    bool playSound;
    bool singleClick;

    /// <summary>
    /// releasedScale holds the scale from before the shrink. isScaled keeps a second press from
    /// shrinking again, so the release restores the exact original scale.
    /// </summary>
    Vector3 releasedScale;
    bool isScaled;
    int clickLock;

    /// <param name="scaleOnPress">按下时缩小（小图标按钮）</param>
    /// <param name="playSound">点击时播放按钮音效（不打开面板的按钮）</param>
    /// <param name="singleClick">忽略紧接着的第二次点击（加载场景、购买、教程步骤）</param>
    public void Init(bool scaleOnPress = false, bool playSound = false, bool singleClick = false)
    {
        this.scaleOnPress = scaleOnPress;
        this.playSound = playSound;
        this.singleClick = singleClick;
        clickLock = 0;
    }

    void Update()
    {
        if (clickLock > 0)
        {
            clickLock--;
        }
    }

    void OnDisable()
    {
        m_ButtonIsPressed = false;
        // Without this, a button disabled while held could stay shrunk and marked as pressed,
        // since it may get no release.
        SetPressedScale(false);
    }

    void SetPressedScale(bool pressed)
    {
        if (pressed && !isScaled)
        {
            releasedScale = transform.localScale;
            // For example, a scale of (1,1,1) becomes (0.9,0.9,0.9) and returns to (1,1,1) on
            // release.
            transform.localScale = releasedScale * PressedScale;
            isScaled = true;
        }
        else if (!pressed && isScaled)
        {
            transform.localScale = releasedScale;
            isScaled = false;
        }
    }

    protected override void Press(bool isPressed)
    {
        // An inactive button ignores a press but still handles a release, so a button made
        // inactive while held is let go.
        if (isPressed && !isActive)
        {
            return;
        }
        m_ButtonIsPressed = isPressed;
        if (scaleOnPress)
        {
            SetPressedScale(isPressed);
        }
        // OnPress is called only when the finger goes down, not when it is lifted.
        if (isPressed && OnPress != null)
        {
            OnPress(this);
        }
    }

    protected override void Click()
    {
        if (!isActive || clickLock > 0)
        {
            return;
        }
        if (singleClick)
        {
            // The lock is set before the handler runs, so further clicks are dropped until Update
            // has counted down 15 frames.
            clickLock = ClickLockFrames;
        }
        if (playSound && AudioManager.Instance != null)
        {
            AudioManager.Instance.PlaySound(AudioManager.AudioType.S_Button);
        }
        if (OnClick != null)
        {
            OnClick(this);
        }
    }

    protected override void Drag(Vector2 delta)
    {
        if (!isActive)
        {
            return;
        }
        if (OnDrag != null)
        {
            OnDrag(this, delta);
        }
    }
}
