/// <summary>
/// Lets the player drop a heart object where a single touch is released. While the finger is down,
/// ToolFunction parks heartGO at (100,100,100) with gravity off. On release it places the heart
/// along the touch ray in front of the main camera and lets it fall. The release counts only if
/// CanToolUsed was true at the previous ToolSelfFunction, which copies that flag into
/// lastCanToolUsed. When force is set, ToolSelfFunction instead performs a one-shot drop straight
/// ahead of the camera.
/// </summary>
public class HeartTool : ToolInterface {
    public UnityEngine.GameObject heartGO;
    private bool lastCanToolUsed;
    public bool force;
    public HeartTool() {
    }
    public override void ToolBegin() {
        // The flag stays false until ToolSelfFunction first copies CanToolUsed, so a release
        // before then does nothing.
        lastCanToolUsed = false;
        UIPlaying.Instance.toolCancelBtn.transform.parent.gameObject.SetActiveRecursively(false);
        if (DataManager.Instance.curLevelIndex < 0) {
            UnityEngine.Vector3 heartScreenPos = UnityEngine.Camera.mainCamera.WorldToScreenPoint(SelectTool.Instance.heartOriPos);
            UnityEngine.Vector3 uiPos = UICamera.currentCamera.ScreenToWorldPoint(heartScreenPos);
            uiPos.z = 0;
            UITutorial.Instance.SetClickGesture(UITutorial.Instance.transform.InverseTransformPoint(uiPos), null);
        }
    }
    public override void ToolFunction() {
        if(UnityEngine.Input.touchCount == 1) {
            if(UnityEngine.Input.GetTouch(0).phase == UnityEngine.TouchPhase.Ended) {
                // Uses the value copied in the previous ToolSelfFunction, not a fresh read.
                if(!lastCanToolUsed) {
                    return;
                }
                transform.position = UnityEngine.Vector3.one * 100;
                UnityEngine.Ray ray = UnityEngine.Camera.mainCamera.ScreenPointToRay(UnityEngine.Input.GetTouch(0).position);
                // The drop distance is 4 units along the ray, or 10 while the operation camera is
                // in.
                float distance = 4;
                if(OperationCamMov.Instance.isIn) {
                    distance = 10;
                }
                heartGO.transform.position = UnityEngine.Camera.mainCamera.transform.position + ray.direction * distance;
                heartGO.transform.forward = UnityEngine.Vector3.up;
                // Velocity is reset so the heart starts falling from rest.
                heartGO.rigidbody.velocity = UnityEngine.Vector3.zero;
                heartGO.rigidbody.useGravity = true;
            }
            else {
                heartGO.transform.position = UnityEngine.Vector3.one * 100;
                heartGO.rigidbody.useGravity = false;
            }
        }
    }
    public override void ToolSelfFunction() {
        if(force) {
            heartGO.transform.forward = UnityEngine.Vector3.up;
            heartGO.rigidbody.velocity = UnityEngine.Vector3.zero;
            // Places the heart 10 units ahead of the camera. For either kidney disease it is moved
            // a further 3 units along world -z. It is then detached and force is cleared, so this
            // runs once per request.
            UnityEngine.Vector3 newPos = UnityEngine.Camera.mainCamera.transform.position + UnityEngine.Camera.mainCamera.transform.forward * 10;
            if(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.KidneyLeft_Change || DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.KidneyRight_Change) {
                newPos -= UnityEngine.Vector3.forward * 3;
            }
            heartGO.transform.position = newPos;
            heartGO.rigidbody.useGravity = true;
            heartGO.transform.parent = null;
            force = false;
        }
        else {
            if(UIPlaying.Instance != null) {
                lastCanToolUsed = UIPlaying.Instance.CanToolUsed;
            }
            if(OperationCamMov.Instance != null) {
                if(OperationCamMov.Instance.isIn) {
                    // While the camera is in, the heart and tool use full scale. Otherwise only
                    // the heart shrinks to 0.3, and the tool's scale is left as it is.
                    heartGO.transform.localScale = UnityEngine.Vector3.one;
                    transform.localScale = UnityEngine.Vector3.one;
                }
                else {
                    heartGO.transform.localScale = UnityEngine.Vector3.one * 0.3f;
                }
            }
        }
    }
}
