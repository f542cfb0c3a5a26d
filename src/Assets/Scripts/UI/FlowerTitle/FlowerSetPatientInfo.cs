/*
 * Fills the patient name, sex, description and operation labels from the DataManager singleton,
 * then replaces the first '#' in the description and operation texts with "leg" or "arm" according
 * to DiseaseMgr's current disease type. The operation text depends on the current OperationCamMov
 * scene, combined with either the CT game result or the level index. The refresh runs in Start and
 * again on every enable, where a coroutine defers it to the end of that frame.
 */
using UnityEngine;
using System.Collections;

public class SetPatientInfo : MonoBehaviour {
    public UILabel nameLabel;
    public UILabel sexLabel;
    public UILabel descriptionLabel;
    public UILabel operationLabel;
    
	// Use this for initialization
	void Start () {
        SetLabel();
	}

	
	void OnEnable () {
        StartCoroutine(StartSetLabel());
	}


    IEnumerator StartSetLabel()
    {
        // Waiting for the end of the frame lets values that other components set during the same
        // frame appear in the labels.
        yield return new WaitForEndOfFrame();
        SetLabel();
    }

    void SetLabel()
    {
        string noCT = "Lack of CT dianosis, can not make case analysis.";
        nameLabel.text = DataManager.Instance.patientName;
        sexLabel.text = DataManager.Instance.patientSex;

        descriptionLabel.text = DataManager.Instance.descriptionStr;

        
        if (OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.Normal ||
            OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.CTRoom)
        {
            // Because && binds tighter than ||, the stored analysis text shows when the CT game
            // was finished and won, or whenever the level index is negative.
            if (DataManager.Instance.finishCTGame && DataManager.Instance.winCTGame
                || DataManager.Instance.curLevelIndex < 0)
            {
                operationLabel.text = DataManager.Instance.operationStr;
            }
            else if (DataManager.Instance.finishCTGame && !DataManager.Instance.winCTGame)
            {
                operationLabel.text = "CT diagnosis has failed, can not make case analysis.";
            }
            else
            {
                operationLabel.text = noCT;
            }
            
        }
        else
        {
            // Outside the Normal and CT rooms only the level index decides: below 11 shows the
            // stored text, 11 to 20 refers to the CT diagnosis, and 21 and up shows the no-CT
            // message; for example, index 15 gives the CT reference.
            if (DataManager.Instance.curLevelIndex < 11)
            {
                operationLabel.text = DataManager.Instance.operationStr;
            }
            else if (DataManager.Instance.curLevelIndex < 21)
            {
                operationLabel.text = "As shown in the CT dianosis.";
            }
            else
            {
                operationLabel.text = noCT;
            }
        }

        // This pass reads the label texts assigned above, so it must stay after them. Only the
        // first '#' is replaced, so "Left # injury" becomes "Left leg injury"; text without a '#'
        // is left unchanged.
        if(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LegLeft_Amputation
            || DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LegRight_Amputation)
        {
            string str = descriptionLabel.text;

            int indx = str.IndexOf('#');
            if (indx >= 0)
            {
                descriptionLabel.text = str.Substring(0, indx) + "leg" + str.Substring(indx + 1, str.Length - indx - 1);
            }

            str = operationLabel.text;
            indx = str.IndexOf('#');
            if (indx >= 0)
            {
                operationLabel.text = str.Substring(0, indx) + "leg" + str.Substring(indx + 1, str.Length - indx - 1);
            }
        }
        else if (DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.ArmLeft_Amputation 
            || DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.ArmRight_Amputation)
        {
            string str = descriptionLabel.text;
            int indx = str.IndexOf('#');
            if (indx >= 0)
            {
                descriptionLabel.text = str.Substring(0, indx) + "arm" + str.Substring(indx + 1, str.Length - indx - 1);
            }

            str = operationLabel.text;
            indx = str.IndexOf('#');
            if (indx >= 0)
            {
                operationLabel.text = str.Substring(0, indx) + "arm" + str.Substring(indx + 1, str.Length - indx - 1);
            }
        }
    }
}
