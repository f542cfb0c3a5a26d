/*
 * Fills a fixed pool of shop cells for the selected tab, using names, prices and descriptions read
 * from the ShopTool text resource. Start parses that resource before any tab change can index it,
 * and hands the first cell's buy button to DataManager. OnLabelChange maps each tab to a run of
 * tool types, or for the bag builds a packed list, then hides the unused cells and lays out the
 * grid again. Update polls DataManager's dirty flag to refresh the remaining counts shown in the
 * cells.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopLabelManager : MonoBehaviour {
	public enum LabelType
	{
		Aid,
		Supply,
		Tools,
		Bag,
	}
	public UIGrid gridScript;
	public UIScrollView scrollView;
	public ShopCell[] shopCellList;
	/// <summary>
	/// Row k of the resource describes tool type k+1, so all three lists are read at the type minus
	/// one.
	/// </summary>
	private List<string> toolNameList;
	private List<string> toolDescriptionList;
	private List<int> toolPriceList;
	
	private bool update=true;
	
	void Start ()
	{
		ParseShopToolText();
		// Resets the scroll position again once this frame has ended.
		StartCoroutine(WaitForStartEnd());
		
		DataManager.Instance.equipBtn=shopCellList[0].buyBtn;
	}
	
	void OnEnable ()
	{
		scrollView.ResetPosition();
	}
	
	public void SetBagState ()
	{
		// Next free cell; qualifying tools are packed from cell 0 with no gaps between them.
		int curIndex=0;
		for(int i=1;i<6;i++)
		{
			if(DataManager.Instance.IsToolInfinity((DataManager.ShopToolType)i)||
			DataManager.Instance.GetToolNum((DataManager.ShopToolType)i)>0 || DataManager.Instance.IsToolUsed((DataManager.ShopToolType)i))
			{
				shopCellList[curIndex].gameObject.SetActiveRecursively(true);
				shopCellList[curIndex].OnLabelChange((DataManager.ShopToolType)i,true);
				shopCellList[curIndex].SetToolInfo(toolPriceList[i-1],toolNameList[i-1],toolDescriptionList[i-1]);
				curIndex++;
			}
		}
		
		// Types 8 to 12 always follow the owned ones; if two of types 1 to 5 qualified, these fill
		// cells 2 to 6.
		for(int i=8;i<13;i++)
		{
			shopCellList[curIndex].gameObject.SetActiveRecursively(true);
			shopCellList[curIndex].OnLabelChange((DataManager.ShopToolType)i,true);
			shopCellList[curIndex].SetToolInfo(toolPriceList[i-1],toolNameList[i-1],toolDescriptionList[i-1]);
			curIndex++;
		}
		
		for(int i=curIndex;i<shopCellList.Length;i++)
		{
			shopCellList[i].gameObject.SetActiveRecursively(false);
		}
	}
	
	public void OnLabelChange (LabelType type)
	{
		if(type==LabelType.Bag)
		{
			SetBagState();
			
			gridScript.Reposition();
			scrollView.ResetPosition();
			return;
		}
		
		int activeCellNum=1;
		int startIndex=0;
		// Each tab maps to contiguous types: Supply shows types 1 to 5 from rows 0 to 4, Tools
		// shows types 6 and 7, and Aid shows types 14 to 17 from rows 13 to 16.
		switch(type)
		{
		case LabelType.Supply:
			activeCellNum=5;
			startIndex=1;
			break;
		case LabelType.Tools:
			activeCellNum=2;
			startIndex=6;
			break;
		case LabelType.Aid:
			activeCellNum=4;
			startIndex=14;
			break;
		}
		
		for(int i=0;i<shopCellList.Length;i++)
		{
			if(i<activeCellNum)
			{
				shopCellList[i].gameObject.SetActiveRecursively(true);
				shopCellList[i].OnLabelChange((DataManager.ShopToolType)(startIndex+i),false);
			
				int curStrIndex=startIndex+i-1;
				shopCellList[i].SetToolInfo(toolPriceList[curStrIndex],toolNameList[curStrIndex],toolDescriptionList[curStrIndex]);							
			}
			else
			{
				shopCellList[i].gameObject.SetActiveRecursively(false);
			}
		}
		
		gridScript.Reposition();
		scrollView.ResetPosition();
	}
	
	private IEnumerator WaitForStartEnd ()
	{
		yield return new WaitForEndOfFrame();
		
		scrollView.ResetPosition();
	}
	
	private void UpdateShopToolNum ()
	{
		for(int i=0;i<shopCellList.Length;i++)
		{
			shopCellList[i].UpdateRemainNum(false);
		}
	}
	
	void ParseShopToolText ()
	{
		TextAsset asset=Resources.Load("ShopTool") as TextAsset;
		if(toolNameList==null)
		{
			toolNameList=new List<string>();
		}
		else
		{
			toolNameList.Clear();
		}
		
		if(toolDescriptionList==null)
		{
			toolDescriptionList=new List<string>();
		}
		else
		{
			toolDescriptionList.Clear();
		}
		
		if(toolPriceList == null)
		{
			toolPriceList=new List<int>();
		}
		else
		{
			toolPriceList.Clear();
		}
		
		// Every line must split into name#price#description, or int.Parse or the field index
		// throws.
		string[] strArray=asset.text.Split('\n');
		for(int i=0;i<strArray.Length;i++)
		{
			string[] str=strArray[i].Split('#');
			toolNameList.Add(str[0]);
			toolPriceList.Add(int.Parse(str[1]));
			toolDescriptionList.Add(str[2]);
		}
	}
	
	void Update ()
	{
		if(DataManager.Instance.isShopToolNumDirty)
		{
			DataManager.Instance.isShopToolNumDirty=false;
			UpdateShopToolNum();
		}
	}
}
