/*
 * Confirmation panel for abandoning the in-game advice, which raises DataManager's isShowSBConfirm
 * flag while open and clears it in OnDestroy. Yes switches advice and expert mode off. No switches
 * advice back on and cancels the active tool, and on early levels it first rolls back wounds,
 * health and the advice step. Both buttons then close the panel.
 */
using UnityEngine;

public class UISBWarning : UIPanelFunc {
    private GameObject yesBtn;

    private GameObject noBtn;

    /// <summary>
    /// Advice index captured when the buttons are wired, so No can restore the step that was
    /// current when the panel opened.
    /// </summary>
    int oldAdvice = 0;


    protected override void PanelStart() {
        DataManager.Instance.isShowSBConfirm = true;

        Transform tf = transform.GetChild(0);
        yesBtn = tf.Find("YesBtn").gameObject;
        noBtn = tf.Find("NoBtn").gameObject;
        InitAllButton();

        if (UIPlaying.Instance.sbTutorial != null) {
            UIPlaying.Instance.sbTutorial.clickFinger.SetActiveRecursively(false);
        }

    }

    protected override void InitAllButton() {
        oldAdvice = UIPlaying.Instance.adviceIndex;
        ButtonBase btnBase = UIPanelFunc.InitSingleButton(yesBtn);
        btnBase.OnClick = OnYesBtnClick;
        btnBase.Init();
        btnBase = UIPanelFunc.InitSingleButton(noBtn);
        btnBase.OnClick = OnNoBtnClick;
        btnBase.Init();
    }


    void OnYesBtnClick(ButtonBase btnBase) {
        if (UIPlaying.Instance != null) {
            UIPlaying.Instance.needAdvice = false;
            UIPlaying.Instance.isUsingExpert = false;
            UIPlaying.Instance.HideAdvice();
        }
        Platform.Flurry_AbandonAdvice(DataManager.Instance.curLevelIndex);
        OnEscapeKeyBtnClick();
        

    }

    void OnNoBtnClick(ButtonBase btnBase) {
        // On tutorial levels past index 1 only the advice step is adjusted, and the method returns
        // before the wound and health rollback below.
        if (DataManager.Instance.curLevelIndex > 1&& DataManager.Instance.IsTutorialLevel) {
            // Steps back one when advice has reached needIn while the camera is not in, e.g.
            // adviceIndex 4 equal to needIn becomes 3.
            if (UIPlaying.Instance.adviceIndex == UIPlaying.Instance.needIn && !OperationCamMov.Instance.isIn) {
                UIPlaying.Instance.adviceIndex--;
            }
            UIPlaying.Instance.needAdvice = true;
            UIPlaying.Instance.OnToolCancelBtnClick(btnBase);
            OnEscapeKeyBtnClick();
            return;
        }

        if (DataManager.Instance.oldBleeding >=0 && DataManager.Instance.curLevelIndex >= 0 && DataManager.Instance.curLevelIndex < 3) {
            // Destroy is deferred to the end of the frame, so childCount stays constant and
            // indexing by i reaches every wound.
            for (int i = 0; i < SelectTool.Instance.knifeWoundContainer.transform.childCount; i++) {
                Destroy(SelectTool.Instance.knifeWoundContainer.transform.GetChild(i).gameObject);
            }


            if (UIPlaying.Instance != null) {
                UIPlaying.Instance.LoseHealthVal = DataManager.Instance.oldBleeding;
                UIPlaying.Instance.CurHalth = DataManager.Instance.oldHealth;
                // A saved advice of 3 is restored as 2, and any other value, e.g. 1, is restored
                // unchanged.
                if (oldAdvice == 3) {
                    UIPlaying.Instance.adviceIndex = 2;
                }
                else {
                    UIPlaying.Instance.adviceIndex = oldAdvice;
                }

                DataManager.Instance.knifeTimes = 0;
                DataManager.Instance.knifeTimesValid = true;
                
            }
        }
        UIPlaying.Instance.needAdvice = true;
        UIPlaying.Instance.OnToolCancelBtnClick(btnBase);
        OnEscapeKeyBtnClick();
    }

    private void OnDestroy() {
        DataManager.Instance.isShowSBConfirm = false;
    }
}
