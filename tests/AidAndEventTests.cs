using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The hammer, the bandage, the aids (blood bag, adrenaline, AED) and the level's events, played as a player plays
// them. No. 10 (index 12) is a heart transplant in the operation room; No. 4 (index 3) is the first level in the
// battlefield hospital.
public class AidAndEventTests
{
    /// <summary>
    /// Level indexes count from the tutorial levels, so a level's index differs from its number:
    /// No. 10 is index 12.
    /// </summary>
    const int PlainLevel = 12;
    const int BattleLevel = 3;

    // Tools of the box in its sorted order
    const int Hammer = 10, Aed = 11, Bandage = 7;

    // The heart, where a blow is wrong, as a player comes to it: the chest opened and the camera in, the hammer taken,
    // the five bones over the heart broken, and the rest of the ribs flown off.
    internal static Vector3 OpenHeart()
    {
        Wounds.OpenAndMoveIn();
        Play.TakeTool(Hammer);
        // The hammer must be in hand before the five bones are tapped; each tap breaks one bone.
        for (int i = 0; i < 5; i++)
            Play.Do("tap TutorialBone/Bone" + i);
        // After the fifth bone the ribs fly for up to two seconds. Until then the heart is not
        // clear to tap.
        Play.Do("wait 2");
        return SelectTool.Instance.heart.transform.position;
    }

    /// <summary>
    /// Only root objects with this exact name are counted, so a match nested under another object
    /// is missed. Clones carry the "(Clone)" suffix.
    /// </summary>
    static int Count(string name)
    {
        int n = 0;
        foreach (GameObject root in Driver.Roots)
            if (root.name == name) n++;
        return n;
    }

    // Strikes the AED in hand when its bar is in the target window (at No. 10 from 0.58 of the bar to its end), or at once.
    static void StrikeAed(bool inWindow)
    {
        UISprite bar = Play.Object("CTGame/Fill").GetComponent<UISprite>();
        // Waits in 0.1 s steps until the bar reaches 0.7, which is inside the window that opens at
        // 0.58.
        while (inWindow && bar.fillAmount < 0.7f)
            Play.Do("wait 0.1");
        // A strike meant to miss must land while the bar is still under 0.3, well short of the
        // window.
        Assert.True(inWindow || bar.fillAmount < 0.3f);
        Play.Do("tap ToolUsedBtn");
    }

    // The picture the ECG shows: 0 a full beat, 1 a weak one, 2 the flat line.
    static float Ecg()
    {
        Material m = Play.Object("Top/XinDianTu").GetComponent<MeshRenderer>().material;
        // _SelectTex is read by reflection from the Material's non-public m_Floats dictionary. If
        // that field is renamed, this read fails. If the key is missing, the indexer throws
        // KeyNotFoundException.
        Dictionary<string, float> floats = (Dictionary<string, float>)typeof(Material).GetField("m_Floats", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m);
        return floats["_SelectTex"];
    }

    [Fact]
    public void HammerTapsBreakTheChestBonesOffAndAfterFiveTheRestFly()
    {
        Play.ToSeenLevel(PlainLevel);
        Wounds.OpenAndMoveIn();
        int bleeding = UIPlaying.Instance.LoseHealthVal;
        Play.TakeTool(Hammer);
        Assert.Equal("Hammer(Clone)", SelectTool.Instance.curTool.name);
        Transform thrown = SelectTool.Instance.throwContainer.transform;
        Transform rib = Play.Object("TutorialBone/RibLeft").transform;
        Vector3 ribPos = rib.position;
        for (int i = 0; i < 5; i++)
        {
            GameObject bone = Play.Object("TutorialBone/Bone" + i);
            Play.Do("tap TutorialBone/Bone" + i);
            Assert.True(bone == null || (bone.transform.parent == thrown && bone.layer == (int)GameDefine.GameLayer.FlyBone));    // knocked loose, or up out of sight already
        }
        // Completion reaches 100% with the fifth bone.
        Assert.Contains("Playing/CompletePercent/Label \"100%\"", Play.Do("show"));
        Assert.True(DataManager.Instance.isBoneFlys);
        Assert.Equal(bleeding, UIPlaying.Instance.LoseHealthVal);         // blows on bone cost nothing
        Play.Do("wait 2");
        Assert.Equal(0, thrown.childCount);                               // flown out of sight
        Assert.Equal(0, Count("OperatPos(Clone)"));                       // and the strikes' bursts are over
        // Compared with the rib's place before the blows, it has risen by more than 5 units.
        Assert.True(rib.position.y > ribPos.y + 5f);                      // the rest of the chest flies off
    }

    [Fact]
    public void ABandageOverASuturedWoundInTheBattlefieldCuresIt()
    {
        Play.ToSeenLevel(BattleLevel);
        Assert.Equal("BattleFieldHospital", Application.loadedLevelName);
        Play.Do("tap ToolBox/Arrow");
        Play.Do("tap ToolBox/Arrow");
        Assert.Contains("Playing/Advice/Label \"GAUZE\"", Play.Do("show"));     // the box comes out with the nurse's advice: the bandage
        Wounds.TakeScalpel();
        // Two parallel cuts, each 3 units long at height 1.2: the first at z -2 and the second at
        // z -5. Wound(0) is the first.
        Wounds.Cut(new Vector3(-1.5f, 1.2f, -2f), new Vector3(1.5f, 1.2f, -2f));
        Wounds.Cut(new Vector3(-1.5f, 1.2f, -5f), new Vector3(1.5f, 1.2f, -5f));
        Play.Do("tap Banner/Frame/CrossBtn");                             // the styptic's offer for the bleeding
        KnifeWoundMgr wound = Wounds.Wound(0);
        Wounds.Take("Tool6");
        Wounds.SutureAlong(wound);
        Assert.True(wound.isSutured);
        int bleeding = UIPlaying.Instance.LoseHealthVal;

        Play.TakeTool(Bandage);
        Assert.Equal("Bandage(Clone)", SelectTool.Instance.curTool.name);
        // The bandage runs from x -1.8 to 1.8 over the first cut, so it reaches 0.3 past each end
        // of the cut.
        Vector3 left = new Vector3(-1.8f, 1.2f, -2f), right = new Vector3(1.8f, 1.2f, -2f);
        // A two-finger touch with the bandage must print no exception.
        OperationKindTests.NoException(() => Play.FingerLeftOfTwo(Camera.mainCamera.WorldToScreenPoint(left), Camera.mainCamera.WorldToScreenPoint(right)));
        Assert.Equal(0, SelectTool.Instance.bandageContainer.transform.childCount);    // a finger left of two lays none
        Play.Do("drag " + Play.At(left) + " " + Play.At(right));
        // Unity's == reports a destroyed object as null. Its fields stay readable, and the health
        // check below relies on that.
        Assert.True(wound == null);
        Assert.Equal(0, SelectTool.Instance.cureWoundContainer.transform.childCount);
        Assert.Equal(0, SelectTool.Instance.bandageContainer.transform.childCount);
        // Integer division: a loseVal of 12 takes 2 off the bleeding, and a loseVal under 5 takes
        // nothing.
        Assert.Equal(bleeding - wound.loseVal / 5, UIPlaying.Instance.LoseHealthVal);   // the basic bandage: a fifth
        Assert.Contains("Playing/Hook sprite=jiazi", Play.Do("show"));
    }

    [Fact]
    public void AdrenalineBoughtInTheShopIsInjectedAndGivesHealth()
    {
        // Starts holding two adrenaline syringes.
        Play.ToSeenLevel(PlainLevel, "ShopToolType" + (int)DataManager.ShopToolType.NeedleB, 2);
        UIPlaying.Instance.CurHalth = 1000;
        Vector3 camOut = Camera.mainCamera.transform.position;
        Play.Do("tap AdrenalineBtn");
        Assert.Equal("Adrenaline(Clone)", SelectTool.Instance.curTool.name);
        Assert.NotEqual(camOut, Camera.mainCamera.transform.position);     // over the chest
        Assert.Equal(1000f, UIPlaying.Instance.CurHalth, 0);               // not before the syringe is empty
        Play.Do("wait 3");
        // 1000 + 2500 = 3500 once the syringe has emptied.
        Assert.Equal(3500f, UIPlaying.Instance.CurHalth, 0);
        // Two bought, one used.
        Assert.Equal(1, DataManager.Instance.GetToolNum(DataManager.ShopToolType.NeedleB));
        Assert.Contains("Playing/AdrenalineBtn/Icon/Num \"x1\"", Play.Do("show"));
        Assert.Null(SelectTool.Instance.curTool);
        Assert.Equal(camOut, Camera.mainCamera.transform.position);
    }

    [Fact]
    public void TheAedStruckInItsWindowGivesHealth()
    {
        Play.ToSeenLevel(PlainLevel);
        UIPlaying.Instance.CurHalth = 1500;
        Vector3 camOut = Camera.mainCamera.transform.position;
        Play.TakeTool(Aed);
        Assert.Equal("ChuChan(Clone)", SelectTool.Instance.curTool.name);
        Assert.Contains("UIRoot/Playing/CTGame/Fill", Play.Do("show"));
        StrikeAed(true);
        // A strike in the window adds 500: 1500 becomes 2000.
        Assert.Equal(2000f, UIPlaying.Instance.CurHalth, 0);
        Assert.True(DataManager.Instance.HasUsedAED);
        Play.Do("wait 1");
        Assert.Null(SelectTool.Instance.curTool);
        Assert.DoesNotContain("CTGame", Play.Do("show"));
        Assert.Equal(camOut, Camera.mainCamera.transform.position);
    }

    [Fact]
    public void TheEcgFollowsTheHealth()
    {
        Play.ToSeenLevel(PlainLevel);
        Play.Do("wait 1");
        Assert.Equal(0f, Ecg());
        // At 1500 health the ECG shows the weak beat. Each change needs a second to show.
        UIPlaying.Instance.CurHalth = 1500;
        Play.Do("wait 1");
        Assert.Equal(1f, Ecg());
        UIPlaying.Instance.CurHalth = 0;
        Play.Do("wait 1");
        Assert.Equal(2f, Ecg());
    }

    [Fact]
    public void AHammerBlowOnTheHeartIsPunishedOnceAndMarksItAndInsideItBleeds()
    {
        Play.ToSeenLevel(PlainLevel);
        Vector3 heart = OpenHeart();
        int bleeding = UIPlaying.Instance.LoseHealthVal;
        float health = UIPlaying.Instance.CurHalth;

        Play.Do("tap " + Play.At(heart));
        // A blow on the heart adds 15 to the bleeding and costs about 200 health.
        Assert.Equal(bleeding + 15, UIPlaying.Instance.LoseHealthVal);
        Wounds.AssertHealthLost(health, 200f);
        Assert.Equal(1, Count("HammerWoundCenter(Clone)"));
        Transform blood = SelectTool.Instance.wrongOptBloodContainer.transform;
        Assert.Equal(1, blood.childCount);
        Assert.Equal(15f, blood.GetChild(0).GetComponent<MarkNum>().num);
        Assert.True(blood.GetChild(0).GetComponent<MarkNum>().isHammer);

        Play.Do("tap " + Play.At(heart));                                      // the heart is punished once
        // The second blow adds no bleeding and leaves no second blood mark.
        Assert.Equal(bleeding + 15, UIPlaying.Instance.LoseHealthVal);
        Assert.Equal(1, blood.childCount);
        Assert.Equal(2, Count("HammerWoundCenter(Clone)"));               // but marked again
    }

    [Fact]
    public void OnTheFirstLevelsAHammerBlowOnTheHeartIsOnlyMarked()
    {
        // Index 2 is No. 3, one of the first levels.
        Play.ToSeenLevel(2);
        Vector3 heart = OpenHeart();
        int bleeding = UIPlaying.Instance.LoseHealthVal;
        float health = UIPlaying.Instance.CurHalth;
        Play.Do("tap " + Play.At(heart));
        Assert.Equal(1, Count("HammerWoundCenter(Clone)"));
        Assert.Equal(bleeding, UIPlaying.Instance.LoseHealthVal);
        Wounds.AssertHealthLost(health, 0f);
        // The mark is still laid, but it carries 0 instead of 15.
        Assert.Equal(0f, SelectTool.Instance.wrongOptBloodContainer.transform.GetChild(0).GetComponent<MarkNum>().num);
    }

    [Fact]
    public void TheAedMissedCostsHealthAndServesOnceALevel()
    {
        Play.ToSeenLevel(PlainLevel);
        UIPlaying.Instance.CurHalth = 1500;
        Play.TakeTool(Aed);
        StrikeAed(false);
        // A miss takes 300: 1500 becomes 1200.
        Assert.Equal(1200f, UIPlaying.Instance.CurHalth, 0);
        // A miss leaves HasUsedAED unset, yet the tool still cannot be taken again below.
        Assert.False(DataManager.Instance.HasUsedAED);
        Play.Do("wait 1");
        Assert.Null(SelectTool.Instance.curTool);

        Play.TakeTool(Aed);                                                        // spent: its button takes nothing
        Assert.Null(SelectTool.Instance.curTool);
    }

    [Fact]
    public void AnAidNotBoughtOpensTheShopAndGivesNothing()
    {
        Play.ToSeenLevel(PlainLevel);
        UIPlaying.Instance.CurHalth = 2500;
        // No blood bag is held, so the button opens the shop instead of giving the tool.
        Play.Do("tap BloodBagBtn");
        Assert.Contains("panel UIRoot/Shop", Play.Do("show"));
        Assert.Null(SelectTool.Instance.curTool);
        // The shop is closed first, so the adrenaline button is tapped on the playing screen.
        Play.Do("tap Shop/Frame/CrossBtn");
        Play.Do("tap AdrenalineBtn");
        Assert.Contains("panel UIRoot/Shop", Play.Do("show"));
        Assert.Null(SelectTool.Instance.curTool);
        Assert.Equal(2500f, UIPlaying.Instance.CurHalth, 0);
        Assert.Equal(0, DataManager.Instance.GetToolNum(DataManager.ShopToolType.BloodBag));
        Assert.Equal(0, DataManager.Instance.GetToolNum(DataManager.ShopToolType.NeedleB));
    }
}
