/// <summary>
/// Runs a hammer tool that swings at whatever lies under its striking point and reacts to each
/// strike. ToolBegin caches the tool camera, throw container and wound prefab and resets the
/// per-use state. While one finger touches, ToolFunction casts a ray from operatPos into the main
/// scene, stores it in the shared ray, hit and isHitting fields, and keeps the swing animation
/// playing. OnHammerHit reads those fields, so it depends on ToolFunction having run first. Bone
/// hits knock the bone loose and count toward five, heart hits leave a wound, and bad hits are
/// penalized through CheckCurrentOperate.
/// </summary>
public class Hammer : ToolInterface {
    public UnityEngine.GameObject hammerGO;
    public UnityEngine.GameObject operatPos;
    private UnityEngine.Camera toolCam;
    private UnityEngine.GameObject throwContainer;
    private UnityEngine.Ray ray;
    private UnityEngine.RaycastHit hit;
    private UnityEngine.GameObject curHitGo;
    private UnityEngine.GameObject hammerWound;
    private bool isHitting;
    private System.Collections.Generic.List<UnityEngine.GameObject> hitOrganList;
    private int hitBoneCnt;
    public Hammer() {
    }
    public override void ToolBegin() {
        // The count restarts on every ToolBegin, so the five-bone goal applies to a single use of
        // the tool.
        hitBoneCnt = 0;
        toolCam = SelectTool.Instance.toolCamera;
        throwContainer = SelectTool.Instance.throwContainer;
        hitOrganList = new System.Collections.Generic.List<UnityEngine.GameObject>();
        base.transform.localEulerAngles = new UnityEngine.Vector3(51.16f, 254.66f, 2.43f);
        hammerWound = (UnityEngine.Resources.Load("HammerWoundCenter") as UnityEngine.GameObject);
        toolOperateLayer.value = 271585280;
        hammerGO.renderer.material.shader = UnityEngine.Shader.Find("Unlit/Texture");
        // A negative level index is the tutorial path. It places a click gesture over centerBone
        // by converting world to screen to UI world coordinates, and sets z to 0 so the gesture
        // sits on the UI plane.
        if(DataManager.Instance.curLevelIndex < 0) {
            UnityEngine.Vector3 boneScreenPos = UnityEngine.Camera.mainCamera.WorldToScreenPoint(SelectTool.Instance.centerBone.transform.position);
            UnityEngine.Vector3 uiPos = UICamera.currentCamera.ScreenToWorldPoint(boneScreenPos);
            uiPos.z = 0;
            UITutorial.Instance.SetClickGesture(UITutorial.Instance.transform.InverseTransformPoint(uiPos), null);
        }
        else if (DataManager.Instance.curLevelIndex == 0) {
            UIPlaying.Instance.adviceIndex = 5;
        }
    }
    /// <summary>
    /// Waits until the end of the frame, after OnHammerHit has reparented and re-layered the bone,
    /// and then pushes it upward with 2000 in the default force mode.
    /// </summary>
    private System.Collections.IEnumerator GiveForceToBone(UnityEngine.GameObject bone) {
        yield return new UnityEngine.WaitForEndOfFrame();
        bone.rigidbody.AddForce(UnityEngine.Vector3.up * 2000.0F);
    }
    public void OnHammerHit() {
        // When the last ray missed, hit is stale, so nothing happens, not even the sound.
        if(isHitting) {
            AudioManager.Instance.PlaySound(AudioManager.AudioType.S_Hammer);
            if(hit.transform.gameObject.layer == (int)GameDefine.GameLayer.Bone) {
                curHitGo = hit.transform.gameObject;
                BoneConnect boneConnect = curHitGo.GetComponent<BoneConnect>();
                if(boneConnect != null) {
                    boneConnect.OnBoneBreak();
                }
                // A Rigidbody is added only when one is missing, so GiveForceToBone has a body to
                // push.
                if(null == curHitGo.rigidbody) {
                    curHitGo.AddComponent<UnityEngine.Rigidbody>();
                }
                curHitGo.AddComponent<DestroyIfFar>();
                curHitGo.transform.parent = throwContainer.transform;
                // Moving the bone to the FlyBone layer sends later strikes on it to the FlyBone
                // branch, which only spawns particles, so each bone is counted once.
                curHitGo.layer = (int)GameDefine.GameLayer.FlyBone;
                curHitGo.AddComponent<DestroyIfInvisible>();
                hitBoneCnt++;
                StartCoroutine(GiveForceToBone(curHitGo));
                if(DataManager.Instance.curLevelIndex < 0) {
                    UITutorial.Instance.HideGesture();
                    // Progress is the fraction of five bones, for example 3 / 5.0 = 0.6 on the
                    // third bone. On the fifth bone it is forced to 1, and the tutorial moves on
                    // to the remove-hammer step.
                    UIPlaying.Instance.SetCompletePercentLabel(hitBoneCnt / 5.0F);
                    if(hitBoneCnt >= 5) {
                        UIPlaying.Instance.SetCompletePercentLabel(1);
                        UIPlaying.Instance.toolCancelBoxCollider.enabled = true;
                        UITutorial.Instance.curTutorialStep = UITutorial.TutorialStep.RemoveHammer;
                        UITutorial.Instance.ShowNurseLabel(UITutorial.LabelTextType.RemoveHammer);
                        UITutorial.Instance.ShowHighLightBtn(UITutorial.DisplayBtnType.ToolCancelBtn, UITutorial.GestureType.Click);
                        UIPlaying.Instance.arrowScript.gameObject.SetActiveRecursively(false);
                    }
                }
                else {
                    // Outside the tutorial, progress and FlyBones apply only when the disease is
                    // not Brain_Change. FlyBones is called on every bone hit once the count
                    // reaches five, not only on the fifth.
                    if(DiseaseMgr.Instance.curDiseaseType != DiseaseMgr.DiseaseType.Brain_Change) {
                        UIPlaying.Instance.SetCompletePercentLabel(hitBoneCnt / 5.0F);
                        if(hitBoneCnt >= 5) {
                            if(DataManager.Instance.curLevelIndex > 1 && DataManager.Instance.IsTutorialLevel) {
                                UIPlaying.Instance.ShowNextAdvice(false);
                            }
                            SelectTool.Instance.FlyBones();
                        }
                    }
                }
                GenerateParticle(true);

            }
            else if(hit.transform.gameObject.layer == (int)GameDefine.GameLayer.FlyBone) {
                GenerateParticle(true);
            }
            else {
                GenerateParticle(false);
                if(hit.transform.gameObject.layer == (int)GameDefine.GameLayer.Heart) {
                    // The wound is placed at the hit point, facing along the surface normal.
                    UnityEngine.GameObject go = Instantiate(hammerWound, hit.point, UnityEngine.Quaternion.identity) as UnityEngine.GameObject;
                    go.transform.forward = hit.normal;
                }
            }
            // Runs after every kind of hit, including bones and flying bones.
            CheckCurrentOperate();
        }
    }
    private void CheckCurrentOperate() {
        if(hitOrganList == null) {
            return;
        }
        // isInList stays true only when the object is not yet in hitOrganList, so each bad object
        // is penalized at most once.
        bool isInList = true;
        for(int i = 0; i < hitOrganList.Count; i++) {
            if(hit.transform.gameObject == hitOrganList[i]) {
                isInList = false;
                break;
            }
        }
        if(isInList && IsBadOperate()) {
            // From level 3 on, a bad hit records a blood loss of 15 and applies WrongOptPunish
            // (LoseHealthVal +15, CurHalth -200). On earlier levels the blood loss is 0 and there
            // is no punishment, but the object is still recorded.
            float bloodLoss = (DataManager.Instance.curLevelIndex >= 3) ? 15 : 0;
            GenerateWrongBlood(hit, bloodLoss);
            if(DataManager.Instance.curLevelIndex >= 3) {
                WrongOptPunish();
            }
            hitOrganList.Add(hit.transform.gameObject);
        }
    }
    public override void ToolFunction() {
        // Exactly one touch keeps the hammer active. Any other count stops the swing animation.
        if(UnityEngine.Input.touchCount == 1) {
            if(OperationCamMov.Instance != null && OperationCamMov.Instance.isIn) {
                // The tool is doubled in size while the operation camera is in, and nothing here
                // scales it back.
                transform.localScale = UnityEngine.Vector3.one * 2;
            }
            // The ray is mapped from the tool camera's view of operatPos into the main camera,
            // then tested up to 100 units against toolOperateLayer.
            ray = ChangeRayFromCam1ToCam2(toolCam, UnityEngine.Camera.mainCamera, operatPos.transform.position);
            if(UnityEngine.Physics.Raycast(ray, out hit, 100, toolOperateLayer)) {
                isHitting = true;
            }
            else {
                isHitting = false;
            }
            if(!hammerGO.animation.isPlaying) {
                hammerGO.animation.Play();
            }
        }
        else {
            if(hammerGO.animation.isPlaying) {
                hammerGO.animation.Stop();
            }
        }
    }
    protected override bool IsRightOperate() {
        return false;
    }
    /// <summary>
    /// A hit counts as bad when it lands on the Heart or WorrectBlood layer.
    /// </summary>
    protected override bool IsBadOperate() {
        return (hit.transform.gameObject.layer == (int)GameDefine.GameLayer.Heart || hit.transform.gameObject.layer == (int)GameDefine.GameLayer.WorrectBlood);
    }
    protected override void RightOptPunish() {
        UIPlaying.Instance.LoseHealthVal += 10;
        UIPlaying.Instance.CurHalth -= 50;
    }
    protected override void WrongOptPunish() {
        UIPlaying.Instance.LoseHealthVal += 15;
        UIPlaying.Instance.CurHalth -= 200;
    }
    private void GenerateWrongBlood(UnityEngine.RaycastHit tempHit, float bloodLoss) {
        // Blood is spawned only while the operation camera is in. CheckCurrentOperate still
        // records and punishes the hit either way.
        if(!OperationCamMov.Instance.isIn) {
            return;
        }
        UnityEngine.GameObject wrongOptGo = Instantiate(SelectTool.Instance.wrongOptBloodPrb) as UnityEngine.GameObject;
        wrongOptGo.transform.parent = SelectTool.Instance.wrongOptBloodContainer.transform;
        // Emission is turned off on low-performance devices.
        wrongOptGo.transform.particleSystem.enableEmission = !DataManager.Instance.IsLowPerformance;
        wrongOptGo.transform.position = hit.point;
        wrongOptGo.transform.forward = hit.normal;
        MarkNum markNum = wrongOptGo.transform.GetComponent<MarkNum>();
        if(null == markNum) {
            markNum = wrongOptGo.AddComponent<MarkNum>();
        }
        markNum.num = bloodLoss;
        markNum.isHammer = true;
    }
    private void GenerateParticle(bool isHittingBone) {
        // Clones the whole operatPos object, including its HammerParticle, at the striking point
        // and enables the copy's particle behavior, which is told whether a bone was struck.
        UnityEngine.GameObject go = Instantiate(operatPos) as UnityEngine.GameObject;
        go.transform.position = operatPos.transform.position;
        go.transform.rotation = operatPos.transform.rotation;
        HammerParticle particle = go.GetComponent<HammerParticle>();
        particle.isHittingBone = isHittingBone;
        particle.enabled = true;
    }

}
