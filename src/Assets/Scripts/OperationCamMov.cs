/*
 * Moves the camera between an outside view and a top-down view inside the patient. CanMoveIn and
 * CanMoveOut set a target and start a timed blend. Update runs that blend; when it ends, it shows
 * the mask, calls the listener and runs the tutorial hooks. While the camera is still, one finger
 * pans it outside and two fingers zoom it toward lookPos inside. Other scripts can lock one- or
 * two-finger input, block moving in and out, and set the start angle for the next move-in or the
 * outside position to return to.
 */
using UnityEngine;

/// <summary>
/// 手术摄像机：俯视病人，推进到切开的伤口并退出；
/// 在外面时单指平移，在里面时双指缩放
/// </summary>
public class OperationCamMov : MonoBehaviour
{
    public enum ScenceName
    {
        Normal,
        CTRoom,
        BattlefiledHospital,
        AndroidScenceWithBed,
        GameScene1,
        Hot
    }

    public delegate void ScaleChangeDelegate(float ceof);

    /// <summary>
    /// Set in Awake, so other scripts' Start methods can already use it; a later instance replaces
    /// it.
    /// </summary>
    public static OperationCamMov Instance;

    public ScenceName curScence;
    public bool isIn;
    public bool isMoving;
    /// <summary>
    /// 手术区域周围的暗色遮罩，摄像机推进后显示
    /// </summary>
    public GameObject maskGo;
    /// <summary>
    /// 推进时视角绕自身轴旋转的角度，使伤口横在屏幕上
    /// </summary>
    public float moveInZAngle;
    public float movDuration = 1f;
    public float panSpeed = 0.05f;
    public float minScale = 0.5f;
    public float maxScale = 2f;

    public ScaleChangeDelegate OnScaleChange;
    public System.Action OnMovInFinishListener;
    public System.Action OnMovOutFinishListener;

    /// <summary>
    /// CanMoveOut returns to movOutPos and movOutAngle. They start as the camera's scene placement
    /// and are captured again at each move-in.
    /// </summary>
    Vector3 movOutPos;
    Vector3 movOutAngle;
    Vector3 startMovInAngle;
    /// <summary>
    /// True only between SetStartMovInAngle and the next CanMoveIn, which then starts from that
    /// angle instead of the current one.
    /// </summary>
    bool hasStartMovInAngle;
    Vector3 fromPos;
    Vector3 toPos;
    Vector3 fromAngle;
    Vector3 toAngle;
    Vector3 lookPos;
    float movTime;
    bool canMovBack = true;
    bool isFingerLocked;
    bool isTwoFingerLocked;
    /// <summary>
    /// Scale 1 means 14 units above lookPos, the distance CanMoveIn sets; it resets to 1 at each
    /// move-in.
    /// </summary>
    float scale = 1f;
    float lastFingerDis;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        movOutPos = transform.position;
        movOutAngle = transform.eulerAngles;
        // 教程Ex. 2：摄像机从胸腔里、要换的心脏上方开始（UIPlaying.PrepareTutorial 认为摄像机在里面）
        if (DataManager.Instance.curLevelIndex == -3)
        {
            // This is the same 14-unit height that CanMoveIn uses, so zooming from here works as
            // it does after a normal move-in.
            transform.position = SelectTool.Instance.heartTutorialGo.transform.position + Vector3.up * 14f;
            lookPos = SelectTool.Instance.heartTutorialGo.transform.position;
            isIn = true;
        }
        maskGo.active = isIn;
    }

    /// <summary>
    /// 推进到体内：移动到tarPos，即参照病人体内伤口对应点上方14处（见RetractorFunc、Expert的GetCamMovInTarPos），俯视该点
    /// </summary>
    public void CanMoveIn(Vector3 startPos, Vector3 tarPos, Vector3 midPos)
    {
        if (isIn || isMoving || !canMovBack)
        {
            return;
        }
        movOutPos = transform.position;
        movOutAngle = transform.eulerAngles;
        if (!hasStartMovInAngle)
        {
            startMovInAngle = movOutAngle;
        }
        // An angle set through SetStartMovInAngle applies to one move-in only.
        hasStartMovInAngle = false;
        lookPos = tarPos - Vector3.up * 14f;
        toPos = tarPos;
        // Looks straight down (pitch 90) with the yaw turned by moveInZAngle. For example, a start
        // yaw of 30 with moveInZAngle 90 ends at yaw 120.
        toAngle = new Vector3(90f, startMovInAngle.y + moveInZAngle, 0f);
        scale = 1f;
        StartMov(true);
        // Must come after StartMov, which sets fromAngle to the current angles; this replaces it
        // so the blend starts from startMovInAngle.
        fromAngle = startMovInAngle;
    }

    /// <summary>
    /// 退回到推进前的位置
    /// </summary>
    public void CanMoveOut()
    {
        if (!isIn || isMoving || !canMovBack)
        {
            return;
        }
        toPos = movOutPos;
        toAngle = movOutAngle;
        StartMov(false);
    }

    void StartMov(bool movIn)
    {
        fromPos = transform.position;
        fromAngle = transform.eulerAngles;
        movTime = 0f;
        isMoving = true;
        // isIn switches when the move starts, so during the move it already shows the target
        // state.
        isIn = movIn;
        // The mask stays hidden for the whole move; only a finished move-in shows it again.
        maskGo.active = false;
    }

    void Update()
    {
        if (isMoving)
        {
            UpdateMov();
            return;
        }
        if (Input.touchCount == 1 && !isFingerLocked && !isIn)
        {
            Pan(Input.GetTouch(0));
        }
        if (Input.touchCount == 2 && !isTwoFingerLocked && isIn)
        {
            Zoom(Input.GetTouch(0), Input.GetTouch(1));
        }
        else
        {
            // Clearing lastFingerDis whenever zoom is not running means the first frame of a new
            // pinch only records the distance, so the camera does not jump.
            lastFingerDis = 0f;
        }
    }

    void UpdateMov()
    {
        // movTime runs from 0 to 1. With movDuration 1 at 30 frames per second, it grows by about
        // 0.033 a frame and ends after about 30 frames.
        movTime += Time.deltaTime / movDuration;
        float t = Mathf.Clamp01(movTime);
        transform.position = Vector3.Lerp(fromPos, toPos, t);
        // LerpAngle takes the shorter way around on each axis; for example, from 350 to 10 it
        // turns 20 degrees, not 340.
        transform.eulerAngles = new Vector3(Mathf.LerpAngle(fromAngle.x, toAngle.x, t), Mathf.LerpAngle(fromAngle.y, toAngle.y, t), Mathf.LerpAngle(fromAngle.z, toAngle.z, t));
        if (t < 1f)
        {
            return;
        }
        isMoving = false;
        if (isIn)
        {
            SetMaskAvalaible();
            if (OnMovInFinishListener != null)
            {
                OnMovInFinishListener();
            }
            TutorialGetInFinish();
        }
        else
        {
            if (OnMovOutFinishListener != null)
            {
                OnMovOutFinishListener();
            }
            TutorialGetOutFinish();
        }
    }

    /// <summary>
    /// 教程Ex. 2：放好新心脏、摄像机退出胸腔后，护士让从工具箱选针缝合伤口
    /// </summary>
    void TutorialGetOutFinish()
    {
        if (DataManager.Instance.curLevelIndex != -3 || UITutorial.Instance == null || UITutorial.Instance.curTutorialStep != UITutorial.TutorialStep.SelectNeedle)
        {
            return;
        }
        UITutorial.Instance.ShowNurseLabel(UITutorial.LabelTextType.Suture);
        UIPlaying.Instance.arrowScript.gameObject.SetActiveRecursively(true);
        UITutorial.Instance.SetRightDragGesture(Vector3.zero, Vector3.right, UIPlaying.Instance.arrowScript.gameObject);
        UITutorial.Instance.ScrollToTool(ToolFunMgr.ToolType.Needle);
    }

    /// <summary>
    /// 教程Ex. 1：摄像机进入切开的病人后，护士称赞切口，点击护士结束关卡；
    /// 第1、2关：进入后提示体内的第一步，护士说下一句
    /// </summary>
    void TutorialGetInFinish()
    {
        if (DataManager.Instance.curLevelIndex >= 0 && DataManager.Instance.curLevelIndex < 2 && UIPlaying.Instance.needAdvice && UIPlaying.Instance.adviceIndex < UIPlaying.Instance.needIn)
        {
            UIPlaying.Instance.adviceIndex = UIPlaying.Instance.needIn;
            UISBTutorial.Instance.ShowAdvice();
        }
        if (DataManager.Instance.curLevelIndex != -4 || UITutorial.Instance == null)
        {
            return;
        }
        UITutorial.Instance.curTutorialStep = UITutorial.TutorialStep.GetInFinish;
        UITutorial.Instance.ShowNurseLabel(UITutorial.LabelTextType.FinishGetIn);
        UITutorial.Instance.backBtn.active = true;
    }

    /// <summary>
    /// 没有拿工具时，单指在病人身上移动视角
    /// </summary>
    void Pan(Touch touch)
    {
        if (touch.phase != TouchPhase.Moved || SelectTool.Instance.curTool != null || ToolFunMgr.IsOnUI(touch.position))
        {
            return;
        }
        // The drag maps onto the camera's right and up axes and is flattened to the horizontal, so
        // panning never changes height.
        Vector3 delta = transform.right * touch.deltaPosition.x + transform.up * touch.deltaPosition.y;
        delta.y = 0f;
        transform.position -= delta * panSpeed;
    }

    /// <summary>
    /// 双指张开或合拢，摄像机靠近或远离伤口
    /// </summary>
    void Zoom(Touch touch0, Touch touch1)
    {
        float dis = Vector3.Distance(touch0.position, touch1.position);
        if (lastFingerDis > 0f && dis > 0f)
        {
            // Fingers moving apart lower the scale. For example, with scale 1, a last distance of
            // 100 and a new one of 200, newScale is 0.5. The result is kept between minScale and
            // maxScale.
            float newScale = Mathf.Clamp(scale * lastFingerDis / dis, minScale, maxScale);
            // Scaling the offset from lookPos by newScale / scale keeps the direction to lookPos
            // and changes only the distance.
            transform.position = lookPos + (transform.position - lookPos) * (newScale / scale);
            scale = newScale;
            if (OnScaleChange != null)
            {
                OnScaleChange(scale);
            }
        }
        lastFingerDis = dis;
    }

    public void LockFinger()
    {
        isFingerLocked = true;
    }

    public void UnlockFinger()
    {
        isFingerLocked = false;
    }

    public void LockTwoFinger()
    {
        isTwoFingerLocked = true;
    }

    public void UnlockTwoFinger()
    {
        isTwoFingerLocked = false;
    }

    public void SetMaskAvalaible()
    {
        maskGo.active = true;
    }

    /// <summary>
    /// 摄像机是否可以推进和退出；自己控制摄像机的工具在使用时关闭它
    /// </summary>
    public void SetMovBackState(bool canMove)
    {
        canMovBack = canMove;
    }

    /// <summary>
    /// 下一次推进开始时的角度
    /// </summary>
    public void SetStartMovInAngle(Vector3 angle)
    {
        startMovInAngle = angle;
        hasStartMovInAngle = true;
    }

    /// <summary>
    /// 摄像机退出时回到的位置
    /// </summary>
    public void SetTarMovOutPos(Vector3 pos, bool apply)
    {
        // When apply is false, the call changes nothing.
        if (apply)
        {
            movOutPos = pos;
        }
    }
}
