/*
 * Drives one level button on the level-select screen. Assigning Index reads the saved unlock key
 * and star count, chooses the picture sprites and label text, and grays the button with its star
 * requirement when locked. Tapping a locked button hands the button to DataManager and opens the
 * Notice panel. Tapping an unlocked one resets per-run data, picks a disease and patient, fills in
 * the patient's name and texts, and loads the scene for the level type. Non-negative indices come
 * in groups of four, every fourth being a battle level, and indices -4 to -1 are special levels
 * handled apart.
 */
using UnityEngine;
using System.Collections.Generic;

public class SingleLevel : MonoBehaviour {

	public UISprite[] stars;
	public UISprite levelPic;
	public UISprite subLevelPic;
	public UISprite lockSprite;
    public UILabel levelIndexLabel;
    public BoxCollider btnBoxCollider;
	
	/// <summary>
	/// Fetched lazily in SetLock as the first child of lockSprite.
	/// </summary>
	private UILabel unlockStarNumLabel;

    public UILevelSelect levelSelectSprite;

	private int levelType=0;
	public int index=0;
	/// <summary>
	/// Written only by SetLock; OnBtnClick reads it to choose between the Notice panel and starting
	/// the level.
	/// </summary>
	private bool IsLocked=false;
	
	/// <summary>
	/// Routes clicks on btnBoxCollider's object to OnBtnClick.
	/// </summary>
	void Start () {
        ButtonBase singleButton = UIPanelFunc.InitSingleButton(btnBoxCollider.transform.gameObject);
        singleButton.OnClick = OnBtnClick;
        singleButton.Init();
	}
	
	public int LevelType
	{
		get{return levelType;}
		set{levelType=value;}
	}
	
	public int Index
	{
		get{return index;}
		// Setting the index refreshes the whole button, and the order matters: index -1 is forced
		// open after the key check, and the saved star count at the end overrides the zero stars
		// that locking sets.
		set
		{
			index=value;
			// A level stays locked until a PlayerPrefs key of "Unlock" plus the index exists, e.g.
			// "Unlock5" for index 5.
			SetLock(!(PlayerPrefs.HasKey("Unlock"+index.ToString())));
			
            // Index -4 is the tutorial level: while the tutorial is at SelectLevel, this button is
            // registered and highlighted for a click.
            if(index==-4)
            {
                if(UITutorial.Instance!=null && UITutorial.Instance.curTutorialStep==UITutorial.TutorialStep.SelectLevel)
                {
                    UITutorial.Instance.SetDisplayBtn(btnBoxCollider.gameObject, UITutorial.DisplayBtnType.TutorialLevel_1);   
                    UITutorial.Instance.ShowHighLightBtn(UITutorial.DisplayBtnType.TutorialLevel_1, UITutorial.GestureType.Click);
                }
            }
            
			if(index==-1)
			{
				SetLock(false);
			}

			StarNumber(DataManager.Instance.GetLevelStar(index));
			UpdateInfo();
			
			if(levelIndexLabel!=null)
			{
				// Indices -4 and -3 read "Ex. 1" and "Ex. 2" (index + 5); -2 reads "No. 1".
				if(index<-2)
					levelIndexLabel.text="Ex. "+(index+5).ToString()+"";//Ex. Level Index
				else if(index==-2)
					levelIndexLabel.text="No. "+1.ToString()+"";
				else
				{
					// The number skips battle slots: index 5 gives 5/4*3 + 5%4 + 1 = 3 + 1 + 1 =
					// 5.
					int levelNo=index/4*3+index%4+1;
					levelIndexLabel.text="No. "+levelNo.ToString()+"";
				}
			}
		}
	}

	/// <summary>
	/// Special indices get fixed picture names; regular levels take a sprite number from
	/// UILevelSelect.spriteNameIndexList and a type from DataManager.levelTypeList (1 operation, 2
	/// elevator, 3 ambulance), and the secondary picture shows the next kind in the cycle
	/// operation, elevator, ambulance, battle.
	/// </summary>
	void UpdateInfo ()
	{
		switch(index)
		{
		case -4:
			levelPic.spriteName="operation1";
			break;
		case -3:
			levelPic.spriteName="operation2";
			break;
		case -2:
			levelPic.spriteName="operation1";
			break;
		}
		
		// Negative indices stop here and never read spriteNameIndexList; their sub picture cycles
		// ambulance1 to 3, e.g. -3 gives (1 % 3) + 1 = 2.
		if(index<0)
		{
			if(subLevelPic!=null)
			{
				subLevelPic.spriteName="ambulance"+((index+4)%3+1)+"";
			}
			return;
		}

		// Falls back to the LevelSelect child under the first UIRoot when the reference is not
		// assigned.
		if(levelSelectSprite==null)
		{
			levelSelectSprite = UIRoot.list[0].transform.Find("LevelSelect").GetComponent<UILevelSelect>();
		}

		int sprIndex = levelSelectSprite.spriteNameIndexList[index];

		// Every fourth slot (index 3, 7, 11 and so on) is a battle level with no entry in
		// levelTypeList.
		if(index%4==3)
		{
			//Battle
			levelPic.spriteName="battle" + sprIndex + "";
		}
		else
		{
			// realIndex counts only the non-battle levels before this one: index 6 gives 1*3 + 2 =
			// 5.
			int realIndex=index/4*3+index%4;
			switch(DataManager.Instance.levelTypeList[realIndex])
			{
			case 1:
					levelPic.spriteName="operation" + sprIndex + "";
				if(subLevelPic!=null)
				{
					// (sprIndex+1)%2+1 alternates the sub picture: sprIndex 1 gives elevator1,
					// sprIndex 2 gives elevator2.
					subLevelPic.spriteName="elevator" + ((sprIndex+1)% 2 + 1) + "";
				}
				break;
			case 2:
				levelPic.spriteName="elevator" + sprIndex + "";
				if(subLevelPic!=null)
				{
					subLevelPic.spriteName="ambulance" + ((sprIndex+1)% 3 + 1) + "";
				}
				break;
			case 3:
				levelPic.spriteName="ambulance" + sprIndex + "";
				if(subLevelPic!=null)
				{
					subLevelPic.spriteName="battle" + ((sprIndex+1) % 3 + 1) + "";
				}
				break;
			}
		}
	}

    /// <summary>
    /// patientIndex first gets a random 1 to 10, since Range's int upper bound is exclusive; the
    /// switch on index + 1 then overrides both fields for the listed values. Unlisted values, such
    /// as index -1 (case 0), keep the random patient and leave curDiseaseType as it was.
    /// </summary>
    public void SelectDiseaseAndPatient()
    {
        DiseaseMgr.Instance.patientIndex = UnityEngine.Random.Range(1, 11);
        switch (index + 1)
        {
            // Indices -4, -3, -2 and 0 land here.
            case -3:
            case -2:
            case -1:
            case 1:
                DiseaseMgr.Instance.curDiseaseType = DiseaseMgr.DiseaseType.Heart_Change;
                DiseaseMgr.Instance.patientIndex = 1;
                break;
            case 13:
            case 31:
            case 36:
                DiseaseMgr.Instance.curDiseaseType = DiseaseMgr.DiseaseType.Heart_Change;
                DiseaseMgr.Instance.patientIndex = 3;
                break;
            case 38:
            case 47:
            case 63:
            case 64:
                DiseaseMgr.Instance.curDiseaseType = DiseaseMgr.DiseaseType.Brain_Change;
                DiseaseMgr.Instance.patientIndex = 2;
                break;
            case 3:
                DiseaseMgr.Instance.curDiseaseType = DiseaseMgr.DiseaseType.Appendix_Excise;
                DiseaseMgr.Instance.patientIndex = 4;
                break;
            case 9:
            case 44:
            case 53:
                DiseaseMgr.Instance.curDiseaseType = DiseaseMgr.DiseaseType.Appendix_Excise;
                DiseaseMgr.Instance.patientIndex = 8;
                break;
            case 17:
            case 24:
            case 33:
            case 42:
                DiseaseMgr.Instance.curDiseaseType = DiseaseMgr.DiseaseType.Pancreas_Excise;
                DiseaseMgr.Instance.patientIndex = 6;
                break;
            case 16:
            case 30:
            case 37:
            case 46:
                DiseaseMgr.Instance.curDiseaseType = DiseaseMgr.DiseaseType.Stomach_Change;
                DiseaseMgr.Instance.patientIndex = 4;
                break;
            case 11:
            case 20:
            case 25:
            case 58:
                DiseaseMgr.Instance.curDiseaseType = DiseaseMgr.DiseaseType.Spleen_Excise;
                DiseaseMgr.Instance.patientIndex = 10;
                break;
            case 2:
            case 7:
            case 8:
            case 22:
                DiseaseMgr.Instance.curDiseaseType = DiseaseMgr.DiseaseType.ForeignBody;
                DiseaseMgr.Instance.patientIndex = 9;
                break;
            case 19:
            case 26:
            case 41:
            case 60:
                DiseaseMgr.Instance.curDiseaseType = DiseaseMgr.DiseaseType.Liver_Change;
                DiseaseMgr.Instance.patientIndex = 8;
                break;
            case 6:
            case 18:
            case 45:
            case 48:
                // Adding 0 or 1 to the enum gives either the chosen member or the one whose value
                // is one higher.
                DiseaseMgr.Instance.curDiseaseType = (UnityEngine.Random.Range(0, 2) == 0 ? DiseaseMgr.DiseaseType.KidneyLeft_Change : DiseaseMgr.DiseaseType.KidneyLeft_Excise) + UnityEngine.Random.Range(0, 2);
                DiseaseMgr.Instance.patientIndex = 7;
                break;
            case 14:
            case 27:
            case 51:
            case 56:
                DiseaseMgr.Instance.curDiseaseType = (UnityEngine.Random.Range(0, 2) == 0 ? DiseaseMgr.DiseaseType.Bone_Change : DiseaseMgr.DiseaseType.Bone_Excise);
                DiseaseMgr.Instance.patientIndex = 5;
                break;
            case 23:
            case 40:
            case 55:
            case 57:
                DiseaseMgr.Instance.curDiseaseType = (UnityEngine.Random.Range(0, 2) == 0 ? DiseaseMgr.DiseaseType.Artery_Change : DiseaseMgr.DiseaseType.Vein_Change);
                DiseaseMgr.Instance.patientIndex = 7;
                break;
            case 28:
            case 34:
            case 54:
            case 59:
                DiseaseMgr.Instance.curDiseaseType = DiseaseMgr.DiseaseType.GallBladder_Excise;
                DiseaseMgr.Instance.patientIndex = 7;
                break;
            case 10:
            case 21:
            case 32:
            case 50:
                DiseaseMgr.Instance.curDiseaseType = (UnityEngine.Random.Range(0, 2) == 0 ? DiseaseMgr.DiseaseType.lIntestine_Transplant : DiseaseMgr.DiseaseType.sIntestine_Transplant);
                DiseaseMgr.Instance.patientIndex = 5;
                break;
            case 39:
            case 43:
            case 52:
            case 61:
                DiseaseMgr.Instance.curDiseaseType = DiseaseMgr.DiseaseType.Dachang_ForeignBody;
                DiseaseMgr.Instance.patientIndex = 4;
                break;
            case 5:
            case 12:
            case 15:
            case 35:
                DiseaseMgr.Instance.curDiseaseType = SelectLungOperationType();
                DiseaseMgr.Instance.patientIndex = 7;
                break;
            case 4:
            case 29:
            case 49:
            case 62:
                DiseaseMgr.Instance.curDiseaseType = SelectAmputationType();
                // Amputation patients are 11 or 12.
                DiseaseMgr.Instance.patientIndex = UnityEngine.Random.Range(11, 13);
                break;
        }
    }

    private DiseaseMgr.DiseaseType SelectAmputationType()
    {
        // Range(0, 5) yields 0 to 4; 3 and 4 both reach the default, so the right leg comes up for
        // two of the five values.
        switch (UnityEngine.Random.Range(0, 5))
        {
            case 0:
                return DiseaseMgr.DiseaseType.ArmLeft_Amputation;
            case 1:
                return DiseaseMgr.DiseaseType.ArmRight_Amputation;
            case 2:
                return DiseaseMgr.DiseaseType.LegLeft_Amputation;
            default:
                return DiseaseMgr.DiseaseType.LegRight_Amputation;
        }
    }

    private DiseaseMgr.DiseaseType SelectLungOperationType()
    {
        // Range(0, 4) yields 0 to 3, one of the four Cut types.
        switch (UnityEngine.Random.Range(0, 4))
        {
            case 0:
                return DiseaseMgr.DiseaseType.LungLeftMin_Cut;
            case 1:
                return DiseaseMgr.DiseaseType.LungRightMin_Cut;
            case 2:
                return DiseaseMgr.DiseaseType.LungLeftMax_Cut;
            case 3:
                return DiseaseMgr.DiseaseType.LungRightMax_Cut;
            case 4:
                return DiseaseMgr.DiseaseType.LungLeft_Excise;
            case 5:
                return DiseaseMgr.DiseaseType.LungRight_Excise;
            default:
                return DiseaseMgr.DiseaseType.LungLeft_Excise;
        }
    }

    private void OnBtnClick(ButtonBase btnBase)
    {
        if (IsLocked)
        {
            // Records which level and which button were tapped so the Notice panel can act on
            // them.
            DataManager.Instance.curLevelIndex = index;
            DataManager.Instance.singleLevel = this;
            UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Notice);
        }
        else
        {
			// Per-run state in DataManager and DiseaseMgr is reset before any scene loads.
			DataManager.Instance.milliSecPast=0;
            DataManager.Instance.curLevelIndex = index;
            DataManager.Instance.finishCTGame = false;
            DataManager.Instance.winCTGame = false;
            DataManager.Instance.isFirstIn = false;
            DiseaseMgr.Instance.foreignBodyNum = 3;
            DiseaseMgr.Instance.foreignBodyAppear = 0;
            if (UIManager.Instance.IsFirstPlay)
            {
                UIManager.Instance.IsFirstPlay = false;
            }
            // Has to run before GeneratePatientInfo, which derives the patient's sex from
            // patientIndex.
            SelectDiseaseAndPatient();

            // Indices -4, -3 and -2 skip the energy and tool checks and spend no energy.
            if (index < -1)
            {
                GeneratePatientInfo();
                switch (index)
                {
                    case -4:
                    case -3:
                        UIManager.Instance.LoadScence("OperationScence");
                        break;
                    case -2:
                        UIManager.Instance.LoadScence("CTRoom");
                        break;
                }
                SetFlurryInfo();
            }
            else
            {
                // With no energy the Energy panel opens and nothing is spent.
                if (DataManager.Instance.EnergyNum < 1)
                {
                    UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Energy);
                    return;
                }

                // Patient info is written before the tool check, so a Warning return leaves the
                // new patient data in DataManager while energy and the operation count stay
                // untouched.
                GeneratePatientInfo();
                List<DataManager.ShopToolType> needToolTypeList = DataManager.Instance.CheckShopToolNum();
                if (needToolTypeList.Count != 0)
                {
                    UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Warning);
                    return;
                }

                SetFlurryInfo();

                // The count and the energy change only after both checks pass.
                DataManager.Instance.TotalOperationNum++;
                DataManager.Instance.EnergyNum--;

                if (index % 4 == 3)
                {
                    UIManager.Instance.LoadScence("BattleFieldHospital");
                }
                else
                {
                    int realIndex=index/4*3+index%4;
                    switch (DataManager.Instance.levelTypeList[realIndex])
                    {
                        case 1:
                            UIManager.Instance.LoadScence("OperationScence");
                            break;
                        case 2:
                            UIManager.Instance.LoadScence("ElevatorScence");
                            break;
                        case 3:
                            UIManager.Instance.LoadScence("Ambulance");
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends a level-start event on every start, and a first-play event once per level, remembered
    /// by the PlayerPrefs key "FirstPlay" plus the level index.
    /// </summary>
    private void SetFlurryInfo()
    {
        Platform.Flurry_LevelStart(DataManager.Instance.curLevelIndex);
        string keyStr = "FirstPlay" + DataManager.Instance.curLevelIndex;
        if (!PlayerPrefs.HasKey(keyStr))
        {
            Platform.Flurry_LevelFirstPlay(DataManager.Instance.curLevelIndex);
            PlayerPrefs.SetInt(keyStr, 0);
            PlayerPrefs.Save();
        }
    }
	
	/// <summary>
	/// Locking grays both pictures, shows the lock sprite with the stars needed and hides the
	/// stars; unlocking restores white and hides the lock. IsLocked is stored last.
	/// </summary>
	public void SetLock (bool isLocked)
	{
		if(isLocked)
		{
			Color grayColor=new Color(0.32f,0.32f,0.32f,1);
			lockSprite.gameObject.SetActiveRecursively(true);
			// A locked button stays tappable, which opens the Notice panel, only once the
			// "Unlock0" key exists; before that it ignores taps.
			btnBoxCollider.enabled=PlayerPrefs.HasKey("Unlock0");
			levelPic.color=grayColor;
			if(subLevelPic!=null)
			{
				subLevelPic.color=grayColor;
			}
			
			if(unlockStarNumLabel==null)
			{
				unlockStarNumLabel=lockSprite.transform.GetChild(0).GetComponent<UILabel>();
			}
			// -3 needs 3 stars, -2 needs 6, and regular levels read unlockStarNumList; for -4 and
			// -1 the label text is left as it was.
			if(index==-3)
			{
				unlockStarNumLabel.text="3";
			}
			else if(index==-2)
			{
				unlockStarNumLabel.text="6";
			}
			else if(index>=0)
			{
				unlockStarNumLabel.text=DataManager.Instance.unlockStarNumList[index].ToString();
			}
			
			StarNumber(0);
		}
		else
		{
			lockSprite.gameObject.SetActiveRecursively(false);
			btnBoxCollider.enabled=true;
			levelPic.color=Color.white;
			if(subLevelPic!=null)
			{
				subLevelPic.color=Color.white;
			}
		}
		
		IsLocked=isLocked;
	}

	/// <summary>
	/// Clamps to 0 to 3 and shows that many of the three star sprites from the left, e.g. 5 shows
	/// all three and -1 shows none.
	/// </summary>
	public void StarNumber (int starNum)
	{
		starNum=Mathf.Clamp(starNum,0,3);
		for(int i=0;i<3;i++)
		{
			if(i<starNum)
			{
				stars[i].enabled=true;
			}
			else
			{
				stars[i].enabled=false;
			}
		}
	}
	
	private void GeneratePatientInfo ()
	{
		// An odd patientIndex means male.
		bool male=DiseaseMgr.Instance.patientIndex%2==1;
		DataManager.Instance.patientSex=male?"Male":"Female";
		DataManager.Instance.patientName=GeneratePatientName(male);
		
		int curIndex=Mathf.Max(0,index);
		int strIndex=0;
		if(index<0)
		{
			if(index<-2)
			{
				strIndex=0;
			}
			else
			{
				strIndex=34;
			}
		}
		else
		{
			if(curIndex%4==3)
			{
				strIndex=48+curIndex/4;
			}
			else
			{
				strIndex=curIndex/4*3+curIndex%4;
			}
		}
		DataManager.Instance.descriptionStr=GetDiseaseDescription(strIndex);
		DataManager.Instance.operationStr=GetOperationStr(strIndex);
	}
	
	/// <summary>
	/// Takes one random line from FamilyName and one from ManName or WomanName and returns them as
	/// "given family".
	/// </summary>
	private string GeneratePatientName (bool isMale)
	{
		TextAsset asset=Resources.Load("FamilyName") as TextAsset;
		string[] strArray=asset.text.Split('\n');
		string strFamilyName=strArray[Random.Range(0,strArray.Length)];
		
		if(isMale)
		{
			asset=Resources.Load("ManName") as TextAsset;
		}
		else
		{
			asset=Resources.Load("WomanName") as TextAsset;
		}
		strArray=asset.text.Split('\n');
		string strGivenName=strArray[Random.Range(0,strArray.Length)];
		
		asset=null;
		strArray=null;
		
		return strGivenName+" "+strFamilyName;
	}
	
	/// <summary>
	/// strIndex is a zero-based line of the DiseaseDescription asset, which is loaded and split
	/// again on each call.
	/// </summary>
	private string GetDiseaseDescription (int strIndex)
	{
		TextAsset asset=Resources.Load("DiseaseDescription") as TextAsset;
		string[] strArray=asset.text.Split('\n');
		
		return strArray[strIndex];
	}
	
	/// <summary>
	/// Reads the same line number as GetDiseaseDescription, so the description and operation texts
	/// stay paired.
	/// </summary>
	private string GetOperationStr (int strIndex)
	{
		TextAsset asset=Resources.Load("Operation") as TextAsset;
		string[] strArray=asset.text.Split('\n');
		
		return strArray[strIndex];
	}
}
