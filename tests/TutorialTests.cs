using UnityEngine;
using Xunit;

// The tutorials: the first play through Ex. 1 and Ex. 2, the nurse's step advice in the first levels and the aid tutorials
// that show once, when the level first calls for them.
public class TutorialTests
{
    [Fact]
    public void ANewPlayerIsLedFromTheWelcomeThroughEx1AndBackToTheFreeMainMenu()
    {
        // A new saved game: IsFirstPlay is still set, so the welcome shows.
        Play.ToMenu(Play.NewData());
        Assert.Equal("Good day doctor, there are many patients need help everyday! We'd be hurry!", TutorialText());
        Play.Do("tap BackBtn");
        // Each "wait 2" lets the next tutorial step come up before it is checked.
        Play.Do("wait 2");
        Assert.Contains("* UIRoot/Tutorial/LevelBtn", Play.Do("show"));
        Play.Do("tap LevelBtn");
        Assert.Contains("UIRoot/Tutorial/Level1/IndexLabel \"Ex. 1\"", Play.Do("show"));
        Play.Do("tap Tutorial/Level1");
        Play.Do("wait 3");
        // Ex. 1 runs as level index -4, and starting it clears IsFirstPlay.
        Assert.Equal(-4, DataManager.Instance.curLevelIndex);
        Assert.False(DataManager.Instance.IsFirstPlay);

        // The HP bar, then a drag of the view, then the tool box
        Assert.StartsWith("This is the HP bar of the patient", TutorialText());
        Assert.Contains("UIRoot/Tutorial/Fill sprite=xuetiao", Play.Do("show"));
        Play.Do("tap BackBtn");
        Play.Do("wait 2");
        Assert.Equal("You can drag to adjust the view of this room.", TutorialText());
        Assert.Contains("UIRoot/Tutorial/RightAndLeftGesture", Play.Do("show"));
        Play.Do("drag Tutorial/ToolUsedBtn 400,400");
        Play.Do("wait 2");
        Assert.StartsWith("Before start a surgery, you need to disinfect the patient.", TutorialText());
        Assert.Contains("UIRoot/Tutorial/RightDragGesture", Play.Do("show"));
        // Opening the box moves the step on to SelectTweezers.
        Play.Do("tap Tutorial/Arrow");
        Assert.Equal(UITutorial.TutorialStep.SelectTweezers, UITutorial.Instance.curTutorialStep);

        // The forceps wipe the marked place, then the narcosis goes in there, each shown by a gesture
        Play.Do("tap Tool1");
        Assert.Contains("UIRoot/Tutorial/MovAroundGesture/Hand", Play.Do("show"));
        Vector3 t = SelectTool.Instance.tutorialPos;
        // A wipe one unit each side of tutorialPos, where the gesture points.
        Wounds.Cut(t - Vector3.right, t + Vector3.right);
        Assert.StartsWith("After disinfection, we need to make the patient narcosis", TutorialText());
        Assert.Equal(UITutorial.TutorialStep.SelectSyrine, UITutorial.Instance.curTutorialStep);
        // Each finished step puts the tool down, so the next one must be taken from the box again.
        Assert.Null(SelectTool.Instance.curTool);
        Assert.Contains("UIRoot/Tutorial/RightDragGesture", Play.Do("show"));   // back to the tool box
        Play.Do("tap Tutorial/Arrow");
        Play.Do("tap Tool2");
        Assert.Contains("UIRoot/Tutorial/ClickGesture/Hand", Play.Do("show"));
        Play.Do("tap " + Play.At(t));
        Assert.Equal("Important step is coming, select scalpel now.", TutorialText());
        Assert.Equal(UITutorial.TutorialStep.SelectKnife, UITutorial.Instance.curTutorialStep);
        Assert.Null(SelectTool.Instance.curTool);

        // The scalpel's cut along the marked place, shown by a gesture, opens the patient
        Play.Do("tap Tutorial/Arrow");
        Play.Do("tap Tool3");
        Assert.Contains("UIRoot/Tutorial/MovStraightGesture", Play.Do("show"));
        // The cut runs 1.3 units each way along z through tutorialPos.
        Wounds.Cut(t - Vector3.forward * 1.3f, t + Vector3.forward * 1.3f);
        Assert.Equal("It's time to open cut. The wound start to bleed, hurry!", TutorialText());
        Assert.Null(SelectTool.Instance.curTool);
        Play.Do("tap Tutorial/Arrow");
        Play.Do("tap Tool4");
        Assert.Contains("UIRoot/Tutorial/ClickGesture/Hand", Play.Do("show"));
        KnifeWoundMgr wound = Wounds.Wound(0);
        Play.Do("drag " + Play.At(Wounds.Centre(wound)) + " " + Play.At(Wounds.Centre(wound)));
        Wounds.Spread(Wounds.Centre(wound));
        Assert.StartsWith("You can get into the patient", TutorialText());
        // CamMovBtn takes the camera into the patient.
        Play.Do("tap Tutorial/CamMovBtn");
        Play.Do("wait 2");
        Assert.Equal("Great! You have finished open cut for surgery correctly!", TutorialText());
        Play.Do("tap Tutorial/BackBtn");
        Play.Do("wait 2");
        string screen = Play.Do("show");
        Assert.Contains("panel UIRoot/GameWin", screen);
        Assert.Contains("UIRoot/Tutorial/ClickGesture/Hand", screen);    // pointing at the next exercise
        // Winning Ex. 1 saves Unlock-3, and the Ex. 2 tests start from it.
        Assert.True(PlayerPrefs.HasKey("Unlock-3"));

        // Home, the menus are free: no tutorial, and the back key closes the daily bonus
        Play.Do("tap GameWin/Paper/HomeBtn");
        Play.Do("wait 3");
        Assert.Equal("MainUI", Application.loadedLevelName);
        screen = Play.Do("show");
        Assert.DoesNotContain("panel UIRoot/Tutorial", screen);
        Assert.Contains("panel UIRoot/DailyBonus", screen);
        // The back key closes the daily bonus, and no panel is left.
        Play.Do("back");
        Assert.Equal(0, UIManager.Instance.PanelNum);
    }

    [Fact]
    public void Ex2IsLedFromTheHammerToTheSignatureAndOpensNo1()
    {
        // Unlock-3 opens Ex. 2 at Page0/Level2.
        Play.ToFreeMenu(Play.ReturningWith("Unlock-3", 0));
        Play.Do("tap LevelBtn");
        Play.Do("tap Page0/Level2");
        Play.Do("wait 3");
        Assert.Equal(UITutorial.TutorialStep.OpenBoxHammer, UITutorial.Instance.curTutorialStep);
        Play.Do("wait 1");
        Play.Do("tap Tutorial/BackBtn");

        // The hammer breaks the bones, which fly off; the laser cuts the heart off and its vessels bleed
        Play.Do("tap Tutorial/Arrow");
        // In Ex. 2's box, Tool1 is the hammer, Tool2 the laser, Tool3 the styptic, Tool4 the new
        // heart, Tool5 the needle and Tool6 the gauze.
        Play.Do("tap Tool1");
        // Bone0 to Bone4, each tapped once.
        for (int i = 0; i < 5; i++)
            Play.Do("tap TutorialBone/Bone" + i);
        Play.Do("tap Tutorial/CancelBtn");
        Play.Do("wait 1");
        Play.Do("tap Tutorial/BackBtn");
        Play.Do("wait 1");
        Assert.Equal(UITutorial.TutorialStep.SelectLazer, UITutorial.Instance.curTutorialStep);
        Play.Do("tap Tutorial/Arrow");
        Play.Do("tap Tool2");
        Heart heart = Play.Object("Organs/Heart").GetComponent<Heart>();
        // Repeats the laser until the heart is cut off, however many rounds it takes.
        while (!heart.isCutOff)
            OrganTests.Laser(heart.transform.Find("CutPoint").gameObject, 40);
        Assert.StartsWith("The vessel is bleeding terribly!", TutorialText());
        // The cut vessels bleed 15.
        Assert.Equal(15, UIPlaying.Instance.LoseHealthVal);

        // The styptic sprayed there stops it, and the new heart's button comes on
        Play.Do("tap Tutorial/Arrow");
        Play.Do("tap Tool3");
        // heartOriPos is where the heart was. The styptic, and then the new heart, go there.
        Vector3 place = SelectTool.Instance.heartOriPos;
        Play.Do("drag " + Play.At(place) + " " + Play.At(place + Vector3.right));
        Assert.Equal(0, UIPlaying.Instance.LoseHealthVal);
        Assert.StartsWith("That's it! Choose a new heart", TutorialText());
        Play.Do("tap Tutorial/Arrow");
        Play.Do("tap Tool4");
        Assert.Equal("ZZHeart(Clone)", SelectTool.Instance.curTool.name);

        // The new heart in its place, the camera out of the chest, the needle sutures the wound, the gauze dresses it
        Play.Do("tap " + Play.At(place));
        Play.Do("wait 2");
        Assert.Equal("Good! You can get out of the patient's chest now.", TutorialText());
        Play.Do("tap Tutorial/CamMovBtn");
        Play.Do("wait 2");
        Assert.Equal("It's time to suture the wound and stop bleeding.", TutorialText());
        Play.Do("tap Tutorial/Arrow");
        Play.Do("tap Tool5");
        Wounds.SutureAlong(Wounds.Wound(0));
        Assert.Equal("Fine, the last step, dress the wound.", TutorialText());
        Play.Do("tap Tutorial/Arrow");
        Play.Do("tap Tool6");
        Vector3 t = SelectTool.Instance.tutorialPos;
        // The gauze runs 1.3 units each way along z through tutorialPos, like Ex. 1's cut.
        Play.Do("drag " + Play.At(t - Vector3.forward * 1.3f) + " " + Play.At(t + Vector3.forward * 1.3f));
        Play.Do("wait 2");

        // Signed, the level is won, the rating is asked for and No. 1 is open
        Assert.StartsWith("Looks great! Now you can sign", TutorialText());
        Play.Sign();
        string screen = Play.Do("show");
        Assert.Contains("panel UIRoot/GameWin", screen);
        Assert.Contains("panel UIRoot/Rating", screen);
        Play.Do("tap Rating/Frame/CrossBtn");
        Play.Do("tap GameWin/Paper/HomeBtn");
        Play.Do("wait 3");
        // The back key closes the panel that greets him at the menu, as in Ex. 1.
        Play.Do("back");
        Play.Do("tap LevelBtn");
        Assert.DoesNotContain("Page1/Level0/Lock", Play.Do("show"));
    }

    [Fact]
    public void InNo1TheNurseLeadsThroughTheCaseAndEachStepOfTheHeartTransplantToTheWin()
    {
        // Index 0 is No. 1. ToLevel, not ToSeenLevel, leaves the case open for the nurse's lines
        // on it.
        Play.ToLevel(0);
        Assert.Equal("As a doctor, you must learn to read patient profile.", AdviceText());
        Play.Do("tap SBTutorial/BackBtn");
        Play.Do("wait 1");
        Assert.StartsWith("The red part in the CT image", AdviceText());
        Assert.Contains("SBTutorial/RedArea", Play.Do("show"));
        Play.Do("tap SBTutorial/BackBtn");
        Play.Do("wait 1");
        Play.Do("tap SBTutorial/BackBtn");
        Play.Do("wait 1");
        Assert.Equal("Now let's begin.", AdviceText());
        Play.Do("tap SBTutorial/ProfileCrossBtn");
        Play.Do("wait 1");
        Assert.StartsWith("As the patient has a heart problem", AdviceText());
        Assert.Contains("SBTutorial/Finger/Left", Play.Do("show"));
        // Two taps go through her last lines, and then she is hidden.
        Play.Do("tap 240,400");
        Play.Do("tap 240,400");
        Assert.False(UISBTutorial.Instance.isShown);

        KnifeWoundMgr wound = OpenAsAdvised();
        Play.Do("tap SBTutorial/CamBtn");
        Play.Do("wait 2");
        Assert.StartsWith("Good, you can see the problematic heart now.", AdviceText());
        Assert.DoesNotContain("SBTutorial/BackBtn", Play.Do("show"));    // she lights the hammer alone, as each tool she names
        // Only the advised button is active: Tool10, the hammer, is lit and the scalpel's Tool4 is
        // not.
        Assert.True(Play.Object("Grid/Tool10").GetComponent<ButtonBase>().isActive);
        Assert.False(Play.Object("Grid/Tool4").GetComponent<ButtonBase>().isActive);

        // Inside: the hammer breaks the ribs, the laser cuts the heart off, the styptic is sprayed where it was, and
        // the new heart put there
        TakeAdvised(10, "HAMMER", "Good, you can see the problematic heart now.");
        for (int i = 0; i < 5; i++)
            Play.Do("tap TutorialBone/Bone" + i);
        // Taken before the heart is cut off; the spray and the new heart go to this point.
        Vector3 place = Play.Object("Organs/Heart").transform.position;
        TakeAdvised(9, "LASER", "The most important step");
        OrganTests.LaserAll(Play.Object("Organs/Heart"));
        TakeAdvised(8, "STYPTIC", "The vessels are bleeding terribly!");
        PlainToolTests.SprayOn(place);
        // Tool1 in this box is the new heart, advised as DRAG AWAY.
        TakeAdvised(1, "DRAG AWAY", "Choose a new heart");
        Play.Do("tap " + OrganTests.At(place));
        Play.Do("wait 1");
        Assert.StartsWith("Good! You can get out", AdviceText());
        CloseAsAdvised(wound);
    }

    [Fact]
    public void InNo2TheNurseLeadsThroughEachStepOfTakingTheForeignBodiesOutToTheWin()
    {
        Play.ToLevel(1);
        Play.Do("tap ToolBox/Arrow");       // the box is out at the start; it comes out again with the advice
        KnifeWoundMgr wound = OpenAsAdvised();
        Play.Do("tap SBTutorial/CamBtn");
        Play.Do("wait 2");
        Assert.Equal("Pick up your scalpel.", AdviceText());

        // Inside: the scalpel cuts the stomach along its target area, the forceps take the foreign bodies out, the
        // needle sutures the cut, the styptic is sprayed
        TakeAdvised(4, "SCALPEL", "Pick up your scalpel.");
        GameObject area = UIPlaying.Instance.stomachTarArea;
        Vector3[] v = area.GetComponent<MeshFilter>().mesh.vertices;
        // A cut from the mesh's first vertex to its last, each offset by the area's position.
        Wounds.Cut(area.transform.position + v[0], area.transform.position + v[v.Length - 1]);
        // Wound(1), because the stomach's cut comes after the skin's Wound(0).
        KnifeWoundMgr inside = Wounds.Wound(1);
        TakeAdvised(2, "FORCEPS", "Use forceps with plate");
        // Taps a ring still on the wound until Wounds.Rings counts none.
        while (Wounds.Rings(inside) > 0)
            Play.Do("tap " + Play.At(inside.transform.Find("ring(Clone)").position));
        TakeAdvised(6, "NEEDLE", "Suture the wound now.");
        Wounds.SutureAlong(inside);
        TakeAdvised(8, "STYPTIC", "Use styptic to stop bleeding.");
        Play.Do("drag 240,400 250,400");
        Assert.StartsWith("Good! You can get out", AdviceText());
        CloseAsAdvised(wound);
    }

    // Outside, each tool as the advice and the nurse name it: the forceps wipe, the narcosis, the scalpel cuts along
    // the target area, the retractor opens the cut; she then asks for the camera. Returns the cut.
    static KnifeWoundMgr OpenAsAdvised()
    {
        TakeAdvised(2, "FORCEPS", "Never forget the first step");
        Play.Do("drag 200,400 280,400");
        TakeAdvised(3, "NARCOSIS", "Select narcotic");
        Play.Do("tap 240,400");
        TakeAdvised(4, "SCALPEL", "Important step is coming");
        Wounds.CutTargetArea();
        KnifeWoundMgr wound = Wounds.Wound(0);
        TakeAdvised(5, "RETRACTOR", "Open cut now");
        Play.Do("drag " + Play.At(Wounds.Centre(wound)) + " " + Play.At(Wounds.Centre(wound)));
        Wounds.Spread(Wounds.Centre(wound));
        // After the retractor no tool is advised; the nurse asks for the camera.
        Assert.Equal("Tap thoracoscope to get into the patient's body.", AdviceText());
        return wound;
    }

    // Her camera button takes the camera out; the needle sutures the wound, the gauze dresses it, she asks for the
    // signature, and signed, the level is won with her advice kept all along.
    static void CloseAsAdvised(KnifeWoundMgr wound)
    {
        Play.Do("tap SBTutorial/CamBtn");
        Play.Do("wait 2");
        TakeAdvised(6, "NEEDLE", "It's time to suture");
        Wounds.SutureAlong(wound);
        TakeAdvised(7, "GAUZE", "Fine, the last step");
        Vector3 s, e;
        SelectTool.Instance.GetTarAreaStartEndPos(out s, out e);
        Vector3 dir = (e - s).normalized;
        // The gauze starts and ends 0.6 units past the target area's ends along its direction, so
        // it covers the whole area.
        Play.Do("drag " + Play.At(s - dir * 0.6f) + " " + Play.At(e + dir * 0.6f));
        Play.Do("wait 2");
        Assert.StartsWith("If you think you have done all right", AdviceText());
        Play.Sign();
        Assert.Contains("panel UIRoot/GameWin", Play.Do("show"));
        // needAdvice is still set, since no confirmation was answered yes along the way.
        Assert.True(UIPlaying.Instance.needAdvice);
    }

    // Opens the tool box, where the advice names the tool and the nurse says her line, and takes tool button ToolN:
    // no confirmation asks, as it is the advised one.
    static void TakeAdvised(int n, string advice, string line)
    {
        Play.OpenToolBox();
        // One second for the advice label and the nurse's line to come up after the box opens.
        Play.Do("wait 1");
        Assert.Contains("Playing/Advice/Label \"" + advice + "\"", Play.Do("show"));
        Assert.StartsWith(line, AdviceText());
        Play.ScrollTo(n);
        Play.Do("tap Tool" + n);
        // No confirmation: the advised tool is taken straight away.
        Assert.DoesNotContain("SBConfirm", Play.Do("show"));
    }

    [Fact]
    public void TheAidTutorialsShowOnceWhenALevelFirstCallsForThem()
    {
        // No. 4 (index 4) first shows the expert: the nurse points at his button, which starts him for free
        Play.ToLevel(4);
        Assert.Equal(UITutorial.TutorialStep.ExpertStart, UITutorial.Instance.curTutorialStep);
        Assert.Equal("If you don't know what to do next, just call the expert doctor to help you.", TutorialText());
        Play.Do("wait 1");
        Play.Do("tap Tutorial/BackBtn");
        Assert.Contains("* UIRoot/Tutorial/ExpertBtn", Play.Do("show"));
        Play.Do("tap Tutorial/ExpertBtn");
        Play.Do("wait 1");
        Assert.True(UIPlaying.Instance.isExpertOperate);
        Assert.True(PlayerPrefs.HasKey("HasShowExpertTutorial"));
        string screen = Play.Do("show");
        Assert.Contains("* UIRoot/Playing/ExpertBtn", screen);
        Assert.DoesNotContain("panel UIRoot/Tutorial", screen);
        // Started again with the flag saved, there is no tutorial at all.
        Play.ToLevel(4, "HasShowExpertTutorial", 0);
        Assert.True(UITutorial.Instance == null);

        // A patient under 2000 HP first shows the blood bag, which the tutorial gives
        Play.ToLevel(12, "HasShowChuChanTutorial", 0, "HasShowSuperStypic", 0);
        Play.Do("tap Profile/CrossBtn");
        // The bleeding is set straight to 400, so the HP falls under 2000 within the six seconds.
        UIPlaying.Instance.LoseHealthVal = 400;
        Play.Do("wait 6");
        Assert.Equal(UITutorial.TutorialStep.BloodBagStart, UITutorial.Instance.curTutorialStep);
        Assert.Contains("* UIRoot/Tutorial/BloodBagBtn", Play.Do("show"));
        float health = UIPlaying.Instance.CurHalth;
        Play.Do("tap Tutorial/BloodBagBtn");
        Assert.InRange(UIPlaying.Instance.CurHalth, health + 800, health + 1000);    // its 1000, less the bleeding meanwhile
        Assert.True(PlayerPrefs.HasKey("HasShowBloodBagTutorial"));
        Assert.Equal(1, DataManager.Instance.GetToolNum(DataManager.ShopToolType.BloodBag));
        screen = Play.Do("show");
        Assert.Contains("* UIRoot/Playing/BloodBagBtn", screen);
        Assert.Contains("* UIRoot/Playing/ShopBtn", screen);
        Assert.DoesNotContain("panel UIRoot/Tutorial", screen);
    }

    static string TutorialText()
    {
        return UITutorial.Instance.tutorialText.text;
    }

    static string AdviceText()
    {
        return UISBTutorial.Instance.transform.Find("Sprite/Label").GetComponent<UILabel>().text;
    }
}

// The rules the tutorials rest on: which tool a step advises, and what Yes and No to the advice confirmation do.
public class TutorialRuleTests
{
    [Fact]
    public void InEx2TheCameraStartsInTheChestAndTwoFingersSpreadZoomItDownTowardTheHeart()
    {
        Play.ToFreeMenu(Play.ReturningWith("Unlock-3", 0));
        Play.Do("tap LevelBtn");
        Play.Do("tap Page0/Level2");
        Play.Do("wait 4");
        Play.Do("tap Tutorial/BackBtn");
        Vector3 below = SelectTool.Instance.heartTutorialGo.transform.position;
        Play.Do("spread " + Play.At(below));
        Vector3 cam = OperationCamMov.Instance.transform.position;
        // The camera ends 1 to 13 units above the heart, straight over it in x and z to three
        // places.
        Assert.InRange(cam.y, below.y + 1f, below.y + 13f);
        Assert.Equal(below.x, cam.x, 3);
        Assert.Equal(below.z, cam.z, 3);
    }

    [Fact]
    public void TheConfirmationComesForAnotherToolThanTheAdvisedOneYesDropsTheAdviceAndNoPutsItBack()
    {
        // No. 3 advises the forceps first (TutorialStep.txt): it is taken as it is; the narcosis asks first
        Play.ToLevel(2);
        // In No. 3's box, Tool2 is the forceps and Tool3 the narcosis.
        Wounds.Take("Tool2");
        Assert.Equal("TweezersCutton(Clone)", SelectTool.Instance.curTool.name);
        Assert.DoesNotContain("SBConfirm", Play.Do("show"));
        Wounds.Take("Tool3");
        Assert.Contains("panel UIRoot/SBConfirm", Play.Do("show"));

        // Yes keeps the other tool and drops the advice: the nurse waits at her button
        Play.Do("tap SBConfirm/Frame/YesBtn");
        Assert.Equal("Syrine(Clone)", SelectTool.Instance.curTool.name);
        Assert.False(UIPlaying.Instance.needAdvice);
        string screen = Play.Do("show");
        Assert.DoesNotContain("SBConfirm", screen);
        Assert.Contains("* UIRoot/Playing/Nurse", screen);

        // No. 2 advises the forceps first: No to the scalpel puts it back, and the nurse goes on advising
        Play.ToLevel(1);
        Wounds.Take("Tool4");
        Assert.Contains("panel UIRoot/SBConfirm", Play.Do("show"));
        Play.Do("tap SBConfirm/Frame/NoBtn");
        Assert.Null(SelectTool.Instance.curTool);
        Assert.True(UIPlaying.Instance.needAdvice);
        Assert.DoesNotContain("SBConfirm", Play.Do("show"));

        // No. 4 (index 4), the chest opened by the expert, advises the hammer: No to the scalpel puts it back, and the advice
        // steps back before the camera
        Experts.ToLevel(4, 1);
        Play.Do("tap ExpertBtn");
        Play.Do("wait 3");
        Assert.Equal(4, UIPlaying.Instance.adviceIndex);
        Wounds.Take("Tool4");
        Play.Do("tap SBConfirm/Frame/NoBtn");
        Assert.Null(SelectTool.Instance.curTool);
        Assert.True(UIPlaying.Instance.needAdvice);
        Assert.Equal(3, UIPlaying.Instance.adviceIndex);
    }

    [Fact]
    public void TheAedAdrenalineAndSuperStypticTutorialsLeadThroughTheirAidOnce()
    {
        // The super styptic's, expert's and blood bag's flags are saved, so only the AED and
        // adrenaline tutorials can show.
        Play.ToLevel(12, "HasShowSuperStypic", 0, "HasShowExpertTutorial", 0, "HasShowBloodBagTutorial", 0);
        Play.Do("tap Profile/CrossBtn");

        // Under 3000 HP: the AED, taken from the tool box and struck in its window
        UIPlaying.Instance.CurHalth = 2999;
        Play.Do("wait 1");
        Assert.StartsWith("Attention! The patient's HP is too low", UITutorial.Instance.tutorialText.text);
        Play.Do("tap Tutorial/BackBtn");
        // Tool11 is the AED in this level's box.
        Play.TakeTool(11);
        Assert.Equal("ChuChan(Clone)", SelectTool.Instance.curTool.name);
        Play.Do("wait 1");
        Assert.StartsWith("AED is not hard to execute", UITutorial.Instance.tutorialText.text);
        Assert.Contains("UIRoot/Tutorial/CTGame/Fill", Play.Do("show"));
        Play.Do("tap Tutorial/BackBtn");
        UISprite bar = Play.Object("CTGame/Fill").GetComponent<UISprite>();
        // Waits for the bar to fall to 0.3, then for it to climb to 0.7, so the strike lands on a
        // rising bar at 0.7 or more.
        while (bar.fillAmount > 0.3f)
            Play.Do("wait 0.1");
        while (bar.fillAmount < 0.7f)
            Play.Do("wait 0.1");
        Play.Do("tap ToolUsedBtn");
        Play.Do("wait 1");
        Assert.Equal("Great!The patient is safe now!", UITutorial.Instance.tutorialText.text);
        Play.Do("tap Tutorial/BackBtn");
        Play.Do("wait 1");
        Assert.True(PlayerPrefs.HasKey("HasShowChuChanTutorial"));
        Assert.DoesNotContain("panel UIRoot/Tutorial", Play.Do("show"));
        // 2900 is still under 3000, but with the flag saved the AED tutorial does not show again.
        UIPlaying.Instance.CurHalth = 2900;
        Play.Do("wait 1");
        Assert.DoesNotContain("panel UIRoot/Tutorial", Play.Do("show"));

        // Under 1000 HP: the adrenaline, from its button, given for the tutorial
        UIPlaying.Instance.CurHalth = 900;
        Play.Do("wait 1");
        Assert.StartsWith("Warning! The patient is in the state of shock!", UITutorial.Instance.tutorialText.text);
        Play.Do("tap Tutorial/BackBtn");
        Play.Do("tap Tutorial/AdrenalineBtn");
        Play.Do("wait 4");
        Assert.Equal(UITutorial.TutorialStep.AdrenalineEnd, UITutorial.Instance.curTutorialStep);
        // The tutorial's adrenaline leaves one NeedleB.
        Assert.Equal(1, DataManager.Instance.GetToolNum(DataManager.ShopToolType.NeedleB));
        Play.Do("tap Tutorial/BackBtn");
        Play.Do("wait 1");
        Assert.True(PlayerPrefs.HasKey("HasShowAdrenalineTutorial"));
        Assert.DoesNotContain("panel UIRoot/Tutorial", Play.Do("show"));

        // Bleeding past 30: the super styptic, from its button
        Play.ToLevel(12, "HasShowExpertTutorial", 0, "HasShowChuChanTutorial", 0);
        Play.Do("tap Profile/CrossBtn");
        // 40 is past the 30 that calls for the super styptic.
        UIPlaying.Instance.LoseHealthVal = 40;
        Play.Do("wait 1");
        Assert.StartsWith("Massive hemorrhage!", UITutorial.Instance.tutorialText.text);
        Play.Do("tap Tutorial/BackBtn");
        Assert.Contains("* UIRoot/Tutorial/SuperStypicBtn", Play.Do("show"));

        // which stops the bleeding for free, and one is given besides
        Play.Do("tap Tutorial/SuperStypicBtn");
        Assert.Equal(0, UIPlaying.Instance.LoseHealthVal);
        Assert.Equal(UITutorial.TutorialStep.SuperStypicEnd, UITutorial.Instance.curTutorialStep);
        Assert.True(PlayerPrefs.HasKey("HasShowSuperStypic"));
        // One more is given besides the free use.
        Assert.Equal(1, DataManager.Instance.GetToolNum(DataManager.ShopToolType.SuperStyptic));
        string screen = Play.Do("show");
        Assert.Contains("* UIRoot/Playing/SuperStypicBtn", screen);
        Assert.DoesNotContain("panel UIRoot/Tutorial", screen);
        Assert.Contains("* UIRoot/Playing/ShopBtn", screen);
    }
}
