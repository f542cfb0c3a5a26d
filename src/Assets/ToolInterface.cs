using UnityEngine;

/// <summary>
/// Base of the tool scripts: ToolFunMgr calls ToolBegin when the tool comes, ToolSelfFunction every frame and
/// ToolFunction while the player's touch works on the patient; CheckOperate judges an operation and punishes it
/// </summary>
public class ToolInterface : MonoBehaviour
{
    /// <summary>
    /// The layers the tool works on
    /// </summary>
    protected LayerMask toolOperateLayer;

    public virtual void ToolBegin()
    {
    }

    public virtual void ToolFunction()
    {
    }

    public virtual void ToolSelfFunction()
    {
    }

    protected virtual bool IsRightOperate()
    {
        return false;
    }

    protected virtual bool IsBadOperate()
    {
        return false;
    }

    /// <summary>
    /// What even a right operation costs the patient
    /// </summary>
    protected virtual void RightOptPunish()
    {
    }

    /// <summary>
    /// What a wrong operation costs the patient
    /// </summary>
    protected virtual void WrongOptPunish()
    {
    }

    /// <summary>
    /// The tool was used on the patient: if it is the one the nurse advises, she advises the next step
    /// </summary>
    protected void AdvisedToolUsed()
    {
        UIPlaying playing = UIPlaying.Instance;
        if (playing.needAdvice && playing.adviceIndex < playing.toolAdviceList.Count
            && playing.toolAdviceList[playing.adviceIndex] == GetComponent<ToolFunMgr>().curType)
        {
            playing.ShowNextAdvice(false);
        }
    }

    protected void CheckOperate()
    {
        if (IsRightOperate())
        {
            RightOptPunish();
        }
        else if (IsBadOperate())
        {
            WrongOptPunish();
        }
    }

    /// <summary>
    /// The ray through the point of cam1's view where pos is seen, in cam2's view
    /// </summary>
    protected Ray ChangeRayFromCam1ToCam2(Camera cam1, Camera cam2, Vector3 pos)
    {
        return cam2.ScreenPointToRay(cam1.WorldToScreenPoint(pos));
    }
}
