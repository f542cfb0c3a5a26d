/// <summary>
/// Base for surgical tools. Subclasses override ToolBegin, ToolFunction and ToolSelfFunction.
/// CheckOperate runs the reward hook when IsRightOperate holds, otherwise the penalty hook when
/// IsBadOperate holds; both checks default to false, so the base does nothing. The helpers advance
/// the tool advice list when this tool is the advised one, test whether a touch is near a world
/// point, and turn a point seen by one camera into a ray from another.
/// </summary>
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
    protected bool IsTouchNear(UnityEngine.Vector3 worldPos) {
        UnityEngine.Vector3 screenPos = UnityEngine.Camera.mainCamera.WorldToScreenPoint(worldPos);
        screenPos.z = 0;
        // Near means within a fifth of the screen width in pixels; for example, 960 wide gives
        // 192. At least one touch must exist.
        return UnityEngine.Vector3.Distance(UnityEngine.Input.touches[0].position, screenPos) < UnityEngine.Screen.width / 5;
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
