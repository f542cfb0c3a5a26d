public class ToolInterface : UnityEngine.MonoBehaviour {
    protected UnityEngine.LayerMask toolOperateLayer;
    public virtual void ToolBegin() {
    }
    public virtual void ToolFunction() {
    }
    public virtual void ToolSelfFunction() {
    }
    protected virtual bool IsRightOperate() {
        return false;
    }
    protected virtual bool IsBadOperate() {
        return false;
    }
    protected virtual void RightOptPunish() {
    }
    protected virtual void WrongOptPunish() {
    }
    protected void AdvisedToolUsed() {
        UIPlaying playing = UIPlaying.Instance;
        if(playing.needAdvice && playing.adviceIndex < playing.toolAdviceList.Count && playing.toolAdviceList[playing.adviceIndex] == GetComponent<ToolFunMgr>().curType) {
            playing.ShowNextAdvice(false);
        }
    }
    protected void CheckOperate() {
        if(IsRightOperate()) {
            RightOptPunish();
        }
        else if(IsBadOperate()) {
            WrongOptPunish();
        }
    }
    protected UnityEngine.Ray ChangeRayFromCam1ToCam2(UnityEngine.Camera cam1, UnityEngine.Camera cam2, UnityEngine.Vector3 pos) {
        return cam2.ScreenPointToRay(cam1.WorldToScreenPoint(pos));
    }
}
