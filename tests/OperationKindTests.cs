using System;
using System.IO;
using UnityEngine;
using Xunit;

// Each kind of operation the level select draws, played to the win with the player's tools and, in the operation room,
// with the expert tapped to the end; nothing throws meanwhile. The foreign bodies are taken out in levels outside it.
public class OperationKindTests
{
    // Runs the play and asserts that no exception was printed meanwhile.
    internal static void NoException(Action play)
    {
        TextWriter stderr = Console.Error;
        StringWriter printed = new StringWriter();
        // Stderr is captured so that exceptions printed by the game, not thrown, can be checked.
        Console.SetError(printed);
        try
        {
            play();
        }
        finally
        {
            // Restored even when play throws. A thrown exception passes out of this method and
            // skips the check below.
            Console.SetError(stderr);
        }
        // Only the word "Exception" is looked for, and only after stderr is restored.
        Assert.DoesNotContain("Exception", printed.ToString());
    }

    // Signs the case with the key step done: the level is won.
    static void Sign()
    {
        Assert.True(DataManager.Instance.isKeyStepFinish);
        Play.Sign();
        Assert.Contains("panel UIRoot/GameWin", Play.Do("show"));
    }

    // Moves out, closes the styptic offer and sutures the wound with the needle, then signs.
    static void SutureAndSign(KnifeWoundMgr wound)
    {
        // The camera moves out first, and the styptic offer is closed before the needle is taken.
        Play.Do("tap CamMovBtn");
        Play.Do("wait 2");
        Play.Do("tap Banner/Frame/CrossBtn");
        Play.TakeTool(6);
        Wounds.SutureAlong(wound);
        Assert.True(wound.isSutured);
        Sign();
    }

    // Level `index` in the operation room, the expert tapped until his button is spent, then signed.
    static void ByExpert(int index)
    {
        NoException(() =>
        {
            // Nine experts, more than the eight taps the loop allows, so the count never runs out
            // first.
            Play.ToSeenLevel(index, "ShopToolType" + (int)DataManager.ShopToolType.Expert, 9);
            Assert.Equal("OperationScence", Application.loadedLevelName);
            // At most 8 taps, 5 s each, stopping once the button is spent. If it is not spent by
            // then, the level fails below.
            for (int i = 0; i < 8 && Play.Object("Playing/ExpertBtn").GetComponent<BoxCollider>().enabled; i++)
            {
                Play.Do("tap ExpertBtn");
                Play.Do("wait 5");
            }
            Assert.False(Play.Object("Playing/ExpertBtn").GetComponent<BoxCollider>().enabled);
            Sign();
        });
    }

    // Holds the laser on each cut point of the organ, a second and a half, until it is cut through; the beam falls 50
    // pixels left of the finger.
    static void Laser(GameObject organ)
    {
        Play.TakeTool(9);
        // At most 5 holds of 1.5 s each, stopping once no cut point is left.
        for (int k = 0; k < 5 && organ.transform.Find("CutPoint") != null; k++)
        {
            // Aims 0.2 above the cut point with the 50-pixel offset, so the beam falls on the
            // point.
            string at = OrganTests.At(organ.transform.Find("CutPoint").position + Vector3.up * 0.2f, 50f);
            Play.Do("drag " + at + " " + at + " 1.5");
        }
        Assert.Null(organ.transform.Find("CutPoint"));
    }

    // The new organ (Tool1) dropped where the old one was.
    static void DropNewOrgan(Vector3 place)
    {
        Play.TakeTool(1);
        Play.Do("tap " + OrganTests.At(place));
        Play.Do("wait 1");
    }

    [Fact]
    public void AKidneyLevelCutsOffTheLeftOrRightKidneyAndAChangePutsANewOneIn()
    {
        // No. 34 (index 44), in the operation room
        NoException(() =>
        {
            Play.ToSeenLevel(44);
            DiseaseMgr.DiseaseType disease = DiseaseMgr.Instance.curDiseaseType;
            // The disease name decides which kidney is the bad one.
            GameObject kidney = Play.Object(disease.ToString().StartsWith("KidneyLeft") ? "Organs/KidneyLeft" : "Organs/KidneyRight");
            Assert.NotNull(kidney.GetComponent<BadOrgan>());
            Vector3 place = kidney.transform.position;
            KnifeWoundMgr wound = Wounds.OpenAndMoveIn();
            Laser(kidney);
            // Only a _Change disease asks for a new organ, and the key step stays open until it is
            // dropped.
            if (disease.ToString().EndsWith("_Change"))
            {
                Assert.False(DataManager.Instance.isKeyStepFinish);
                DropNewOrgan(place);
            }
            SutureAndSign(wound);
        });
        ByExpert(44);
    }

    [Fact]
    public void ALiverChangeTakesTheMiddlePartOffWithTheFingerAndPutsANewLiverIn()
    {
        // No. 31 (index 40), in the operation room
        NoException(() =>
        {
            Play.ToSeenLevel(40);
            Assert.Equal(DiseaseMgr.DiseaseType.Liver_Change, DiseaseMgr.Instance.curDiseaseType);
            Vector3 place = SelectTool.Instance.liver.transform.position;
            Vector3 part = Play.Object("Liver/LiverMid").transform.position;
            KnifeWoundMgr wound = Wounds.OpenAndMoveIn();
            Play.TakeTool(13);
            // A 2-unit drag to the right pulls the middle part off.
            Play.Do("drag " + OrganTests.At(part) + " " + OrganTests.At(part + new Vector3(2f, 0f, 0f)));
            Play.Do("wait 1");
            Assert.True(DataManager.Instance.canDropNewOrgan);
            DropNewOrgan(place);
            SutureAndSign(wound);
        });
        ByExpert(40);
    }

    // Level `index` with the organ of this name pushed away by the finger, the key step (for a change, a new organ
    // dropped in its place), then sutured and signed.
    static void PushAway(int index, DiseaseMgr.DiseaseType disease, string name, bool change = false)
    {
        Play.ToSeenLevel(index);
        Assert.Equal(disease, DiseaseMgr.Instance.curDiseaseType);
        // The organ to push is found by name under throwContainer, before the chest is opened.
        Vector3 organ = SelectTool.Instance.throwContainer.transform.Find(name).position;
        KnifeWoundMgr wound = Wounds.OpenAndMoveIn();
        Play.TakeTool(13);
        int bleeding = UIPlaying.Instance.LoseHealthVal;
        Play.Do("drag " + OrganTests.At(organ) + " " + OrganTests.At(organ + new Vector3(2f, 0f, 0f)));
        Play.Do("wait 1");
        // Pushing the organ off adds 5 to the bleeding, once.
        Assert.Equal(bleeding + 5, UIPlaying.Instance.LoseHealthVal);    // the organ pushed off bleeds once
        if (change)
        {
            Assert.True(DataManager.Instance.canDropNewOrgan);
            DropNewOrgan(organ);
        }
        SutureAndSign(wound);
    }

    [Fact]
    public void ThePancreasAndTheSpleenArePushedAwayByTheFingerOrThrownByTheExpert()
    {
        // No. 13 (index 16): the pancreas, in the operation room; No. 9 (index 10): the spleen, in the ambulance
        NoException(() =>
        {
            PushAway(16, DiseaseMgr.DiseaseType.Pancreas_Excise, "yixian");
            PushAway(10, DiseaseMgr.DiseaseType.Spleen_Excise, "pi");
        });
        ByExpert(16);
    }

    [Fact]
    public void ABrainChangePushesTheBrainAwayWithTheFingerAndPutsANewOneIn()
    {
        // No. 29 (index 37), in the elevator; no brain level is in the operation room
        NoException(() => PushAway(37, DiseaseMgr.DiseaseType.Brain_Change, "Brain", true));
    }

    [Fact]
    public void AStomachChangePushesTheStomachAwayWithTheFingerAndPutsANewOneIn()
    {
        // No. 28 (index 36), in the operation room
        NoException(() => PushAway(36, DiseaseMgr.DiseaseType.Stomach_Change, "Stomach", true));
        ByExpert(36);
    }

    // Cuts the organ inside open across this point with the scalpel, takes the foreign bodies out with the forceps
    // (Tool2) and sutures the organ: the key step. The skin's wound is sutured and the case signed.
    static void TakeOutForeignBodies(KnifeWoundMgr skin, Vector3 c)
    {
        Play.TakeTool(4);
        // A 1-unit cut along z, centred on c, opens the organ inside. It becomes Wound(1), after
        // the skin's.
        Wounds.Cut(c - Vector3.forward * 0.5f, c + Vector3.forward * 0.5f);
        KnifeWoundMgr inside = Wounds.Wound(1);
        Assert.True(Wounds.Rings(inside) > 0);
        Play.TakeTool(2);
        // At most 5 forceps taps, one per ring, stopping when no ring is left.
        for (int k = 0; k < 5 && Wounds.Rings(inside) > 0; k++)
        {
            Play.Do("tap " + Play.At(inside.transform.Find("ring(Clone)").position));
        }
        Assert.Equal(0, inside.forignBodyNum);
        Assert.True(DataManager.Instance.isKeyStepFinish);
        Play.Do("wait 1");
        Play.TakeTool(6);
        Wounds.SutureAlong(inside);
        Assert.True(inside.isSutured);
        SutureAndSign(skin);
    }

    [Fact]
    public void TheForcepsTakeTheForeignBodiesOutOfTheStomachAndTheIntestine()
    {
        // No. 17 (index 21): the stomach, in the elevator; No. 30 (index 38): the large intestine, in the ambulance
        NoException(() =>
        {
            Play.ToSeenLevel(21);
            KnifeWoundMgr skin = Wounds.OpenAndMoveIn();
            // The stomach is cut 1.5 units right of the skin wound.
            TakeOutForeignBodies(skin, skin.transform.position + Vector3.right * 1.5f);

            Play.ToSeenLevel(38);
            Assert.Equal(DiseaseMgr.DiseaseType.Dachang_ForeignBody, DiseaseMgr.Instance.curDiseaseType);
            skin = Wounds.OpenAndMoveIn();
            TakeOutForeignBodies(skin, SelectTool.Instance.foreignBodyPos);
        });
    }

    [Fact]
    public void AnAmputationIsSawnByThePlayerHoldingTheSawOnTheLimbThenSigned()
    {
        // No. 22 (index 28), the limb it draws. The finger holds the saw beside the limb's cut, off the saw's cancel
        // button
        NoException(() =>
        {
            OrganTests.ToLevel(28);
            // The limb's bleeding part is named from the disease: "X_Amputation" gives "XBlood".
            string limb = DiseaseMgr.Instance.curDiseaseType.ToString().Replace("_Amputation", "Blood");
            Play.TakeTool(12);
            Vector3 p = Camera.mainCamera.WorldToScreenPoint(SelectTool.Instance.patientBody.transform.Find(limb).position);
            // Moves the finger toward the screen's middle by at most 60 px. For example, p.x 100
            // on an 800-wide screen gives 100 + 60 = 160.
            string at = (int)(p.x + Mathf.Clamp(Screen.width / 2 - p.x, -60f, 60f)) + "," + (int)p.y;
            // 3 seconds of sawing in all, in two holds
            Play.Do("drag " + at + " " + at + " 2.5");
            // After 2.5 s of sawing the key step is not yet done; the extra second finishes it.
            Assert.False(DataManager.Instance.isKeyStepFinish);
            Play.Do("drag " + at + " " + at + " 1");
            Assert.True(DataManager.Instance.isKeyStepFinish);
            Sign();
        });
    }

    [Fact]
    public void TheAppendixAndTheGallBladderAreCutOffByTheLaser()
    {
        // No. 3 (index 2): the appendix, in the ambulance, and No. 7 (index 8) in the operation room; No. 26 (index 33):
        // the gall bladder, in the elevator; no gall bladder level is in the operation room
        NoException(() =>
        {
            foreach (string organ in new[] { "Appendix", "GallBladder" })
            {
                // Index 2 for the appendix and index 33 for the gall bladder.
                Play.ToSeenLevel(organ == "Appendix" ? 2 : 33);
                Assert.Equal(organ + "_Excise", DiseaseMgr.Instance.curDiseaseType.ToString());
                KnifeWoundMgr wound = Wounds.OpenAndMoveIn();
                Laser(Play.Object("Organs/" + organ));
                SutureAndSign(wound);
            }
        });
        // Index 8 is the appendix in the operation room, the only room where the expert is played
        // here.
        ByExpert(8);
    }
}
