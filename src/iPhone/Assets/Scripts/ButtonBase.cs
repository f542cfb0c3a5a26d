using UnityEngine;

/// <summary>
/// Receives NGUI's touch messages (OnPress, OnClick, OnDrag, sent by name to the touched object).
/// ButtonBase hands them to its delegates, which carry the same names.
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
/// The game's button: a widget with a collider; callers set OnClick / OnPress / OnDrag and call Init
/// </summary>
public class ButtonBase : ButtonMessageReceiver
{
    public delegate void OperateButtonDelegate(ButtonBase btn);
    public delegate void DragButtonDelegate(ButtonBase btn, Vector2 delta);

    public new OperateButtonDelegate OnClick;
    public new OperateButtonDelegate OnPress;
    public new DragButtonDelegate OnDrag;

    public int index;
    /// <summary>
    /// An inactive button ignores touches (greyed-out tool and camera buttons)
    /// </summary>
    public bool isActive = true;
    /// <summary>
    /// The finger is down on the button
    /// </summary>
    public bool m_ButtonIsPressed;

    const float PressedScale = 0.9f;
    // A single-click button ignores clicks for this many frames after one
    const int ClickLockFrames = 15;

    bool scaleOnPress;
    bool playSound;
    bool singleClick;

    Vector3 releasedScale;
    bool isScaled;
    int clickLock;

    /// <param name="scaleOnPress">shrinks while pressed (small icon buttons)</param>
    /// <param name="playSound">plays the button sound on click (buttons that don't open a panel)</param>
    /// <param name="singleClick">a quick second click is ignored (scene loads, purchases, tutorial steps)</param>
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
        SetPressedScale(false);
    }

    void SetPressedScale(bool pressed)
    {
        if (pressed && !isScaled)
        {
            releasedScale = transform.localScale;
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
        if (isPressed && !isActive)
        {
            return;
        }
        m_ButtonIsPressed = isPressed;
        if (scaleOnPress)
        {
            SetPressedScale(isPressed);
        }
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
