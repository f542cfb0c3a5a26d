using UnityEngine;

public class DiseaseMgr : MonoBehaviour {

	public static DiseaseMgr Instance;

	public enum DiseaseType {
		Heart_Change,
		KidneyLeft_Change,
		KidneyRight_Change,
		Brain_Change,
		Liver_Change,
		Stomach_Change,
		
		Appendix_Excise,			
		AdrinalGlandLeft_Excise,	
		AdrinalGlandRight_Excise,	
		KidneyLeft_Excise,			
		KidneyRight_Excise,			
		GallBladder_Excise,		
		Pancreas_Excise,			
		LungLeft_Excise,			
		LungRight_Excise,			
		Spleen_Excise,
		
		LiverLeft_Cut,				
		LiverRight_Cut,		
		LungLeftMin_Cut,				
		LungLeftMax_Cut,			
		LungRightMin_Cut,				
		LungRightMax_Cut,
		
		ArmLeft_Amputation,			
		ArmRight_Amputation,		
		LegLeft_Amputation,			
		LegRight_Amputation,
		ForeignBody,
		Dachang_ForeignBody,
		Kidney_CutAway,
		Kidney_Stitch,
		Uterus_Excise,
		Ovary_Excise,
		Bladder_Exicse_Urethra,
		Rection_Exicse_Urethra,
		BoneMarrow_Sample,
		BoneFracture_Setup,
		Kidney_Change,
		Kidney_Excise,
		Bone_Change,
		Bone_Excise,
		Artery_Change,
		Vein_Change,
		lIntestine_Transplant,
		sIntestine_Transplant
	}

	public DiseaseType curDiseaseType;
	public int foreignBodyNum;
	public int foreignBodyAppear;
	public int patientIndex;
	// Use this for initialization
	void Awake () {
		if(Instance == null){
			Instance = this;
		}
			
	}
	void Start () {
	
		foreignBodyNum = 3;
		foreignBodyAppear = 0;
	}	
}
