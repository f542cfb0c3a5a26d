/*
 * One expert step. Update runs _Update, then rechecks CheckIfDone, and calls ExpertOptFinish on
 * the Expert on every frame the check holds. Subclasses supply _Start, _Update and CheckIfDone,
 * and may override SetCameraPos, whose default moves the camera into the body, and OptFinish. The
 * helpers give the target area's centre, move the camera out, and stop all bleeding.
 */
using UnityEngine;

/// <summary>
/// 专家的一个步骤：Expert 按 ExpertStep.txt 生成，检查成立时步骤结束
/// </summary>
public abstract class ExpertBase
{
    protected Expert expert;

    protected bool isDone;

    public bool IsDone
    {
        get { return isDone; }
    }

    public ExpertBase(Expert exp)
    {
        expert = exp;
        // The abstract CheckIfDone runs here, before any subclass constructor body, so overrides
        // must not rely on what such a body sets; a step that is already done starts marked done.
        isDone = CheckIfDone();
    }

    public void Start()
    {
        _Start();
    }

    public void Update()
    {
        _Update();
        isDone = CheckIfDone();
        if (isDone)
        {
            expert.ExpertOptFinish();
        }
    }

    /// <summary>
    /// 步骤完成后的操作：显示该步骤已完成
    /// </summary>
    public virtual void OptFinish()
    {
        UIPlaying.Instance.SetCompletePercentLabel(1);
    }

    /// <summary>
    /// 步骤开始时摄像机的位置：进入病人体内（切口已被拉开）
    /// </summary>
    public virtual void SetCameraPos()
    {
        OperationCamMov camMov = OperationCamMov.Instance;
        // Does nothing while the camera is already in or still moving, so calling it again during
        // a move has no effect.
        if (camMov.isIn || camMov.isMoving)
        {
            return;
        }
        UIPlaying playing = UIPlaying.Instance;
        camMov.CanMoveIn(playing.camStartPos, playing.camTarPos, playing.camMidPos);
        playing.camMovBtnPlusSprite.gameObject.active = false;
        playing.isIn = true;
    }

    /// <summary>
    /// 步骤开始时专家的操作
    /// </summary>
    protected abstract void _Start();

    /// <summary>
    /// 专家每一帧的操作
    /// </summary>
    protected abstract void _Update();

    /// <summary>
    /// 该步骤是否已经完成（由玩家或专家）
    /// </summary>
    protected abstract bool CheckIfDone();

    /// <summary>
    /// 标准切口的位置（目标区域的中心）
    /// </summary>
    protected Vector3 GetWoundPos()
    {
        Vector3 startPos, endPos;
        SelectTool.Instance.GetTarAreaStartEndPos(out startPos, out endPos);
        // Midpoint of the two ends: start (0,0,0) and end (2,0,4) give (1,0,2).
        return (startPos + endPos) / 2;
    }

    /// <summary>
    /// 摄像机退出病人体内
    /// </summary>
    protected void SetCamPosOut()
    {
        OperationCamMov camMov = OperationCamMov.Instance;
        if (!camMov.isIn || camMov.isMoving)
        {
            return;
        }
        UIPlaying playing = UIPlaying.Instance;
        camMov.CanMoveOut();
        playing.camMovBtnPlusSprite.gameObject.active = true;
        playing.DisableCamMovBtn();
        playing.isIn = false;
    }

    /// <summary>
    /// 停止所有出血（器官出血和错误操作的出血）
    /// </summary>
    protected void StopAllBlood()
    {
        BloodParticleMgr.Instance.StopAllBlood();
    }
}
