/*
 * Throws the organ removed in the current disease out of view. _Start finds the organ by name
 * under SelectTool's throw container. Each frame, _Update makes it a drag-free, non-kinematic
 * rigid body and pushes it toward a point 5 units to the main camera's right. The step ends once
 * DataManager reports the key step finished or that a new organ can be dropped.
 */
using UnityEngine;

public class ThrowOrgan : ExpertBase
{
    private bool isEnd;
    private GameObject organToThrow;

    public ThrowOrgan(Expert exp) : base(exp) 
    {
       
    }

    /// <summary>
    /// Either flag alone completes the step.
    /// </summary>
    protected override bool CheckIfDone()
    {
        return DataManager.Instance.isKeyStepFinish || DataManager.Instance.canDropNewOrgan;
    }

    #region 特殊处理
    public override void SetCameraPos()
    {
        base.SetCameraPos();
    }
    #endregion

    protected override void _Start()
    {
        organToThrow = FindOrgan();

        if (DataManager.Instance.curLevelIndex == 5)
        {
            UIPlaying.Instance.adviceIndex = 5;
        }
    }

    protected override void _Update()
    {
        // Disease types not handled in FindOrgan leave organToThrow null, and the update then does
        // nothing.
        if (isEnd || organToThrow == null) return;

        // The rigid body is added once; later frames reuse it.
        if (organToThrow.rigidbody == null)
        {
            organToThrow.AddComponent<Rigidbody>();
        }

        organToThrow.rigidbody.isKinematic = false;
        organToThrow.rigidbody.drag = 0;

        // The aim is recomputed each frame, so the push follows the camera. A force of 50 along a
        // unit vector is applied every frame, so the organ keeps gaining speed.
        Vector3 d = Camera.mainCamera.transform.position + Camera.mainCamera.transform.right * 5f - organToThrow.transform.position;
        d = d.normalized;
        organToThrow.rigidbody.AddForce(50 * d);
    }

    /// <summary>
    /// Each handled disease needs its named child under the throw container. For the liver, the
    /// first child of "Liver" is thrown, not "Liver" itself.
    /// </summary>
    private GameObject FindOrgan()
    {
        switch (DiseaseMgr.Instance.curDiseaseType)
        {
            case DiseaseMgr.DiseaseType.AdrinalGlandLeft_Excise:
                return SelectTool.Instance.throwContainer.transform.Find("shenshangxian_l").gameObject;
            case DiseaseMgr.DiseaseType.AdrinalGlandRight_Excise:
                return SelectTool.Instance.throwContainer.transform.Find("shenshangxian_r").gameObject;
            case DiseaseMgr.DiseaseType.Liver_Change:
                return SelectTool.Instance.throwContainer.transform.Find("Liver").GetChild(0).gameObject;
            case DiseaseMgr.DiseaseType.Pancreas_Excise:
                return SelectTool.Instance.throwContainer.transform.Find("yixian").gameObject;
            case DiseaseMgr.DiseaseType.Spleen_Excise:
                return SelectTool.Instance.throwContainer.transform.Find("pi").gameObject;
            case DiseaseMgr.DiseaseType.Brain_Change:
                return SelectTool.Instance.throwContainer.transform.Find("Brain").gameObject;
            case DiseaseMgr.DiseaseType.Stomach_Change:
                return SelectTool.Instance.throwContainer.transform.Find("Stomach").gameObject;
        }

        return null;
    }

}
