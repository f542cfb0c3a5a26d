/*
 * Saw tool for amputation. ToolBegin resets progress and finds the limb's bleed point on the
 * patient body. Each frame ToolFunction advances progress while a single touch stays near that
 * point and shows the percent. On reaching 1 it stops all blood and marks the key step finished.
 */
using UnityEngine;

/// <summary>
/// 锯子：截肢时按住伤肢锯3秒，锯断后止住所有的血，关键步骤完成（与专家的Amputation相同）
/// </summary>
public class Saw : ToolInterface {
    // 锯断伤肢所需的时间
    const float SawTime = 3;

    float ceof;
    Transform limb;

    public override void ToolBegin()
    {
        ceof = 0;
        //伤肢上的出血点：ArmLeftBlood、ArmRightBlood、LegLeftBlood、LegRightBlood（专家的摄像机也推向这里）
        limb = SelectTool.Instance.patientBody.transform.Find(DiseaseMgr.Instance.curDiseaseType.ToString().Replace("_Amputation", "Blood"));
    }

    public override void ToolFunction()
    {
        if (limb == null || DataManager.Instance.isKeyStepFinish || Input.touchCount != 1)
        {
            return;
        }

        //手指按在伤肢附近才锯
        if (Input.touches[0].phase == TouchPhase.Ended || !IsTouchNear(limb.position))
        {
            AudioManager.Instance.StopSound(AudioManager.AudioType.S_Saw);
            return;
        }

        transform.position = limb.position;
        AudioManager.Instance.PlaySound(AudioManager.AudioType.S_Saw);
        // Adding deltaTime/3 each frame reaches 1 after 3 seconds of holding; lifting the finger
        // keeps the progress, and only ToolBegin clears it.
        ceof += Time.deltaTime / SawTime;
        UIPlaying.Instance.SetCompletePercentLabel(ceof);
        if (ceof >= 1)
        {
            AudioManager.Instance.StopSound(AudioManager.AudioType.S_Saw);
            BloodParticleMgr.Instance.StopAllBlood();
            DataManager.Instance.isKeyStepFinish = true;
        }
    }

    void OnDisable()
    {
        AudioManager.Instance.StopSound(AudioManager.AudioType.S_Saw);
    }
}
