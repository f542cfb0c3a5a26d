using UnityEngine;
using Xunit;

// The forceps, the narcosis, the styptic spray and the super styptic as a player uses them. No. 10 (index 12) is a
// heart transplant in the operation room; its tool box (in its sorted order) holds the forceps at Tool2, the narcosis
// at Tool3, the scalpel at Tool4, the needle at Tool6, the spray at Tool8 and the hammer at Tool10.
public class PlainToolTests
{
    /// <summary>
    /// Level index 12, as ToLevel takes it; the class comment gives its tool box.
    /// </summary>
    internal const int PlainLevel = 12;
    /// <summary>
    /// ToolN button numbers for Play.TakeTool. They hold only for level 12's box: in Ex. 2 the
    /// hammer is Tool1.
    /// </summary>
    internal const int Spray = 8, Hammer = 10;

    // Wipes the forceps along the level's target area.
    internal static void Disinfect()
    {
        Vector3 s, e;
        // The target area's two ends in world space. The wipe runs from one to the other, so it
        // covers the whole area.
        SelectTool.Instance.GetTarAreaStartEndPos(out s, out e);
        Wounds.Take("Tool2");
        Wounds.Cut(s, e);
    }

    // Injects the narcosis at the middle of the level's target area.
    internal static void Anaesthetise()
    {
        Vector3 s, e;
        SelectTool.Instance.GetTarAreaStartEndPos(out s, out e);
        Wounds.Take("Tool3");
        // The narcosis is a single tap at the midpoint (s + e) / 2, not a drag.
        Play.Do("tap " + Play.At((s + e) / 2));
    }

    // With the camera in, a hammer blow on the heart, the chest open over it: a wrong operation that bleeds 15.
    internal static MarkNum HammerBlowOnTheHeart()
    {
        Play.Do("tap " + Play.At(AidAndEventTests.OpenHeart()));
        // Child 0 is the first wrong operation's blood in the level, so the hammer blow must be
        // the level's only wrong operation so far.
        return SelectTool.Instance.wrongOptBloodContainer.transform.GetChild(0).GetComponent<MarkNum>();
    }

    // Holds the spray on the point for three strokes, over a second.
    internal static void SprayOn(Vector3 world)
    {
        // Each drag moves the spray only 0.1 units right, so it stays on the point. Three of them
        // keep it there long enough for the blood's ceof to reach 0.
        for (int i = 0; i < 3; i++)
            Play.Do("drag " + Play.At(world) + " " + Play.At(world + Vector3.right * 0.1f));
    }

    [Fact]
    public void TheForcepsDisinfectTheTargetAreaAndACutThereCostsLess()
    {
        Play.ToSeenLevel(PlainLevel);
        Disinfect();
        // The clone's name shows that Tool2 is the forceps in this box.
        Assert.Equal("TweezersCutton(Clone)", SelectTool.Instance.curTool.name);
        Assert.True(TweezersCutton.tarArea.active);                       // the place to disinfect shows
        Assert.NotEmpty(SelectTool.Instance.disinfectionPosList);
        // The scalpel comes after the wipe, because the reduction counts only for a cut where the
        // disinfection lies.
        Wounds.TakeScalpel();
        Wounds.CutTargetArea();
        Wounds.AssertHealthLost(4000f, 160f);                             // a fifth off the basic scalpel's 200
        Assert.False(TweezersCutton.tarArea.active);                      // the cut on target hides it
    }

    [Fact]
    public void TheNarcosisAnaesthetisesWhereItIsInjectedAndACutThereCostsLess()
    {
        Play.ToSeenLevel(PlainLevel);
        Anaesthetise();
        Assert.Equal("Syrine(Clone)", SelectTool.Instance.curTool.name);
        // One tap gives exactly one anaesthesia position.
        Assert.Single(SelectTool.Instance.anesthesiaPosList);
        Wounds.TakeScalpel();
        Wounds.CutTargetArea();
        Wounds.AssertHealthLost(4000f, 120f);                             // two fifths off the basic scalpel's 200
    }

    [Fact]
    public void TheSprayWashesAWrongOperationsBloodAwayAndItsBleedingStops()
    {
        Play.ToSeenLevel(PlainLevel);
        MarkNum blood = HammerBlowOnTheHeart();
        // The bleeding with the hammer blow's 15 in it, so that the wash can be seen to take
        // exactly those 15 off.
        int bleeding = UIPlaying.Instance.LoseHealthVal;
        Play.TakeTool(Spray);
        Assert.Equal("Spray(Clone)", SelectTool.Instance.curTool.name);
        SprayOn(Wounds.Heart());
        Assert.Equal(0f, blood.ceof);
        Assert.False(blood.particleSystem.enableEmission);
        Assert.Equal(bleeding - 15, UIPlaying.Instance.LoseHealthVal);    // the skin's wound bleeds on
        Assert.Contains("Playing/CompletePercent/Label \"100%\"", Play.Do("show"));
    }

    [Fact]
    public void TheSuperStypticStopsTheBleedingAndIsSpent()
    {
        // Two super styptics are saved, so one is left after the tap below.
        Play.ToSeenLevel(PlainLevel, "ShopToolType" + (int)DataManager.ShopToolType.SuperStyptic, 2);
        Wounds.TakeScalpel();
        Wounds.CutTargetArea();
        // The scalpel's cut on the target area bleeds 20.
        Assert.Equal(20, UIPlaying.Instance.LoseHealthVal);
        Play.Do("tap SuperStypicBtn");
        Assert.Equal(0, UIPlaying.Instance.LoseHealthVal);
        // Using the super styptic leaves no tool in hand.
        Assert.Null(SelectTool.Instance.curTool);
        Assert.Equal(1, DataManager.Instance.GetToolNum(DataManager.ShopToolType.SuperStyptic));
        Assert.Contains("Playing/SuperStypicBtn/Icon/Num \"x1\"", Play.Do("show"));
        float health = UIPlaying.Instance.CurHalth;
        // Two seconds with the bleeding at 0 must take no HP off.
        Play.Do("wait 2");
        Assert.Equal(health, UIPlaying.Instance.CurHalth);
        Assert.Contains("Playing/Top/Bleeding/Val \"0\"", Play.Do("show"));
    }
}

// The rules the plain tools rest on: the shop's forceps and narcosis, where they count, what the spray washes away
// and what the super styptic leaves of a wound.
public class PlainToolRuleTests
{
    [Fact]
    public void TheAlloyForcepsAndTheProNarcosisTakeMoreOff()
    {
        // EquippedTool keeps one bit per ShopToolType value. Setting these two bits equips the
        // shop's forceps and narcosis in place of the basic ones, and one of each is saved.
        int forceps = (int)DataManager.ShopToolType.Tweezers, narcosis = (int)DataManager.ShopToolType.NeedleA;
        Play.ToSeenLevel(PlainToolTests.PlainLevel, "EquippedTool", (1 << forceps) | (1 << narcosis),
            "ShopToolType" + forceps, 1, "ShopToolType" + narcosis, 1);
        PlainToolTests.Disinfect();
        PlainToolTests.Anaesthetise();
        // The cut comes after both. The alloy forceps' quarter and the pro narcosis' half add up:
        // 200 − 50 − 100 = 50.
        Wounds.TakeScalpel();
        Wounds.CutTargetArea();
        Wounds.AssertHealthLost(4000f, 50f);                              // a quarter and a half off 200
    }

    [Fact]
    public void OnNo2TheBloodWashedAwayInsideIsTheNursesNextAdviceAndAScalpelsBloodBleedsOnTillSutured()
    {
        // Index 1 is No. 2, where the nurse advises the steps.
        Play.ToSeenLevel(1);
        Wounds.OpenAndMoveIn();
        Vector3 liver = SelectTool.Instance.liver.transform.position;
        Wounds.Take("Tool4");
        // The scalpel is not the advised tool here, so its confirmation is answered yes.
        Play.Do("tap SBConfirm/Frame/YesBtn");
        int before = UIPlaying.Instance.LoseHealthVal;
        Play.Do("tap " + Play.At(liver));                             // a stab on the liver: a wrong cut's blood
        int bleeding = UIPlaying.Instance.LoseHealthVal;
        Assert.True(bleeding > before);
        // The stab is the level's first wrong operation, so its blood is child 0.
        MarkNum blood = SelectTool.Instance.wrongOptBloodContainer.transform.GetChild(0).GetComponent<MarkNum>();
        Play.TakeTool(PlainToolTests.Spray);
        PlainToolTests.SprayOn(blood.transform.position);
        Assert.Equal(0f, blood.ceof);
        // Washing the blood moves the nurse's advice on to BloodClearFinish.
        Assert.Equal((int)UIPlaying.PlayGuideType.BloodClearFinish, UIPlaying.Instance.adviceIndex);
        // Unlike the hammer blow's blood above, a scalpel's blood keeps its bleeding after the
        // wash.
        Assert.Equal(bleeding, UIPlaying.Instance.LoseHealthVal);
    }

    [Fact]
    public void AWoundTheSuperStypticStoppedTakesNothingOffLaterBleedingWhenSutured()
    {
        // Only one super styptic is saved; the tap below spends it.
        Play.ToSeenLevel(PlainToolTests.PlainLevel, "ShopToolType" + (int)DataManager.ShopToolType.SuperStyptic, 1);
        Wounds.TakeScalpel();
        Wounds.CutTargetArea();
        KnifeWoundMgr wound = Wounds.Wound(0);
        Play.Do("tap SuperStypicBtn");
        Assert.Equal(0, UIPlaying.Instance.LoseHealthVal);
        Wounds.Take("Tool4");
        // A second cut 3 units beside the first, running across z, so it makes a new wound apart
        // from the stopped one.
        Wounds.Cut(wound.transform.position + new Vector3(3f, 0f, -1f), wound.transform.position + new Vector3(3f, 0f, 1f));
        // The new cut bleeds 20, as the first did before the super styptic.
        Assert.Equal(20, UIPlaying.Instance.LoseHealthVal);
        Wounds.Take("Tool6");
        Wounds.SutureAlong(wound);
        Assert.True(wound.isSutured);
        Assert.Equal(20, UIPlaying.Instance.LoseHealthVal);                // the new cut bleeds on
    }
}
