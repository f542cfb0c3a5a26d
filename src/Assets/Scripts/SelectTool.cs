/*
 * Manages surgical tool selection for the operation scene as a singleton. On Start it spawns the
 * patient prefab, then at the end of the frame it reorders toolList for the current level, caches
 * organ poses and builds generateList, and one frame later refreshes tool availability from shop
 * stock. Setting ToolIndex destroys the held tool and instantiates a prefab from Resources by the
 * slot's GenerateToolByName name, using up shop stock. It also reads per-patient operation points
 * from a text asset and maps prompt points from the reference body onto the current patient to
 * draw knife and bandage target meshes. GetOrganRect and ParsePatientOperationPos need the
 * patientBody that GeneratePatient creates first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SelectTool : MonoBehaviour
{
	//to tell kidney heart liver before operation
	public enum OrganType
	{
		Heart=1
	}
	/// <summary>
	/// Set in Awake only while empty and cleared in OnDisable; GetTarAreaStartEndPos reads
	/// amputationPos through it.
	/// </summary>
	public static SelectTool Instance;
	public delegate void ToolDelegate ();
	/// <summary>
	/// Raised by SetToolStateIfIn when OperationCamMov finishes moving in, and only on non-tutorial
	/// levels.
	/// </summary>
	public event ToolDelegate SetStateIfIn;//set tool in or out
	/// <summary>
	/// Raised by SetToolStateIfOut after the camera moves out, and once directly by SetState at
	/// startup.
	/// </summary>
	public event ToolDelegate SetStateIfOut;//set tool in or out
	/// <summary>
	/// Start sets this to -1 to mean no tool chosen; later changes go through ToolIndex.
	/// </summary>
	public int toolIndex;//which tool is selected
	public GameObject toolCam;//tool camera
	public GameObject throwContainer;
	public GameObject curTool;
	/// <summary>
	/// Reordered in place by PrepareToolListForTutorial, so indices used after startup follow the
	/// new order, not the inspector order.
	/// </summary>
	public List<GameObject> toolList;//the list of tools
	//for anesthesia 			
	public List<Vector3> anesthesiaPosList;
	public List<Vector3> disinfectionPosList;//for disinfection
	/// <summary>
	/// Rebuilt in InitialAllMember from the toolList slots that carry a GenerateToolByName, in
	/// toolList order; toolMap and AEDIndex index into it.
	/// </summary>
	public List<GenerateToolByName> generateList;
	public GameObject wrongOptBloodContainer;
	public GameObject wrongOptBloodPrb;//for wrong operation blood effect
	/// <summary>
	/// Set by SortToolList to the toolList slot named "ChuChan" and used by SetAEDState as an index
	/// into generateList.
	/// </summary>
	public int AEDIndex;//index of AED
	public Vector3 foreignBodyPos;//position as to put multi tool
    //to record particle list in operation for Clear blood when restart
	public List<ParticleSystem> bloodParticleList;
	/// <summary>
	/// Next slot to overwrite once anesthesiaPosList holds 100 entries.
	/// </summary>
	private int posIndex=0;//use list 's margin 100 item replace
	private int disinfPosIndex=0;
	/// <summary>
	/// Entry i stands for DataManager.ShopToolType i+1 in GenerateSelectedTool and UpdateToolNum;
	/// entries 5 and 6 get special availability rules.
	/// </summary>
	private string[] shopToolNameList= new string[]{"Knife","Syrine","TweezersCutton","Spray","Bandage","zhuanlun1","Drill"};//the name of some tool
	public Material curOrganMat;//current mat of selected organ
	
	public GameObject centerBone;//tutorial bone
	public 	GameObject tutorialBone;
	
	public GameObject heartTutorialGo;
	public List<Vector3> comPatientPosList;
	public List<Vector3> operatePosList;

	public GameObject bandageContainer;
	public Vector3 tutorialPos;//torursal for operation,the center of normal
	//patient model
	private	Vector3[] PromptAreaList=new Vector3[]{new Vector3 (-0.065f, 76.14f, 1),
		//top
		new Vector3 (-0.23087f, 71.48f, 1.7f),
		new Vector3 (1.85f, 74,1),
		//center
		new Vector3 (4.12f, 74, 1.68f),
		new Vector3 (1.6f, 71.32f, 1),
		new Vector3 (4.46f, 71.6f, 1.7f),
		new Vector3 (-1.87f, 74.44f, 1),
		new Vector3 (-3.47f, 75,1.27f) ,
		new Vector3 (-2.342f, 71.558f, 1),
		new Vector3 (-4.7f, 71.3f, 1.28f),
		new Vector3 (2.839f, 69, 1),
		new Vector3 (2.966f, 66.15f, 1.31f),
		new Vector3 (1.354f, 68.5f, 1),
		new Vector3 (-1.4339f, 68.63f, 1.3f),
		new Vector3 (2, 66.5f, 1),
		new Vector3 (1.6f, 64.5f, 1.31f),
		new Vector3 (-1.72f, 66.5f, 1),
		new Vector3 (-1.9f, 64.5f, 1.31f),//stomach
		new Vector3 (-2.13f, 67.1f, 1),
		new Vector3 (-0.55f, 64.5f, 1.31f),//stomach
		//bottom
		new Vector3 (-2.14f, 65.2f, 1),
		new Vector3 (1, 64.6f, 1.31f),
		new Vector3 (3.36f, 63.6f, 1),
		new Vector3 (3.726f, 61.13f, 1.33f),
		new Vector3 (1.328f, 57.875f, 1),
		new Vector3 (2.808f, 57, 1.3476f),
		//foregin body up and down
		new Vector3 (-2.5f, 68, 0),
		new Vector3 (-3.5f, 66.5f, 0),
		//brain left up sphenoid sinus to corner
		new Vector3 (1.50368f, 89.427f, 4.085f),
		new Vector3 (-1.14f, 89.614f, 4.084f)};
	
	public GameObject cureWoundContainer;
	public Camera toolCamera;
	public Camera mainCamera;//current scence main camera
	
	public GameObject knifeWoundContainer;
	public GameObject surturePromptContainer;

	public GameObject CTBed;//patient screen2 parent
	public OperationCamMov camMovScript;
	public GameObject patientBody;
	public Vector3 amputationPos;
	public GameObject comPatientBody;
	public Material lineMat;
	
	/// <summary>
	/// Reference landmarks filled by GetOrganRect: 0 up, 1 down, 2 and 3 the two sides, 4 the
	/// center; patientOrganRect holds the same five on the current patient.
	/// </summary>
	public Vector3[] comOrganRect=new Vector3[5];
	public Vector3[] patientOrganRect=new Vector3[5];


	
	/// <summary>
	/// World poses captured by InitialAllMember once the tool list is ready.
	/// </summary>
	public Vector3 brainOriPos;
	public Vector3 liverOriPos;
	public Vector3 heartOriPos;
	public Vector3 kidneyLOriPos;
	public Vector3 kidneyROriPos;
	public Vector3 stomachOriPos;

	public Quaternion brainOriRot;
	public Quaternion liverOriRot;
	public Quaternion heartOriRot;
	public Quaternion kidneyLOriRot;
	public Quaternion kidneyROriRot;
	public Quaternion stomachOriRot;

	public GameObject brain;
	public GameObject liver;
	public GameObject heart;
	public GameObject stomach;
	public GameObject kidneyLeft;
	public GameObject kidneyRight;

	public Vector3 chuChanLocalPos;
	public Vector3 chuChanLocalEuler;

	/// <summary>
	/// One generateList index per shopToolNameList entry; GetShopToolIndex overwrites an entry only
	/// when it finds a matching name, so unmatched entries keep these values.
	/// </summary>
	public int[] toolMap=new int[]{3,9,10,11,0,6,8};
	/// <summary>
	/// Sets the anethesia pos.
	/// </summary>
	/// <param name="pos">Position.</param>
	public void SetAnethesiaPos(Vector3 pos)
	{
		// Below 100 entries the position is appended; after that the slot at posIndex is
		// overwritten and posIndex wraps after 99, so the list holds the latest 100. Example: the
		// 101st call writes index 0, the 102nd index 1.
		if(this.anesthesiaPosList.Count>=100)//if not 100 add un,
		{
			anesthesiaPosList[posIndex]=pos;
			posIndex++;
			if(posIndex>99)//club 100
			{
				posIndex=0;
			}
		}
		else
		{
			anesthesiaPosList.Add(pos);
		}

	}
	/// <summary>
	/// Sets the disinfection position.
	/// </summary>
	/// <param name="pos">Position.</param>
	public void SetDisinfectionPos(Vector3 pos)
	{
		// Same 100-entry ring as SetAnethesiaPos, using its own disinfPosIndex.
		if(this.disinfectionPosList.Count>=100)//if not 100 add un,
		{
			disinfectionPosList[disinfPosIndex]=pos;
			disinfPosIndex++;
			if(disinfPosIndex>99)//club 100
			{
				disinfPosIndex=0;
			}
		}
		else
		{
			disinfectionPosList.Add(pos);
		}

	}
	void SetToolStateIfIn()
	{
		// Tutorial levels use negative indices and never raise the event.
		if(DataManager.Instance.curLevelIndex<0)
			return;
		SetStateIfIn();
	}
	void SetToolStateIfOut()
	{
		if(DataManager.Instance.curLevelIndex<0)
			return;
		SetStateIfOut();
	}
	
	IEnumerator PrepareToolListForTutorial ()
	{		
		// Resumes after the frame has finished, so other objects have run Start before the list is
		// reordered.
		yield  return new WaitForEndOfFrame ();
		// Levels -4 and -3 apply fixed swap sequences. Each swap acts on the result of the
		// previous one: for -3 the final order puts original slot 1 at 0, 2 at 1, 11 at 2, 14 at
		// 3, 5 at 4, 0 at 5, 4 at 11 and 3 at 14, so that level needs at least 15 tools.
		if (DataManager.Instance.curLevelIndex==-4) {

			//save order: knife clip toumingzhen shuijing banke st cross  chuchan zhixue zhanzhenpian qiezhenzhuizi xiangzi

			//chuc chean,zhixue,zhanzhenpian,qiezhenzhuizi,banke,st,cross,knife,clip,toumingzhen,shuijing,xiangzi
			//now5(knife clip)
			SwapToolList (0,10);

			SwapToolList (1,9);
	
			// Together with the next swap this rotates slots 2 to 4: they end up holding original
			// slots 3, 4 and 2.
			SwapToolList (2,3);

			SwapToolList (3,4);
			
		} else if (DataManager.Instance.curLevelIndex==-3) {

			//chuan,za,qre,shuijing,duzi,xiangzi,tcy,
			//zhixue,zanzhenpian,qiezhenzhuizi,banke,chuangkoutie
			//tcy-za
			SwapToolList(4,5);
			//za- qre
			SwapToolList(5,0);

			//qre-tcy
			SwapToolList(0,1);

			//tcy-shuijing
			SwapToolList(1,2);
			//shuijing-xiangzi
			SwapToolList(2,11);
			//shuijing-yiyaopenwei
			SwapToolList(3,14);
			//chuan,za,qre,xiangzi,duzi,shuijing,yiyaopenwei,zhixue,zanzhenpian,qiezhenzhuizi,banke,chuangkoutie

		} else if (DataManager.Instance.curLevelIndex >= 0) {
			// Other negative levels keep the inspector order.
			SortToolList ();
		}
		// Runs after reordering so toolList[0], generateList and toolMap reflect the final order.
		InitialAllMember ();
	}
	//sort the OperationTools.
	void SortToolList ()
	{
		// The copy preserves the original order while toolList is rewritten in place. Slot i
		// receives copy[mapIndex[i - offset]]. Example with 14 tools: slot 0 gets copy[10] and
		// slot 1 gets copy[9]. With 15 tools the last tool goes to slot 0, so slot 1 gets
		// copy[10].
		List<GameObject> copyList;
		copyList = new List<GameObject> ();
		
		int[] mapIndex = new int[14]{ 10,9,3,4, 5, 0, 11, 2, 1, 12, 7, 13, 6, 8 };
		
		for (int i=0; i<toolList.Count; i++) {
			copyList.Add (toolList [i]);
		}
	
		//for AED,AED is 0,revolver is count-1
		int offset = 0;

		if (copyList.Count > 14) {
			toolList [0] = copyList [copyList.Count - 1];
			offset=1;					
		}
		for (int i=offset; i<copyList.Count; i++) {
			toolList [i] = copyList [mapIndex [i - offset]];		

			// If no slot is named "ChuChan", AEDIndex keeps its previous value.
			if(toolList[i].name=="ChuChan"){
				this.AEDIndex=i;
			}
		  
		}
		mapIndex = null;
		copyList = null;
	}
	void GetShopToolIndex ()
	{
		// The break keeps the first generateList entry whose toolName matches each of the seven
		// names.
		for (int i=0; i<7; i++) {
			for (int k=0; k<generateList.Count; k++) {
				if (generateList [k].toolName == this.shopToolNameList [i]) {
					this.toolMap [i] = k;
					break;
				}
			}
		}
	}
	void SwapToolList (int index1, int index2)
	{
		var temp = toolList [index1];
		toolList [index1] = toolList [index2];
		toolList [index2] = temp;
	}
	public int ToolIndex {
		get {
			return toolIndex;
		}
		set {
			// Only indices below this object's child count are accepted; anything else is ignored
			// and leaves the current tool as it is.
			if(value >= 0 && value < gameObject.transform.childCount)//normal entre count,not jiaocha
			{
				// Returns without recreating when the held tool's name matches the slot's
				// toolName.
				if(curTool!=null&&curTool.name==toolList[value].GetComponent<GenerateToolByName>().toolName)
				{
					return;
				}
				toolIndex = value;
				GenerateSelectedTool(toolIndex);

			}
		}
	}
	//instantiate which prefab,prefab name by string.
	public void GenerateSelectedTool (string toolName)
	{
		// This overload skips stock consumption and advice checks and always adds ToolMove.
		if (curTool != null) {
			UnityEngine.Object.Destroy (curTool);
		}
		curTool = Instantiate (Resources.Load ("Tools/" + toolName)) as GameObject;
		var toolMove = curTool.AddComponent<ToolMove> ();
		toolMove.toolCam = toolCam;
		var fn = curTool.GetComponent<ToolFunMgr> ();
		fn.enabled = true;
	}
	//by index. Another "index" is bit...
	void GenerateSelectedTool (int index)
	{
		// The old tool is removed before the active check, so selecting an inactive slot leaves no
		// tool held.
		if (curTool != null) {
			UnityEngine.Object.Destroy (curTool);
			curTool = null;
		}
		if (toolList [index].active == false) {
			return;
		}
		
		//the first time use in tutorial,clear perviouse consume			
		if(DataManager.Instance.curLevelIndex>=0)
		{
			// Only the first five shop types are consumed. Example: if index equals toolMap[2],
			// type 3 is checked. An infinite tool is just marked used. An equipped finite tool is
			// marked used and its count drops by one only on its first use, because IsToolUsed is
			// true after that.
			for(int i=0;i<5;i++)
			{
				
					if(toolMap[i]==index)
					{
							if(DataManager.Instance.IsToolInfinity((DataManager.ShopToolType)(i+1)))
							{
								DataManager.Instance.SetToolUsed((DataManager.ShopToolType)(i+1));
							}
							else if(DataManager.Instance.IsToolUsed((DataManager.ShopToolType)(i+1))==false
							        &&DataManager.Instance.IsToolEquipped((DataManager.ShopToolType)(i+1))==true)
							{
								DataManager.Instance.SetToolUsed((DataManager.ShopToolType)(i+1));
								DataManager.Instance.SetToolNum((DataManager.ShopToolType)(i+1),-1);
								
							}
						
						break;
					}
				
			}
			
					
		}
		
			
		// The prefab path is "Tools/" plus the slot's toolName.
		string toolName = toolList [index].GetComponent<GenerateToolByName> ().toolName;
		curTool = Instantiate (Resources.Load ("Tools/" + toolName)) as GameObject;
		//knife choose as name rather than direct
		
		if(toolName!="Saw"&&toolName!="Knife")
		{
			ToolMove toolMove = curTool.AddComponent<ToolMove> ();
			toolMove.toolCam = toolCam;
					
		}
		
		
		// The prefab must carry a ToolFunMgr.
		ToolFunMgr fn = curTool.GetComponent<ToolFunMgr> ();
		fn.enabled = true;

		// When an advice entry is active, picking the advised tool type reports the level and
		// advice index through Platform.Flurry_WastData. Picking any other tool opens the
		// SBConfirm panel instead, unless in expert operation or one of the four tutorial flags is
		// set. Both require needAdvice.
		if(UIPlaying.Instance.adviceIndex>=0&&
		   UIPlaying.Instance.adviceIndex<UIPlaying.Instance.toolAdviceList.Count
		   &&fn.curType==UIPlaying.Instance.toolAdviceList[UIPlaying.Instance.adviceIndex])
		{
			if(UIPlaying.Instance.needAdvice)
				Platform.Flurry_WastData(DataManager.Instance.curLevelIndex,UIPlaying.Instance.adviceIndex);
		}
		else if(UIPlaying.Instance.adviceIndex>=0&&
		        	UIPlaying.Instance.adviceIndex<UIPlaying.Instance.toolAdviceList.Count)

		{
				if(UIPlaying.Instance.needAdvice&&!UIPlaying.Instance.isExpertOperate
				   &&!DataManager.Instance.isShowAEDTutorial
				   &&!DataManager.Instance.isShowExpertTutorial
				   &&!DataManager.Instance.isShowAdrenalineTutorial
				   &&!DataManager.Instance.isShowSuperStypicTutorial)
					UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.SBConfirm);
		}

	}

	void Awake ()
	{
		// The first instance wins; a later one never replaces it, but OnDisable on any instance
		// clears it.
		if (Instance == null) {
			Instance = this;
		}

		
	}
	public void UPdateToolEquipState(){
		 // Refreshes the equip state of the first five mapped shop tools only.
		 for(int i=0;i<5;i++)
		{
			generateList[this.toolMap[i]].UpdateEquipState();
			
		}
	}
	
	public void UpdateToolNum ()//update tool infinity or finite state by shop and operation tool usage.affect by camMov
	{
		// Tutorial levels leave tool availability untouched.
		if (DataManager.Instance.curLevelIndex < 0) {
			return;
		}
		

		UPdateToolEquipState();

		// Example: for i = 5 with a finite count of 0 and not yet used, the tool is disabled. An
		// infinite tool named shopToolNameList[5] is shown only while the camera is out. A finite
		// tool named shopToolNameList[6] is shown only while it is in. Every other case enables
		// the tool.
		for(int i=0;i<7;i++)
		{
				if(DataManager.Instance.IsToolInfinity((DataManager.ShopToolType)(i+1)))
				{
					if(generateList[toolMap[i]].toolName==this.shopToolNameList[5])//zhiyao
					{
						if(OperationCamMov.Instance.isIn)
							generateList[toolMap[i]].SetToolState(false);
						else
							generateList[toolMap[i]].SetToolState(true);
					}
					else
					{					
						generateList[toolMap[i]].SetToolState(true);
					}
					
				}
			else
			{
				//spray
				if(i>4&&i<7
				   	&&DataManager.Instance.GetToolNum ((DataManager.ShopToolType)(i+1)) <= 0
				    	&&DataManager.Instance.IsToolUsed((DataManager.ShopToolType)(i+1))==false)
					 generateList[toolMap[i]].SetToolState(false);
				else if(generateList[toolMap[i]].toolName==this.shopToolNameList[6])
				{
					if(OperationCamMov.Instance.isIn)//now is operation
					{
						generateList[toolMap[i]].SetToolState(true);
					}
					else
						generateList[toolMap[i]].SetToolState(false);
				}
				else{
					
					generateList[toolMap[i]].SetToolState(true);
				}
				
			}
		}//for end

		
	}
	
	/// <summary>
	/// Uses AEDIndex, which SortToolList set as a toolList slot, to index generateList.
	/// </summary>
	public void SetAEDState(bool active)//called by wingPanel's AED button to choose AED generatetool to show
	{		
		generateList[this.AEDIndex].SetToolState(active);

	}

	void Start ()
	{
		
		// The coroutine resumes at the end of this frame, while GeneratePatient runs at once, so
		// patientBody exists before any end-of-frame work.
		StartCoroutine (PrepareToolListForTutorial ());
		GeneratePatient (DiseaseMgr.Instance.patientIndex);
		// In the CT room nothing past this point runs: no camera listeners, no initial state, no
		// position parsing.
		if (OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.CTRoom) {
			return;
		}
		this.toolIndex = -1;
		curTool = null;
		OperationCamMov.Instance.OnMovInFinishListener += SetToolStateIfIn;
		OperationCamMov.Instance.OnMovOutFinishListener += SetToolStateIfOut;

		// Calls SetStateIfOut directly rather than through SetToolStateIfOut, so tutorial levels
		// also receive the initial out state.
		StartCoroutine (SetState ());
		SelectMaterial ();

		//record particle for clear once restart
		bloodParticleList = new List<ParticleSystem> ();

		StartCoroutine (ExitAtEndOfFrame ());
	}
	//fix the position according to body. Get opration area in patient's  coordinate
	void GetOrganRect ()
	{
		Transform comBone = transform.parent.Find ("nan");

		// Hard-coded reference landmarks; all have z 0, which TransformPointFromCom2Patient relies
		// on.
		comOrganRect[0]=new Vector3( 0,78,0);//up
		comOrganRect[1]=new Vector3(0,55,0f);//down
		comOrganRect[2]=new Vector3(7.4f,70,0);//wang yao guo zhong xin dian wei zi
		comOrganRect[3]=new Vector3(-7.4f,70,0);
		comOrganRect[4]=new Vector3(0,68.1f,0);//center
		
		SetPatientPos patient=patientBody.GetComponent<SetPatientPos>();
		
		for(int i=0;i<5;i++)
		{
			// Points 1 to 4 take point 0's z, so the patient landmarks share one depth plane.
			patientOrganRect[i]=patient.organRect[i];
			if(i!=0)
				patientOrganRect[i].z=patientOrganRect[0].z;
			
			
		}
		
		
	}

	IEnumerator ExitAtEndOfFrame ()
	{
		// Waits for the end of the frame so the spawned patient and the reference body are in
		// place before their transforms are read.
		yield return new WaitForEndOfFrame ();
		ParsePatientOperationPos (DiseaseMgr.Instance.patientIndex);
		GetOrganRect ();
		UPdateToolEquipState();
	}

	Vector3 TransformPointFromCom2Patient (Vector3 pos)
	{

		// Flattening z to 0 makes the offset from the center purely in x and y.
		pos.z=comOrganRect[1].z;

	
		Vector3 disCenter2pos = pos - comOrganRect [4];
		float disRatioY = 0;
		// Example: the reference width is 14.8. If the patient's side points are 11.1 apart, the
		// ratio is 0.75, so a point 2 units right of center ends up 1.5 right of the patient's
		// center.
		float disRatioX = Vector3.Distance (patientOrganRect [2]	, patientOrganRect [3]) / Vector3.Distance (comOrganRect [2], comOrganRect [3]);
		
		// Points on the down side of the center use the lower-half ratio, with a reference span of
		// 13.1. Points above use the upper-half ratio, with a span of 9.9. Example: y = 64.5
		// counts as lower, y = 76.14 as upper.
		if (IsInRect (comOrganRect [4], comOrganRect [1], comOrganRect [2], comOrganRect [3], pos)) {
		
			
				disRatioY = Vector3.Distance (patientOrganRect [4], patientOrganRect [1]) / Vector3.Distance (comOrganRect [4], comOrganRect [1]);
			
			
		} else {
			disRatioY = Vector3.Distance(patientOrganRect[0],patientOrganRect[4])/Vector3.Distance(comOrganRect[0],comOrganRect[4]);
			
			
		}
		
		
		disCenter2pos.x *= disRatioX;
		disCenter2pos.y *= disRatioY;
		// The scaled offset is added to the patient's center in its local space, then converted to
		// world space.
		return patientBody.transform.TransformPoint (patientOrganRect [4] + disCenter2pos);
	}
	
	public static bool IsInRect (Vector3 up, Vector3 down, Vector3 left, Vector3 right, Vector3 pos)
	{
		// True when pos lies beyond the plane through up facing toward down. The left and right
		// points play no part in the test.
		Vector3 upPos = pos - up;
		Vector3 upDown = down - up;
		return Vector3.Dot(upPos,upDown) > 0f;
	}

	public void GetTarAreaStartEndPos(out Vector3 sPos, out Vector3 ePos)
	{
		// Most cases shorten the end so it lies 1.2 units from the start along the mapped
		// direction. Example: start (0,0,0) and end (0,3,0) give end (0,1.2,0). Brain keeps both
		// mapped points, amputation uses amputationPos for both unmapped, and any other type
		// returns zeros.
		switch (DiseaseMgr.Instance.curDiseaseType) {
		case DiseaseMgr.DiseaseType.Brain_Change:
		{
			sPos=TransformPointFromCom2Patient(PromptAreaList[28]);
			ePos=TransformPointFromCom2Patient(PromptAreaList[29]);
			break;
		}
		case DiseaseMgr.DiseaseType.ArmLeft_Amputation:
		case DiseaseMgr.DiseaseType.ArmRight_Amputation:
		case DiseaseMgr.DiseaseType.LegLeft_Amputation:
		case DiseaseMgr.DiseaseType.LegRight_Amputation:
		{
			sPos=Instance.amputationPos;
			ePos=sPos;
			break;
		}
		case DiseaseMgr.DiseaseType.Heart_Change:
		{
			sPos=TransformPointFromCom2Patient(PromptAreaList[0]);
			ePos=TransformPointFromCom2Patient(PromptAreaList[1]);
			var dir=(ePos-sPos).normalized;
			ePos=sPos+dir*1.2f;
			break;
		}
		case DiseaseMgr.DiseaseType.KidneyLeft_Change:
		case DiseaseMgr.DiseaseType.AdrinalGlandLeft_Excise:case DiseaseMgr.DiseaseType.KidneyLeft_Excise:
		case DiseaseMgr.DiseaseType.GallBladder_Excise:
		{
			sPos=TransformPointFromCom2Patient(PromptAreaList[14]);
			ePos=TransformPointFromCom2Patient(PromptAreaList[15]);
			var dir=(ePos-sPos).normalized;
			ePos=sPos+dir*1.2f;
			break;
		}
		case DiseaseMgr.DiseaseType.LiverLeft_Cut:
		{
			sPos=TransformPointFromCom2Patient(PromptAreaList[10]);
			ePos=TransformPointFromCom2Patient(PromptAreaList[11]);
			var dir=(ePos-sPos).normalized;
			ePos=sPos+dir*1.2f;

			break;
		}
		case DiseaseMgr.DiseaseType.Liver_Change:
		case DiseaseMgr.DiseaseType.LiverRight_Cut:
		{
			sPos=TransformPointFromCom2Patient(PromptAreaList[12]);
			ePos=TransformPointFromCom2Patient(PromptAreaList[13]);
			var dir=(ePos-sPos).normalized;
			ePos=sPos+dir*1.2f;
			break;
		}
		case DiseaseMgr.DiseaseType.Spleen_Excise:
		{
			sPos=TransformPointFromCom2Patient(PromptAreaList[26]);
			ePos=TransformPointFromCom2Patient(PromptAreaList[27]);
			var dir=(ePos-sPos).normalized;
			ePos=sPos+dir*1.2f;
			break;
		}

		case DiseaseMgr.DiseaseType.KidneyRight_Change:case DiseaseMgr.DiseaseType.AdrinalGlandRight_Excise:
		case DiseaseMgr.DiseaseType.KidneyRight_Excise:
		{
			sPos=TransformPointFromCom2Patient(PromptAreaList[16]);
			ePos=TransformPointFromCom2Patient(PromptAreaList[17]);
			var dir=(ePos-sPos).normalized;
			ePos=sPos+dir*1.2f;
			break;
		}
		case DiseaseMgr.DiseaseType.Pancreas_Excise:
		{
			sPos=TransformPointFromCom2Patient(PromptAreaList[20]);
			ePos=TransformPointFromCom2Patient(PromptAreaList[21]);
			var dir=(ePos-sPos).normalized;
			ePos=sPos+dir*1.2f;
			break;

		}
		
		
		case DiseaseMgr.DiseaseType.Stomach_Change:case DiseaseMgr.DiseaseType.ForeignBody:
		{
			sPos=TransformPointFromCom2Patient(PromptAreaList[18]);
			ePos=TransformPointFromCom2Patient(PromptAreaList[19]);
			var dir=(ePos-sPos).normalized;
			ePos=sPos+dir*1.2f;
			break;
			

		}
		case DiseaseMgr.DiseaseType.Dachang_ForeignBody:
		{
			sPos=TransformPointFromCom2Patient(PromptAreaList[22]);
			ePos=TransformPointFromCom2Patient(PromptAreaList[23]);
			var dir=(ePos-sPos).normalized;
			ePos=sPos+dir*1.2f;
			break;
			
		}
		case DiseaseMgr.DiseaseType.Appendix_Excise:
		{
			sPos=TransformPointFromCom2Patient(PromptAreaList[24]);
			ePos=TransformPointFromCom2Patient(PromptAreaList[25]);
			var dir=(ePos-sPos).normalized;
			ePos=sPos+dir*1.2f;
			break;
		}
		case DiseaseMgr.DiseaseType.LungLeftMax_Cut:
		{
			sPos=TransformPointFromCom2Patient(PromptAreaList[2]);
			ePos=TransformPointFromCom2Patient(PromptAreaList[3]);
			var dir=(ePos-sPos).normalized;
			ePos=sPos+dir*1.2f;
			break;
		}
		case DiseaseMgr.DiseaseType.LungLeftMin_Cut:
		{
			sPos=TransformPointFromCom2Patient(PromptAreaList[4]);
			ePos=TransformPointFromCom2Patient(PromptAreaList[5]);
			var dir=(ePos-sPos).normalized;
			ePos=sPos+dir*1.2f;
			break;
		}
		case DiseaseMgr.DiseaseType.LungRightMax_Cut:
		{
			sPos=TransformPointFromCom2Patient(PromptAreaList[6]);
			ePos=TransformPointFromCom2Patient(PromptAreaList[7]);
			var dir=(ePos-sPos).normalized;
			ePos=sPos+dir*1.2f;
			break;
		}
		case DiseaseMgr.DiseaseType.LungRightMin_Cut:
		{
			sPos=TransformPointFromCom2Patient(PromptAreaList[8]);
			ePos=TransformPointFromCom2Patient(PromptAreaList[9]);

			var dir=(ePos-sPos).normalized;
			ePos=sPos+dir*1.2f;
			break;
		}
		default:{sPos=Vector3.zero;ePos=Vector3.zero;break;}
		}
	}
	
	public GameObject DrawBandageTarArea ()
	{		
		// Returns null on low-performance devices; callers must handle that.
		if (DataManager.Instance.IsLowPerformance) {
			return null;
		}
		Vector3 sPos,ePos;
		GetTarAreaStartEndPos(out sPos,out ePos);
		
		GameObject bandageTarArea = new GameObject ("BandageTarArea");
		bandageTarArea.AddComponent<MeshRenderer> ();
		// Layer 9 holds both target meshes.
		bandageTarArea.layer = 9;
		MeshFilter bandageTarAreaMeshFilter = bandageTarArea.AddComponent<MeshFilter> ();
		bandageTarAreaMeshFilter.renderer.material = Resources.Load ("BandageTarArea") as Material;		
		// The strip is 0.4 wide here and 0.2 for the knife.
		bandageTarAreaMeshFilter.mesh = UIPlaying.DrawMesh(bandageTarAreaMeshFilter, sPos, ePos, 0.4f, false);
		bandageTarArea.AddComponent<SetTransVal> ();
		// In tutorials the object is moved to tutorialPos before the shared 0.1 lowering.
		if (DataManager.Instance.curLevelIndex < 0) {		
			bandageTarArea.transform.position = tutorialPos;
		}
		bandageTarArea.transform.position -= Vector3.up*0.1f;
		return bandageTarArea;
	}
	
	public GameObject DrawKnifeTarArea ()
	{
		// Same construction as DrawBandageTarArea, but narrower and without SetTransVal. The
		// caller owns the returned object.
		if (DataManager.Instance.IsLowPerformance) {
			return null;
		}
		Vector3 sPos,ePos;
		GetTarAreaStartEndPos(out sPos,out ePos);
		
		GameObject knifeTarArea = new GameObject ("KnifeTarArea");
		knifeTarArea.AddComponent<MeshRenderer> ();
		knifeTarArea.layer = 9;
		MeshFilter knifeTarAreaMeshFilter = knifeTarArea.AddComponent<MeshFilter> ();
		knifeTarAreaMeshFilter.renderer.material = Resources.Load ("KnifeTarArea") as Material;		
		knifeTarAreaMeshFilter.mesh = UIPlaying.DrawMesh(knifeTarAreaMeshFilter, sPos, ePos, 0.2f, false);
		if (DataManager.Instance.curLevelIndex < 0) {		
			knifeTarArea.transform.position = tutorialPos;
		}
		knifeTarArea.transform.position -= Vector3.up*0.1f;
		
		return knifeTarArea;
	}

	

	void SelectMaterial ()
	{
		Material material;
		// curOrganMat is an instantiated copy that gets tinted. The reference body's renderer is
		// given the loaded material, not that copy.
		if (DataManager.Instance.IsLowPerformance) {
			material = Resources.Load ("LowEffect") as Material;

			curOrganMat = (Material)Instantiate (material);
			curOrganMat.color = new Color (0.165f, 0.216f, 0.41f, 0.2f);
		} else {
			material = Resources.Load ("HighEffect") as Material;
			curOrganMat = (Material)Instantiate (material);
			curOrganMat.SetColor ("_node_5318", new Color (0.612f, 0,0.165f, 1f));//0.612,0,0.165
		}

		MeshRenderer patientRenderer = comPatientBody.GetComponent<MeshRenderer> ();
		if (patientRenderer != null) {
			patientRenderer.material = material;
		}
	}


	IEnumerator SetState ()
	{
		// Runs at the end of the first frame so subscribers registered in their own Start are
		// attached.
		yield return new WaitForEndOfFrame ();
		SetStateIfOut ();
	}
	
	void GeneratePatient (int index)
	{
		// Loads "PatientPrefab/patient" plus the index. It is parented under CTBed only in the CT
		// room.
		patientBody = Instantiate (Resources.Load ("PatientPrefab/patient" + index)) as GameObject;
		if (OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.CTRoom) {
			patientBody.transform.parent=this.CTBed.transform;
		}
	}
	void InitialAllMember(){


		// These poses are taken after the end-of-frame wait, so they reflect scene placement at
		// that time.
		brainOriPos = brain.transform.position;
		liverOriPos = liver.transform.position;
		heartOriPos = heart.transform.position;
		kidneyLOriPos = kidneyLeft.transform.position;
		kidneyROriPos = kidneyRight.transform.position;
		stomachOriPos = stomach.transform.position;
		
		brainOriRot = brain.transform.rotation;
		liverOriRot = liver.transform.rotation;
		heartOriRot = heart.transform.rotation;
		kidneyLOriRot = kidneyLeft.transform.rotation;
		kidneyROriRot = kidneyRight.transform.rotation;
		stomachOriRot = stomach.transform.rotation;
		
		//kind of operation information
		if (knifeWoundContainer == null) {
			knifeWoundContainer = new GameObject ("KnifeWoundContainer");
		}
		if (cureWoundContainer == null) {
			cureWoundContainer = new GameObject ("CureWoundContainer");
		}
		if(surturePromptContainer==null){
			surturePromptContainer=new GameObject("SurturePromptContainer");
		}
		if(bandageContainer==null){
			bandageContainer=new GameObject("BandageContainer");
		}
		//chut and generate wrongoptparticle
		if(wrongOptBloodContainer==null){
			wrongOptBloodContainer=new GameObject("WrongOptBloodContainer");
			wrongOptBloodContainer.AddComponent<WrongBloodMgr>();
		}
		wrongOptBloodPrb=Resources.Load("WrongOptBlood") as GameObject;
		
		// For Liver_Change the liver moves under throwContainer with a kinematic, gravity-free
		// body of mass 3 and takes the Throw layer, except under CutPoint objects.
		if (DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.Liver_Change) {
			liver.transform.parent = throwContainer.transform;
			liver.AddComponent<Rigidbody> ();
			liver.rigidbody.useGravity = false;
			liver.rigidbody.isKinematic = true;
			liver.rigidbody.mass = 3.0f;
			SetLayerRecursively (liver, LayerMask.NameToLayer ("Throw"));
		}
		
		// On regular levels any "_Change" disease other than the heart renames slot 0's tool.
		// Example: Liver_Change makes it "Liver". This relies on SortToolList having placed that
		// tool first.
		if (DataManager.Instance.curLevelIndex >= 0 && DiseaseMgr.Instance.curDiseaseType != DiseaseMgr.DiseaseType.Heart_Change
			&& DiseaseMgr.Instance.curDiseaseType.ToString ().EndsWith ("_Change")) {
			//the new organ of the level in the heart's place, first in the sorted list
			toolList [0].GetComponent<GenerateToolByName> ().toolName = DiseaseMgr.Instance.curDiseaseType.ToString ().Replace ("_Change", "");
		}
		
		// Resets both position rings and their write indices for the new session.
		posIndex=0;
		anesthesiaPosList=new List<Vector3>();
		disinfPosIndex=0;
		disinfectionPosList=new List<Vector3>();
	
			generateList=new List<GenerateToolByName>();
		for (int i=0;i<toolList.Count;i++)//get list in scene,not in ToolShop.
		{
			GenerateToolByName generateTool = toolList [i].GetComponent<GenerateToolByName> ();
			if (generateTool != null) {
				generateList.Add (generateTool);
			}
		}
		// Runs after generateList is rebuilt, because toolMap indexes into it.
		GetShopToolIndex ();
		// WaitForStartEnd resumes at the end of the following frame, so UpdateToolNum sees the
		// rebuilt lists.
		StartCoroutine (WaitForStartEnd ());
	}
	//read file to get transform in com patient and operate patient
	void ParsePatientOperationPos (int patientIndex)
	{
		TextAsset posTextAsset = Resources.Load ("PatientOperatePos") as TextAsset;
		//read file
		if(comPatientPosList==null){
			comPatientPosList=new List<Vector3>();
		}
		if(operatePosList==null){
			operatePosList=new List<Vector3>();
		}
		string[] posArr = posTextAsset.text.Split ('\n');
		
		// A missing patient line leaves both lists as they were. Parsed points are appended to any
		// existing contents.
		if (posArr.Length <= patientIndex) {
			return;
		}
		
		string[] comSinglePosArr = posArr [0].Split (' ');
		for (int i=0; i<comSinglePosArr.Length; i++) {
			string[] coords = comSinglePosArr [i].Split (',');
			Vector3 pos = new Vector3 (float.Parse (coords [0], System.Globalization.CultureInfo.InvariantCulture), float.Parse (coords [1], System.Globalization.CultureInfo.InvariantCulture), float.Parse (coords [2], System.Globalization.CultureInfo.InvariantCulture));
			// Every entry except the last eight is added twice, as itself and then mirrored by
			// negating x. Example: ten entries yield 2×2 + 8 = 12 points.
			if (i<comSinglePosArr.Length-8){
				this.comPatientPosList.Add (comPatientBody.transform.TransformPoint (pos));
				
				pos.x=-pos.x;
				this.comPatientPosList.Add (comPatientBody.transform.TransformPoint (pos));
			}
			else
				this.comPatientPosList.Add (comPatientBody.transform.TransformPoint (pos));
		}
		
		string[] singlePosArr = posArr [patientIndex].Split (' ');
		
		for (int i=0; i<singlePosArr.Length; i++) {
			string[] coords = singlePosArr [i].Split (',');			
			Vector3 pos = new Vector3 (float.Parse (coords [0], System.Globalization.CultureInfo.InvariantCulture), float.Parse (coords [1], System.Globalization.CultureInfo.InvariantCulture), float.Parse (coords [2], System.Globalization.CultureInfo.InvariantCulture));
			if (i<singlePosArr.Length-8){
				this.operatePosList.Add (patientBody.transform.TransformPoint (pos));
				
				pos.x=-pos.x;
				this.operatePosList.Add (patientBody.transform.TransformPoint (pos));
			}
			else
				this.operatePosList.Add (patientBody.transform.TransformPoint (pos));
		}
		
		// Slots 23 and 25 are overwritten with slot 21's point after parsing.
		this.operatePosList [23] = this.operatePosList [21];
		this.operatePosList [25] = this.operatePosList [21];
	}
	
	//to make sure this script started  after WaitForStartEnd
	IEnumerator WaitForStartEnd ()
	{
		// Delays one more end of frame so UpdateToolNum runs after InitialAllMember's lists are
		// complete.
		yield return new WaitForEndOfFrame ();
		UpdateToolNum ();
	}

	public Vector3 TutorialScreenPos{
		get{
			// Projects tutorialPos through the main camera; z holds the depth in world units.
			return Camera.mainCamera.WorldToScreenPoint(this.tutorialPos);
		}
	}

	void SelectToolUsed ()
	{
	}

	void PrepareOperationScence ()
	{
	}

	void OnDisable ()
	{
		// Cleared even if this was not the registered instance.
		Instance = null;
	}
	public void SetLayerRecursively (GameObject go, int layer)
	{
		// An object named CutPoint and everything under it keep their layers.
		if (go == null  || go.name=="CutPoint") {
			return;
		}
	
		go.layer = layer;
		for (int i=0; i<go.transform.childCount; i++) {
			SetLayerRecursively (go.transform.GetChild (i).gameObject, layer);
		}

	
	}
	public void FlyBones(){
		DataManager.Instance.isBoneFlys=true;
		for (int i=0; i<this.tutorialBone.transform.childCount; i++) {
			Transform bone = tutorialBone.transform.GetChild (i);
			// The push direction points from the skeleton root to each bone, biased 30 units
			// upward, then normalized.
			Vector3 dir = bone.position - tutorialBone.transform.position + Vector3.up * 30;
			dir=dir.normalized;
			// Random.Range with ints excludes the maximum, so index is 1 to 4. Example: index 1
			// gives torque axis (4,1,0) before normalizing. The force multiplier is 1 to 3. Every
			// child needs a rigidbody.
			int index=UnityEngine.Random.Range(1,5);
			Vector3 torqueDir=Vector3.up*index+Vector3.right*(5-index);
			torqueDir=torqueDir.normalized;
			bone.rigidbody.AddTorque(torqueDir*500);
			bone.rigidbody.AddForce(dir*400*UnityEngine.Random.Range(1,4));
		}
	}
}
