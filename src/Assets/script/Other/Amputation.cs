/*
 * Expert saw step. On start it puts the saw in hand, then raises a progress value from 0 to 1 over
 * three seconds and shows it on the completion label. At 1 it stops all bleeding and marks the key
 * step done, which is also this step's completion check.
 */
using UnityEngine;

/// <summary>
/// 专家截肢：用锯子锯断伤肢，止住伤口的血
/// </summary>
public class Amputation : ExpertBase
{
    // 锯断伤肢所需的时间
    private const float SawTime = 3;

    private float ceof;

    public Amputation(Expert exp) : base(exp) { }

    protected override bool CheckIfDone()
    {
        return DataManager.Instance.isKeyStepFinish;
    }

    public override void SetCameraPos()
    {
        SetCamPosOut();
    }

    protected override void _Start()
    {
        ceof = 0;
        SelectTool.Instance.GenerateSelectedTool("Saw");
    }

    protected override void _Update()
    {
        ceof += Time.deltaTime / SawTime;
        UIPlaying.Instance.SetCompletePercentLabel(ceof);
        if (ceof >= 1)
        {
            StopAllBlood();
            DataManager.Instance.isKeyStepFinish = true;
        }
    }
}
