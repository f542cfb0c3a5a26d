using UnityEngine;

/// <summary>
/// The operation camera: looks down on the patient, moves in to an opened wound and out again,
/// pans with one finger while out and zooms with two while in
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

    public static OperationCamMov Instance;

    public ScenceName curScence;
    public bool isIn;
    public bool isMoving;
    /// <summary>
    /// Dark mask around the operation area, shown while the camera is in
    /// </summary>
    public GameObject maskGo;
    /// <summary>
    /// Turn of the view about its axis when it moves in, so that the wound lies across the screen
    /// </summary>
    public float moveInZAngle;
    public float movDuration = 1f;
    public float panSpeed = 0.05f;
    public float minScale = 0.5f;
    public float maxScale = 2f;

    public ScaleChangeDelegate OnScaleChange;
    public System.Action OnMovInFinishListener;
    public System.Action OnMovOutFinishListener;

    Vector3 movOutPos;
    Vector3 movOutAngle;
    Vector3 fromPos;
    Vector3 toPos;
    Vector3 fromAngle;
    Vector3 toAngle;
    Vector3 lookPos;
    float movTime;
    bool canMovBack = true;
    bool isFingerLocked;
    bool isTwoFingerLocked;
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
        if (maskGo != null)
        {
            maskGo.active = isIn;
        }
    }

    /// <summary>
    /// Moves in to tarPos: over the inside of the reference body, 14 above the point that the opened wound (midPos, on
    /// the patient) maps to there (RetractorFunc, Expert), looking down on that point
    /// </summary>
    public void CanMoveIn(Vector3 startPos, Vector3 tarPos, Vector3 midPos)
    {
        if (isIn || isMoving || !canMovBack)
        {
            return;
        }
        movOutPos = transform.position;
        movOutAngle = transform.eulerAngles;
        lookPos = tarPos - Vector3.up * 14f;
        toPos = tarPos;
        toAngle = new Vector3(90f, movOutAngle.y + moveInZAngle, 0f);
        scale = 1f;
        StartMov(true);
    }

    /// <summary>
    /// Moves back out to where the camera came in from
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
        isIn = movIn;
        if (maskGo != null)
        {
            maskGo.active = false;
        }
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
            lastFingerDis = 0f;
        }
    }

    void UpdateMov()
    {
        movTime += Time.deltaTime / movDuration;
        float t = Mathf.Clamp01(movTime);
        transform.position = Vector3.Lerp(fromPos, toPos, t);
        transform.eulerAngles = new Vector3(Mathf.Lerp(fromAngle.x, toAngle.x, t), Mathf.Lerp(fromAngle.y, toAngle.y, t), Mathf.Lerp(fromAngle.z, toAngle.z, t));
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
        else if (OnMovOutFinishListener != null)
        {
            OnMovOutFinishListener();
        }
    }

    /// <summary>
    /// Ex. 1 ends once the camera is in the opened patient: the nurse praises the open cut, and a tap on her ends the level
    /// </summary>
    void TutorialGetInFinish()
    {
        if (DataManager.Instance.curLevelIndex != -4 || UITutorial.Instance == null)
        {
            return;
        }
        UITutorial.Instance.curTutorialStep = UITutorial.TutorialStep.GetInFinish;
        UITutorial.Instance.ShowNurseLabel(UITutorial.LabelTextType.FinishGetIn);
        UITutorial.Instance.backBtn.active = true;
    }

    /// <summary>
    /// One finger on the patient with no tool in hand moves the view over him
    /// </summary>
    void Pan(Touch touch)
    {
        if (touch.phase != TouchPhase.Moved || SelectTool.Instance == null || SelectTool.Instance.curTool != null || ToolFunMgr.IsOnUI(touch.position))
        {
            return;
        }
        Vector3 delta = transform.right * touch.deltaPosition.x + transform.up * touch.deltaPosition.y;
        delta.y = 0f;
        transform.position -= delta * panSpeed;
    }

    /// <summary>
    /// Two fingers apart or together bring the camera nearer to or farther from the wound
    /// </summary>
    void Zoom(Touch touch0, Touch touch1)
    {
        float dis = Vector3.Distance(touch0.position, touch1.position);
        if (lastFingerDis > 0f && dis > 0f)
        {
            float newScale = Mathf.Clamp(scale * lastFingerDis / dis, minScale, maxScale);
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
        if (maskGo != null)
        {
            maskGo.active = true;
        }
    }

    /// <summary>
    /// Whether the camera may move in and out; a tool that sets the camera itself turns it off meanwhile
    /// </summary>
    public void SetMovBackState(bool b)
    {
        canMovBack = b;
    }

    public void SetStartMovInAngle(Vector3 angle)
    {
        movOutAngle = angle;
    }

    /// <summary>
    /// Where the camera goes back to when it moves out
    /// </summary>
    public void SetTarMovOutPos(Vector3 pos, bool b)
    {
        if (b)
        {
            movOutPos = pos;
        }
    }
}
