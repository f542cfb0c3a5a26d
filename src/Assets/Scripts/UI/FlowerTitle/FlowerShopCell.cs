/*
 * One row of the shop or bag list: it shows a tool's sprite, count, name and description, plus a
 * button. OnLabelChange sets the tool type and mode, and SetToolInfo sets the texts and price.
 * Both end in UpdateRemainNum, which lays out the count label and shows the button either as a
 * price (shop) or as Equip/Equipped (bag). A click in the bag equips the tool and refreshes the
 * bag and in-game tool UI. A click in the shop charges the price and calls SetToolNum with 1, or
 * opens the Cash panel if cash is short. UpdateRemainNum uses the button parts cached in Start.
 */
using UnityEngine;

public class ShopCell : MonoBehaviour
{
    public GameObject buyBtn;

    public UISprite toolSprite;
    public UILabel remainNumLabel;
    public UILabel toolNameLabel;
    public UILabel toolDescriptionLabel;

    private DataManager.ShopToolType curType;
    private UILabel priceLabel;
    private UISprite buyBtnSprite;
    private UILabel buyBtnLabel;
    private BoxCollider buyBtnBoxCollider;
    private ShopLabelManager shopLabelMgr;

    private bool IsBag = false;
    private int toolPrice;
	// Use this for initialization
	void Start () 
    {
        ButtonBase btn = UIPanelFunc.InitSingleButton(buyBtn);
        btn.OnClick = OnBuyBtnClick;
        btn.Init(true, true, true);
        buyBtnSprite = buyBtn.GetComponent<UISprite>();
        // buyBtnLabel and priceLabel both point to the UILabel on the button's first child.
        buyBtnLabel = buyBtn.transform.GetChild(0).GetComponent<UILabel>();
        buyBtnBoxCollider = buyBtn.GetComponent<BoxCollider>();

        priceLabel = buyBtn.transform.GetChild(0).GetComponent<UILabel>();
        // The parent's ShopLabelManager is used after an equip to refresh the whole bag.
        shopLabelMgr = transform.parent.GetComponent<ShopLabelManager>();
	}

    /// <summary>
    /// 根据TOOLTYPE设置该页的物品
    /// </summary>
    public void OnLabelChange(DataManager.ShopToolType type, bool isBag = false)
    {
        curType = type;
        IsBag = isBag;
        toolSprite.spriteName = GetSpriteName(type);

        UpdateRemainNum(isBag);
    }

    /// <summary>
    /// 更新该工具栏的label
    /// </summary>
    public void UpdateRemainNum(bool isBag = false)
    {
        int num = DataManager.Instance.GetToolNum(curType);

        // Types 6 and 7 with at least one owned show "Owned"; the count label's parent is hidden
        // and the buy button is deactivated recursively.
        if((int)curType>=6 && (int)curType<=7 && num>0){
            remainNumLabel.transform.localEulerAngles = Vector3.zero;
            remainNumLabel.transform.localPosition = Vector3.right * 50;
            remainNumLabel.transform.parent.gameObject.active = false;
            remainNumLabel.text = "Owned";
            buyBtn.SetActiveRecursively(false);
        }else{
            // The count's parent is shown again only while this cell itself is active.
            if (gameObject.active)
            {
                remainNumLabel.transform.parent.gameObject.active = true;
            }

            // Types 8 to 12, and tools that DataManager reports as infinite, show an "8" rotated
            // 90 degrees, so it lies on its side; other tools show their plain count at size 18.
            if (((int)curType > 7 && (int)curType < 13) || DataManager.Instance.IsToolInfinity(curType))
            {
                remainNumLabel.transform.localPosition = new Vector3(55, -5, 0);
                remainNumLabel.transform.localEulerAngles = Vector3.forward * 90;
                remainNumLabel.text = "8";
                remainNumLabel.fontSize = 22;
            }
            else
            {
                remainNumLabel.transform.localPosition = Vector3.right * 50;
                remainNumLabel.transform.localEulerAngles = Vector3.zero;
                remainNumLabel.text = num.ToString();
                remainNumLabel.fontSize = 18;
            }
        }

        // In bag mode, an equipped tool gets a grey button with its collider off, so it cannot be
        // clicked again; an unequipped tool gets a bright, clickable "Equip". The label's first
        // child is hidden in bag mode and shown again in shop mode.
        if (isBag)
        {

            if (DataManager.Instance.IsToolEquipped(curType))
            {
                buyBtnLabel.text = "Equipped";
                buyBtnSprite.spriteName = "anniu_hui";
                buyBtnLabel.color = Color.white;
                buyBtnBoxCollider.enabled = false;
                buyBtnLabel.transform.localPosition = new Vector3(-32, 0, 0);
            }
            else
            {
                buyBtnLabel.text = "Equip";
                buyBtnLabel.color = Color.green;
                buyBtnSprite.spriteName = "anniu_liang";
                buyBtnBoxCollider.enabled = true;
                buyBtnLabel.transform.localPosition = new Vector3(-22, 0, 0);
            }
            buyBtnLabel.transform.GetChild(0).gameObject.active = false;
        }
        else
        {
            // Shop mode shows toolPrice, which stays 0 until SetToolInfo provides a price.
            buyBtnLabel.text = toolPrice.ToString();
            buyBtnLabel.color = Color.green;
            buyBtnSprite.spriteName = "anniu_liang";
            buyBtnBoxCollider.enabled = true;
            buyBtnLabel.transform.GetChild(0).gameObject.active = true;
            buyBtnLabel.transform.localPosition = new Vector3(-44, 0, 0);
        }
    }

    /// <summary>
    /// 传入道具的信息，然后设置道具的相关信息
    /// </summary>
    public void SetToolInfo(int price, string _toolName, string _toolDescription)
    {
        toolNameLabel.text = _toolName;
        toolDescriptionLabel.text = _toolDescription;
        toolPrice = price;
        // Re-running the layout keeps the button's price in step with the new price, using the
        // mode last set by OnLabelChange.
        UpdateRemainNum(IsBag);
    }

    /// <summary>
    /// 添加商店物品，或切换背包装备
    /// </summary>
    void OnBuyBtnClick(ButtonBase btn)
    {
        if (IsBag)
        {
            DataManager.Instance.SetToolEquipped(curType);
            shopLabelMgr.SetBagState();

            // The in-game tool selector and playing UI are refreshed only when their instances
            // exist.
            if(SelectTool.Instance != null)
            {
                SelectTool.Instance.UPdateToolEquipState();
            }

            if(UIPlaying.Instance != null)
            {
                UIPlaying.Instance.OnToolCancelBtnClick(null);
            }
        }
        else
        {
            // When cash is short, the Cash panel opens and nothing is charged or added.
            if (DataManager.Instance.CashNum < toolPrice)
            {
                UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Cash);
                
                return;
            }
            DataManager.Instance.CashNum -= toolPrice;//购买成功
            DataManager.Instance.SetToolNum(curType, 1);
            // This row is refreshed for shop mode after the purchase, and the aid button is
            // updated if the playing UI exists.
            UpdateRemainNum();
            
            if (UIPlaying.Instance != null)
            {
                UIPlaying.Instance.UpdateAidBtnState();

            }
        }
    }

    /// <summary>
    /// Maps each tool type to its sprite name; any type not listed gets an empty name. The method
    /// is static, so it can be used without a cell.
    /// </summary>
    public static string GetSpriteName(DataManager.ShopToolType type)
    {
        switch (type)
        {
            case DataManager.ShopToolType.Knife:
                return "shoushudao_01";
            case DataManager.ShopToolType.NeedleA:
                return "mazuizhen";
            case DataManager.ShopToolType.Tweezers:
                return "haimianqian_01";
            case DataManager.ShopToolType.Spray:
                return "penhu";
            case DataManager.ShopToolType.Bandage:
                return "shabu_01";
            case DataManager.ShopToolType.ElecSaw:
                return "zhuanzuan_01";
            case DataManager.ShopToolType.Drill:
                return "dianzuan_01";
            case DataManager.ShopToolType.LowKnife:
                return "baizhuang_dao";
            case DataManager.ShopToolType.LowSyrine:
                return "jinyangzhen_01";
            case DataManager.ShopToolType.LowTweezers:
                return "baizhuang_niezi";
            case DataManager.ShopToolType.LowSpray:
                return "baizhuang_penhu";
            case DataManager.ShopToolType.LowBandage:
                return "baizhuang_bengdai";
            case DataManager.ShopToolType.AED:
                return "chuChanQi";
            case DataManager.ShopToolType.BloodBag:
                return "xueBao";
            case DataManager.ShopToolType.NeedleB:
                return "shenShangXian";
            case DataManager.ShopToolType.SuperStyptic:
                return "zhiXueYao";
            case DataManager.ShopToolType.Expert:
                return "expert";
            default:
                return string.Empty;
        }
    }
}
