/*
 * A single touch that begins on the bed, and not on the UI, pushes the bed along the line from
 * startPos to endPos. Each move projects the finger's world movement onto that line and moves the
 * bed forward only. Once the game has started, it also feeds the speed to UIPlaying's slider and
 * marks the CT game failed when the speed leaves the target area. When the bed reaches endPos, the
 * game is stopped and finished, and from then on Update only waits. Outside the tutorial, it loads
 * OperationScence once the profile panel is closed; in the tutorial, it resets the bed when the
 * step returns to CTBegin.
 */
using UnityEngine;

/// <summary>
/// CT床：手指按住床从起点推到CT机里（教程CTBegin的手势），推的速度显示在UIPlaying的CT游戏进度条上，
/// 速度出了红区（太快或太慢）CT失败；推到底CT结束，病历显示CT结果，关上病历后病人被送进手术室
/// </summary>
public class CTBed : MonoBehaviour
{
    /// <summary>
    /// 床的起点和推到CT机里的终点
    /// </summary>
    public Vector3 startPos = new Vector3(5.03f, 5.6f, 18.1f);
    public Vector3 endPos = new Vector3(5.03f, 5.6f, 7.4f);
    /// <summary>
    /// 进度条满格时的推床速度（每秒）
    /// </summary>
    public float maxSpeed = 16f;

    /// <summary>
    /// isPushing means the current touch began on the bed; isGameStart means StartCTBedGame has
    /// been called; isFinish means the bed reached endPos; isLoading means the scene load was
    /// requested.
    /// </summary>
    private bool isPushing;
    private bool isGameStart;
    private bool isFinish;
    private bool isLoading;

    /// <summary>
    /// CT教程（Ex. 3）中
    /// </summary>
    bool IsTutorial
    {
        get
        {
            return DataManager.Instance.curLevelIndex < 0 && UITutorial.Instance != null;
        }
    }

    void Start()
    {
        transform.position = startPos;
        // 推床时摄像机不跟着手指移动
        OperationCamMov.Instance.LockFinger();
    }

    void Update()
    {
        if (isFinish)
        {
            WaitForCase();
            return;
        }
        // With no fingers or with two or more, the push state is left as it is, so a later
        // single-touch Ended can still end it.
        if (Input.touchCount != 1)
        {
            return;
        }
        Touch touch = Input.GetTouch(0);
        if (touch.phase == TouchPhase.Began)
        {
            RaycastHit hit;
            // The press counts only if the ray from the main camera hits this object's own
            // transform; a hit on a child object gives a different transform and does not count.
            isPushing = !ToolFunMgr.IsOnUI(touch.position) && Physics.Raycast(Camera.mainCamera.ScreenPointToRay(touch.position), out hit)
                && hit.transform == transform;
            if (isPushing)
            {
                OnPushStart();
            }
        }
        else if (touch.phase == TouchPhase.Moved && isPushing)
        {
            PushBed(touch);
        }
        else if (touch.phase == TouchPhase.Ended && isPushing)
        {
            isPushing = false;
            OnPushEnd();
        }
    }

    /// <summary>
    /// 开始推床：教程中进入PushBed步骤，否则CT游戏开始
    /// </summary>
    void OnPushStart()
    {
        if (IsTutorial)
        {
            if (UITutorial.Instance.curTutorialStep == UITutorial.TutorialStep.CTBegin)
            {
                UITutorial.Instance.HideGesture();
                UITutorial.Instance.curTutorialStep = UITutorial.TutorialStep.PushBed;
            }
            // In the tutorial, pressing never starts the game; it starts on the first release, in
            // OnPushEnd.
            return;
        }
        StartGame();
    }

    /// <summary>
    /// 教程中第一次推床后CT机启动，护士讲CT游戏的规则
    /// </summary>
    void OnPushEnd()
    {
        // Only the first release during the PushBed step gets past this check; later tutorial
        // releases return here.
        if (!IsTutorial || UITutorial.Instance.curTutorialStep != UITutorial.TutorialStep.PushBed)
        {
            return;
        }
        UITutorial.Instance.curTutorialStep = UITutorial.TutorialStep.CTStart;
        UITutorial.Instance.ShowNurseLabel(UITutorial.LabelTextType.CTStart);
        UITutorial.Instance.backBtn.active = true;
        UIPlaying.Instance.SinglePauseTimer();
        AudioManager.Instance.PlaySound(AudioManager.AudioType.S_CTStart);
        StartGame();
    }

    void StartGame()
    {
        // The guard keeps StartCTBedGame from being called again until WaitForCase clears the flag
        // in a tutorial retry.
        if (isGameStart)
        {
            return;
        }
        isGameStart = true;
        UIPlaying.Instance.StartCTBedGame();
    }

    /// <summary>
    /// 床跟着手指向CT机移动，速度不在红区里CT失败
    /// </summary>
    void PushBed(Touch touch)
    {
        // Both finger positions are unprojected at the bed's own screen depth, so the movement is
        // measured in the bed's plane.
        float depth = Camera.mainCamera.WorldToScreenPoint(transform.position).z;
        Vector3 from = Camera.mainCamera.ScreenToWorldPoint(new Vector3(touch.position.x - touch.deltaPosition.x, touch.position.y - touch.deltaPosition.y, depth));
        Vector3 to = Camera.mainCamera.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, depth));
        Vector3 dir = (endPos - startPos).normalized;
        // A backward movement gives a negative dis, which the clamp below turns into no movement;
        // the clamp's upper bound stops the bed exactly at endPos. For example, with 0.5 left and
        // dis 2, the bed moves 0.5.
        float dis = Vector3.Dot(to - from, dir);
        transform.position += dir * Mathf.Clamp(dis, 0f, Vector3.Distance(transform.position, endPos));

        if (!isGameStart)
        {
            return;
        }
        UIPlaying playing = UIPlaying.Instance;
        // The raw, unclamped dis is used. Moving 0.8 in a 1/30-second frame gives 24 per second,
        // and 24 / 16 sets the slider to 1.5.
        playing.SetBedSpeedSlider(dis / Time.deltaTime / maxSpeed);
        // The filled end of the bar, measured from the bar's centre (fillAmount × width − width /
        // 2), fails the game when it is at least CTGameTarAreaHeight away from the target area's x
        // position.
        if (Mathf.Abs(playing.bedSpeedSlider.fillAmount * playing.bedSpeedSprite.width - playing.CTGameTarArea.transform.localPosition.x - playing.bedSpeedSprite.width / 2) >= playing.CTGameTarAreaHeight)
        {
            // Within this file, the flag is cleared only by the tutorial retry in WaitForCase.
            playing.b_CTBedGameFail = true;
        }
        // The clamp above can land the bed exactly on endPos, so this 0.01 test is reached.
        if (Vector3.Distance(transform.position, endPos) < 0.01f)
        {
            isFinish = true;
            isPushing = false;
            AudioManager.Instance.PlaySound(AudioManager.AudioType.S_CTMachine);
            playing.StopCTBedGame();
            playing.CTBedGameFinish();
        }
    }

    /// <summary>
    /// CT结果在病历里：关上病历后病人送进手术室（教程中由护士送）；教程中CT失败再试时床回到起点
    /// </summary>
    void WaitForCase()
    {
        if (IsTutorial)
        {
            if (UITutorial.Instance.curTutorialStep == UITutorial.TutorialStep.CTBegin)
            {
                // Clearing isFinish lets Update handle touches again, and clearing isGameStart
                // lets the next release start a new game.
                transform.position = startPos;
                isFinish = false;
                isGameStart = false;
                UIPlaying.Instance.b_CTBedGameFail = false;
            }
            return;
        }
        // isLoading prevents a second LoadScence call on the frames that follow.
        if (!isLoading && !UIPlaying.Instance.profile.active)
        {
            isLoading = true;
            UIManager.Instance.LoadScence("OperationScence");
        }
    }
}
