/*
 * Shows a limited-time sale with one item and a countdown. SetSaleTime runs once a second, swaps
 * the visible item when DataManager's sale index changes and redraws the time. Buying bills a
 * product derived from the displayed index.
 */
using UnityEngine;

public class UISale : UIPanelFunc {
    public GameObject adrenaline;

    public GameObject bloodBag;

    public GameObject superStypic;

    public GameObject buyBtn;
    public GameObject crossBtn;

    public UISprite toolLittleSprite;

    public UILabel saleTimeLabel;
    protected override void PanelStart() {
        InitAllButton();

        Platform.Flurry_LTOShow(2 - DataManager.Instance.curSaleIndex);

        // Starting at -1 makes the first tick refresh the item whenever curSaleIndex is not -1.
        oldSaleIndex = -1;
        Platform.HideFeatureView();

        InvokeRepeating("SetSaleTime", 0, 1);
    }

    protected override void InitAllButton() {
        ButtonBase btnBase = UIPanelFunc.InitSingleButton(buyBtn);
        btnBase.OnClick = OnBuyBtnClick;
        btnBase.Init();

        btnBase = UIPanelFunc.InitSingleButton(crossBtn);
        btnBase.OnClick = OnCrossBtnClick;
        btnBase.Init();

    }

    void OnBuyBtnClick(ButtonBase btnBase) {


        Platform.Flurry_LTOBuy(4 - DataManager.Instance.curSaleIndex);
        // The product number comes from the displayed index, so indexes 0, 1 and 2 bill 11, 10 and
        // 9.
        Platform.Billing(11 - oldSaleIndex);
    }

    void OnCrossBtnClick(ButtonBase btnBase) {
        UIManager.Instance.DisableUIPanel(UIManager.UIPanelType.Sale);
    }

    private void SetCurSaleTool() {
        // An out-of-range index falls back to the nearest item, e.g. 5 is clamped to 2 and shows
        // the blood bag.
        oldSaleIndex = Mathf.Clamp(oldSaleIndex, 0, 2);

        adrenaline.active = false;
        bloodBag.active = false;
        superStypic.active = false;


        switch (oldSaleIndex) {
            case 0:
                superStypic.active = true;
                break;
            case 1:
                adrenaline.active = true;
                break;
            case 2:
                bloodBag.active = true;
                break;
        }
    }

    private int oldSaleIndex = 0;

    private void SetSaleTime() {
        if (oldSaleIndex != DataManager.Instance.curSaleIndex) {
            oldSaleIndex = DataManager.Instance.curSaleIndex;
            SetCurSaleTool();
        }

        // The time is wrapped to under 48 hours and then split into hours, minutes and seconds,
        // e.g. 3725 seconds shows 01:02:05.
        int total = DataManager.Instance.leftSaleTime % (48 * 60 * 60);

        int hour = total / (60 * 60);
        int min = total % (60 * 60) / 60;
        int second = total % 60;

        saleTimeLabel.text = hour.ToString("00") + ":" + min.ToString("00") + ":" + second.ToString("00");
    }

    private void OnDestroy() {
        // The feature view comes back only when no other panel remains open.
        if (UIManager.Instance.PanelNum == 0) {
            Platform.ShowFeatureView();
        }
    }
}
