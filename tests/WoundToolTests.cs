using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

// The wound tools as a player uses them: the scalpel cuts, the needle sutures, the retractor opens a wound for the
// camera to move in. No. 10 (index 12) is a heart transplant; No. 17 (index 21) takes a foreign body out of the stomach.
public class WoundToolTests
{
    [Fact]
    public void ACutAlongTheTargetAreaMakesAWoundThatBleeds()
    {
        Play.ToSeenLevel(12);
        Wounds.TakeScalpel();
        Wounds.CutTargetArea();
        Assert.Equal(1, SelectTool.Instance.knifeWoundContainer.transform.childCount);
        Assert.Equal(20, UIPlaying.Instance.LoseHealthVal);               // the basic scalpel: 20 bleeding, 200 health
        Wounds.AssertHealthLost(4000f, 200f);
        Assert.Contains("Playing/Hook sprite=jiazi", Play.Do("show"));     // the hook: the cut is where it should be
        Play.Do("wait 2");
        // 3800 after the cut, less a little over two seconds of bleeding at 20 a second.
        Assert.InRange(UIPlaying.Instance.CurHalth, 3745f, 3760f);        // and the patient bleeds on
        Assert.Contains("Playing/Top/Bleeding/Val \"20\"", Play.Do("show"));
    }

    [Fact]
    public void AStabOnTheHeartInsideIsPunished()
    {
        Play.ToSeenLevel(12);
        Wounds.OpenAndMoveIn();
        int bleeding = UIPlaying.Instance.LoseHealthVal;
        float health = UIPlaying.Instance.CurHalth;
        Wounds.Take("Tool4");
        Play.Do("tap " + Play.At(Wounds.Heart()));
        // A stab on the heart adds 25, more than the 20 of a cut onto it with the shop's scalpel.
        Assert.Equal(bleeding + 25, UIPlaying.Instance.LoseHealthVal);
        Wounds.AssertHealthLost(health, 500f);
        MarkNum blood = SelectTool.Instance.wrongOptBloodContainer.transform.GetChild(0).GetComponent<MarkNum>();
        Assert.Equal(25f, blood.num);
        Assert.False(blood.isHammer);
    }

    [Fact]
    public void ACutInsideTheStomachOfAForeignBodyLevelShowsTheForeignBodies()
    {
        Play.ToSeenLevel(21);
        Assert.Equal(DiseaseMgr.DiseaseType.ForeignBody, DiseaseMgr.Instance.curDiseaseType);
        KnifeWoundMgr skin = Wounds.OpenAndMoveIn();
        Assert.Equal(0, skin.forignBodyNum);                              // none in the skin
        Wounds.Take("Tool4");
        // The same 14 units below the camera are used for the heart check and the pinch point.
        Vector3 c = Camera.mainCamera.transform.position - Vector3.up * 14f;    // the stomach, where the camera looks in
        // A two-unit cut through the stomach, which turns up all three foreign bodies at once.
        Wounds.Cut(c - Vector3.forward, c + Vector3.forward);
        KnifeWoundMgr stomach = Wounds.Wound(1);
        Assert.Equal(3, stomach.forignBodyNum);
        Assert.Equal(3, Wounds.Rings(stomach));
        Assert.Equal(3, DiseaseMgr.Instance.foreignBodyAppear);

        // One unit to the right. All three are already shown, so this wound holds none.
        Wounds.Cut(c + Vector3.right - Vector3.forward, c + Vector3.right + Vector3.forward);
        Assert.Equal(0, Wounds.Wound(2).forignBodyNum);                   // the level has three
        Wounds.Take("Tool6");
        Wounds.SutureAlong(stomach);
        Assert.False(stomach.isSutured);                                  // not with foreign bodies in it
        Assert.Empty(stomach.surtureLineList);
    }

    [Fact]
    public void StitchesAlongAWoundSutureItAndItsBleedingStops()
    {
        Play.ToSeenLevel(12);
        Wounds.TakeScalpel();
        Wounds.CutTargetArea();
        KnifeWoundMgr wound = Wounds.Wound(0);
        // A second wound three units to the right doubles the bleeding to 40.
        Wounds.Cut(wound.transform.position + new Vector3(3f, 0f, -1f), wound.transform.position + new Vector3(3f, 0f, 1f));
        Assert.Equal(40, UIPlaying.Instance.LoseHealthVal);
        Wounds.Take("Tool6");
        Wounds.SutureAlong(wound);
        Assert.True(wound.isSutured);
        Assert.Equal(20, UIPlaying.Instance.LoseHealthVal);              // the other wound still bleeds
        Assert.Same(SelectTool.Instance.cureWoundContainer.transform, wound.transform.parent);
        Assert.NotEmpty(wound.surtureLineList);
    }

    [Fact]
    public void TheRetractorOpensAWoundAndTheCameraMovesInOverItAndOut()
    {
        Play.ToSeenLevel(12);
        Wounds.TakeScalpel();
        Wounds.CutTargetArea();
        KnifeWoundMgr wound = Wounds.Wound(0);
        float health = UIPlaying.Instance.CurHalth;
        Wounds.Retract(wound);
        Assert.True(wound.isRetracted);
        Assert.Equal(25, UIPlaying.Instance.LoseHealthVal);               // taking hold costs 5 bleeding, 10 health
        // The bounds allow between one second at the old rate of 20 and four seconds at the new
        // rate of 25.
        Assert.InRange(UIPlaying.Instance.CurHalth, health - 10f - 25f * 4f, health - 10f - 20f * 1f);

        OperationCamMov cam = OperationCamMov.Instance;
        Vector3 outPos = cam.transform.position;
        Play.Do("tap CamMovBtn");
        Play.Do("wait 1");
        Assert.True(cam.isIn);
        Assert.Equal(UIPlaying.Instance.camTarPos, cam.transform.position);    // over the inside of the reference body
        // The heart lies within 3 units of the point the camera looks at.
        Assert.True(Vector3.Distance(cam.transform.position - Vector3.up * 14f, Wounds.Heart()) < 3f);    // the heart
        Assert.True(cam.transform.position.y < outPos.y);

        // Two fingers together take the camera back from the inside, apart bring it near again
        Vector3 inPos = cam.transform.position;
        Vector3 inside = inPos - Vector3.up * 14f;
        Play.Do("pinch " + Play.At(inside));
        Assert.True(cam.transform.position.y > inPos.y);
        Play.Do("spread " + Play.At(inside));
        Assert.True(cam.transform.position.y < inPos.y);
        Play.Do("tap CamMovBtn");
        Play.Do("wait 1");
        Assert.False(cam.isIn);
        // Moving out returns the camera to exactly where it started.
        Assert.Equal(outPos, cam.transform.position);
    }
}

// The rules the wound tools rest on: what a cut costs by the scalpel and the place, the count of cuts on the first
// levels, the checks of a stitch, and where the retractor takes hold.
public class WoundToolRuleTests
{
    [Fact]
    public void ACutCostsByTheScalpelAndAWrongCutIsOnlyInside()
    {
        // This equips the shop's scalpel. The mask holds one bit per shop tool type.
        Play.ToSeenLevel(12, "EquippedTool", 1 << (int)DataManager.ShopToolType.Knife, "ShopToolType" + (int)DataManager.ShopToolType.Knife, 1);
        Wounds.TakeScalpel();
        Vector3 s, e;
        SelectTool.Instance.GetTarAreaStartEndPos(out s, out e);
        Play.Do("tap " + Play.At((s + e) / 2));                            // on the skin over the heart
        Play.Do("wait 4");
        // A tap is not a cut.
        Assert.Equal(0, SelectTool.Instance.knifeWoundContainer.transform.childCount);    // a stab makes no wound
        Assert.Equal(0, UIPlaying.Instance.LoseHealthVal);               // and outside the heart is out of reach
        Assert.Equal(4000f, UIPlaying.Instance.CurHalth);
        Wounds.CutTargetArea();
        Assert.Equal(15, UIPlaying.Instance.LoseHealthVal);              // the shop's scalpel: 15 bleeding, 100 health
        Wounds.AssertHealthLost(4000f, 100f);

        KnifeWoundMgr skin = Wounds.Wound(0);
        Wounds.Retract(skin);
        Play.Do("tap CamMovBtn");
        Play.Do("wait 1");
        Wounds.Take("Tool4");
        int bleeding = UIPlaying.Instance.LoseHealthVal;
        float health = UIPlaying.Instance.CurHalth;
        // 1.5 units right of the heart, off its collider.
        Vector3 beside = Wounds.Heart() + Vector3.right * 1.5f;
        Play.Do("tap " + Play.At(beside));
        Assert.Equal(bleeding, UIPlaying.Instance.LoseHealthVal);         // a stab beside the heart: neither cut nor harm

        // The drag ends on the heart, so this cut does hit it.
        Wounds.Cut(beside, Wounds.Heart());
        Assert.Equal(bleeding + 20, UIPlaying.Instance.LoseHealthVal);    // inside, a cut onto the heart bleeds into a blood
        MarkNum blood = SelectTool.Instance.wrongOptBloodContainer.transform.GetChild(0).GetComponent<MarkNum>();
        Assert.Equal(20f, blood.num);                                     // marked with it: the shop's scalpel, 20 and 300
        Assert.Equal(0, Wounds.Wound(1).forignBodyNum);                   // no foreign body in a heart transplant
        Wounds.AssertHealthLost(health, 300f);
    }

    [Fact]
    public void CutsAreCountedOnTheFirstLevelsTwoAndOnNo2Three()
    {
        // These counts go with the levels below, index for index: level 1 counts 3 of the four
        // cuts, level 2 counts 2, and level 12 counts none.
        int[] counted = { 3, 2, 0 };
        int[] levels = { 1, 2, 12 };
        for (int i = 0; i < levels.Length; i++)
        {
            Play.ToSeenLevel(levels[i]);
            Wounds.TakeScalpel();
            for (int k = 0; k < 4; k++)
            {
                Vector3 s, e;
                SelectTool.Instance.GetTarAreaStartEndPos(out s, out e);
                // Each cut lies 1.2 further left than the one before, so the four run side by side
                // at 0, -1.2, -2.4 and -3.6 and never cross.
                Vector3 side = Vector3.right * (-1.2f * k);
                // After two cuts at 20 the bleeding is 40 and the banner stands over the patient.
                // Closing it lets the next drag reach the body.
                Play.Do("tap Banner/Frame/CrossBtn");                     // the super styptic's banner, past 30 bleeding
                Wounds.Cut(s + side, e + side);
            }
            Assert.Equal(4, SelectTool.Instance.knifeWoundContainer.transform.childCount);
            Assert.Equal(counted[i], DataManager.Instance.knifeTimes);
            // Valid only where nothing was counted.
            Assert.Equal(counted[i] == 0, DataManager.Instance.knifeTimesValid);
        }
    }

    [Fact]
    public void AStitchMustCrossBothSidesAndOneStitchLeavesALongWoundOpen()
    {
        Play.ToSeenLevel(12);
        Wounds.TakeScalpel();
        Wounds.CutTargetArea();
        KnifeWoundMgr wound = Wounds.Wound(0);
        Wounds.Take("Tool6");
        Wounds.Stitch(wound, 0, 2);                                       // both on the left side
        Assert.Empty(wound.surtureLineList);
        // Areas 4 and 5 lie on opposite sides. The stitch holds, but one is not enough to suture
        // the wound.
        Wounds.Stitch(wound, 4, 5);
        Assert.NotEmpty(wound.surtureLineList);
        Assert.False(wound.isSutured);
        Assert.Equal(20, UIPlaying.Instance.LoseHealthVal);
    }

    [Fact]
    public void TheRetractorTakesHoldOnlyAtAWoundsMiddleAndTheCameraMovesInOnlyOverARetractedWound()
    {
        Play.ToSeenLevel(12);
        Vector3 outPos = OperationCamMov.Instance.transform.position;
        Play.Do("tap CamMovBtn");
        Play.Do("wait 1");
        // With no retracted wound the button leaves the camera where it was.
        Assert.Equal(outPos, OperationCamMov.Instance.transform.position);

        Wounds.TakeScalpel();
        Wounds.CutTargetArea();
        KnifeWoundMgr wound = Wounds.Wound(0);
        Wounds.Take("Tool5");
        string beside = Play.At(Wounds.Centre(wound) + Vector3.right);
        // Held one unit off the middle, the retractor takes no hold and costs nothing.
        Play.Do("drag " + beside + " " + beside);
        Assert.Equal(20, UIPlaying.Instance.LoseHealthVal);
        Wounds.Spread(Wounds.Centre(wound));
        Assert.False(wound.isRetracted);
        Play.Do("tap CamMovBtn");
        Play.Do("wait 1");
        Assert.False(OperationCamMov.Instance.isIn);
    }

    [Fact]
    public void OnAPhoneThatWritesDecimalCommasTheCameraMovesInOverTheHeartToo()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // de-DE writes decimals with commas. The finally block puts the old culture back so later
        // tests are not affected.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Play.ToSeenLevel(12);
            Wounds.OpenAndMoveIn();
            Vector3 heart = Camera.mainCamera.WorldToScreenPoint(Wounds.Heart());
            Assert.InRange(heart.x, 0f, Screen.width);       // the camera looks in over the heart
            Assert.InRange(heart.y, 0f, Screen.height);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void TheScalpelKeepsOnlyTheMeshItDrewLastAndAFingerLeftOfTwoCutsNothing()
    {
        Play.ToSeenLevel(12);
        Wounds.TakeScalpel();
        Vector3 s, e;
        SelectTool.Instance.GetTarAreaStartEndPos(out s, out e);
        Vector2 from = Camera.mainCamera.WorldToScreenPoint(s - (e - s).normalized * 0.4f);
        Vector2 to = Camera.mainCamera.WorldToScreenPoint(e + (e - s).normalized * 0.2f);
        Driver.Touch(from, TouchPhase.Began, Vector2.zero);
        Driver.Step();
        MeshFilter filter = Wounds.Wound(0).GetComponent<MeshFilter>();
        List<Mesh> drawn = new List<Mesh>();
        for (int i = 1; i <= 10; i++)
        {
            // Ten moves, each a tenth of the way, with the matching delta.
            Driver.Touch(from + (to - from) * (i / 10f), TouchPhase.Moved, (to - from) * 0.1f);
            Driver.Step();
            // Every mesh the filter held is kept. Once destroyed, a mesh compares equal to null
            // under Unity's ==.
            drawn.Add(filter.mesh);
        }
        Driver.Touch(to, TouchPhase.Ended, Vector2.zero);
        // Eleven steps let the ended touch finish the cut.
        Driver.Step(11);
        Assert.True(filter.mesh.vertices.Length > 12);
        Assert.All(drawn, m => Assert.True(m == filter.mesh || m == null));   // each mesh the cut replaced is destroyed

        // A finger left over from two touches must throw nothing and leave the single wound as it
        // is.
        OperationKindTests.NoException(() => Play.FingerLeftOfTwo(from, to));
        Assert.Equal(1, SelectTool.Instance.knifeWoundContainer.transform.childCount);
    }
}

// Playing the wound tools: the level, the tools in the box, touches at points of the patient.
static class Wounds
{
    // Takes the scalpel from the tool box scrolled to the wound tools: Tool4 the scalpel, Tool5 the retractor, Tool6
    // the needle. The scalpel in hand keeps the camera from panning with the drag that scrolls.
    public static void TakeScalpel()
    {
        Take("Tool4");
        Play.Do("tap SBConfirm/Frame/YesBtn");    // the first levels advise other tools first: go on without the advice
        Play.OpenToolBox();
        Play.Do("drag Tool4 Tool2");
    }

    public static void Take(string tool)
    {
        Play.OpenToolBox();
        Play.Do("tap " + tool);
    }

    public static void Cut(Vector3 from, Vector3 to)
    {
        Play.Do("drag " + Play.At(from) + " " + Play.At(to));
    }

    // A cut along the target area of the level's disease, a little beyond its ends.
    public static void CutTargetArea()
    {
        Vector3 s, e;
        SelectTool.Instance.GetTarAreaStartEndPos(out s, out e);
        Vector3 dir = (e - s).normalized;
        Cut(s - dir * 0.4f, e + dir * 0.2f);
    }

    public static KnifeWoundMgr Wound(int i)
    {
        return SelectTool.Instance.knifeWoundContainer.transform.GetChild(i).GetComponent<KnifeWoundMgr>();
    }

    // The patient lost this much health since `before`, besides what he bled since at the present rate (for a second
    // at most).
    public static void AssertHealthLost(float before, float cost)
    {
        // The bleeding of up to a second is what lowers the floor: from 4000 with a cost of 200 at
        // 20 bleeding, health must lie between 3780 and 3800.
        Assert.InRange(UIPlaying.Instance.CurHalth, before - cost - UIPlaying.Instance.LoseHealthVal, before - cost);
    }

    // The heart, where a cut inside is wrong: a cut there hits its collider (layer 21).
    public static Vector3 Heart()
    {
        return SelectTool.Instance.heart.transform.position;
    }

    // The middle of a wound, where the retractor takes hold of it.
    public static Vector3 Centre(KnifeWoundMgr wound)
    {
        Mesh m = wound.GetComponent<MeshFilter>().mesh;
        // The division comes first, so the index is a multiple of three near the middle of the
        // vertex list: 20 vertices give 20 / 6 * 3 = 9, not 10.
        return m.vertices[m.vertices.Length / 6 * 3] + wound.transform.position;
    }

    // Takes the retractor, holds it on the wound's middle and spreads two fingers there.
    public static void Retract(KnifeWoundMgr wound)
    {
        Take("Tool5");
        Play.Do("drag " + Play.At(Centre(wound)) + " " + Play.At(Centre(wound)));
        Spread(Centre(wound));
    }

    // Two fingers at the point spread apart, three times.
    public static void Spread(Vector3 world)
    {
        // One spread does not open the wound. Three in a row do.
        for (int k = 0; k < 3; k++)
            Play.Do("spread " + Play.At(world));
        Play.Do("wait 0.5");
    }

    // Retracts the first wound cut along the target area and moves the camera in over it.
    public static KnifeWoundMgr OpenAndMoveIn()
    {
        TakeScalpel();
        CutTargetArea();
        KnifeWoundMgr wound = Wound(0);
        Retract(wound);
        Play.Do("tap CamMovBtn");
        Play.Do("wait 1");
        Assert.True(OperationCamMov.Instance.isIn);
        return wound;
    }

    public static int Rings(KnifeWoundMgr wound)
    {
        int n = 0;
        for (int i = 0; i < wound.transform.childCount; i++)
            if (wound.transform.GetChild(i).name == "ring(Clone)") n++;
        return n;
    }

    // Stitches across the wound at every other pair of its suture areas (one on each side) until it is sutured.
    public static void SutureAlong(KnifeWoundMgr wound)
    {
        // k steps by two, so the stitches join areas 0 and 1, then 4 and 5, then 8 and 9. A wound
        // with fewer than two suture areas gets no stitch, and the loop stops at the first stitch
        // that sutures it.
        for (int k = 0; !wound.isSutured && 2 * k + 1 < wound.hitAreaList.Count; k += 2)
            Stitch(wound, 2 * k, 2 * k + 1);
    }

    // A stitch of the needle from one of the wound's suture areas to another.
    public static void Stitch(KnifeWoundMgr wound, int from, int to)
    {
        Play.Do("drag " + Play.At(wound.hitAreaList[from].transform.position) + " " + Play.At(wound.hitAreaList[to].transform.position));
    }
}
