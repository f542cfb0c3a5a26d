using UnityEngine;
using Xunit;

// The expert, bought in the shop: each tap on the expert button has him do the level's next step from
// ExpertStep.txt, until its check holds. No. 10 (index 12) is a heart transplant in the operation room; No. 22
// (index 28) an amputation there.
public class ExpertTests
{
    public const int HeartTransplant = 12;
    public const int AmputationLevel = 28;

    [Fact]
    public void EachTapHasTheExpertDoTheNextStepOfTheLevel()
    {
        // Five experts, one for each of the heart transplant's five steps.
        Experts.ToLevel(HeartTransplant, 5);
        Assert.Contains("Playing/ExpertBtn/Icon/Num \"x5\"", Play.Do("show"));

        // 1: he cuts the skin where the operation goes in and opens the wound with the retractor
        Play.Do("tap ExpertBtn");
        Assert.Contains("Playing/ExpertPanel/Back", Play.Do("show"));
        Play.Do("wait 3");
        Transform wounds = SelectTool.Instance.knifeWoundContainer.transform;
        Assert.Equal(1, wounds.childCount);
        KnifeWoundMgr wound = wounds.GetChild(0).GetComponent<KnifeWoundMgr>();
        Assert.True(wound.isRetracted);
        // The standard wound lies within 0.5 of the middle of the target area.
        Assert.True(Vector3.Distance(wound.transform.position, Standard()) < 0.5f);
        // Step 1 leaves the camera out; moving in is step 2.
        Assert.False(OperationCamMov.Instance.isIn);
        Assert.Null(SelectTool.Instance.curTool);
        string screen = Play.Do("show");
        Assert.DoesNotContain("ExpertPanel", screen);
        Assert.Contains("Playing/ExpertBtn/Icon/Num \"x4\"", screen);

        // 2: he moves in and breaks the ribs, which fly
        Play.Do("tap ExpertBtn");
        Play.Do("wait 2");
        Assert.True(OperationCamMov.Instance.isIn);
        Assert.True(DataManager.Instance.isBoneFlys);
        Assert.True(UIPlaying.Instance.expertScript.isFinish);

        // 3: he cuts the failing heart off with the laser; it is thrown out, so the throw is done too
        Play.Do("tap ExpertBtn");
        Play.Do("wait 1");
        // One second in, the expert holds the laser. The next four seconds let the cut and the
        // throw finish.
        Assert.Equal("jiguang(Clone)", SelectTool.Instance.curTool.name);
        Play.Do("wait 4");
        Assert.True(DataManager.Instance.canDropNewOrgan);
        // The old heart is out, but the key step waits for the new one.
        Assert.False(DataManager.Instance.isKeyStepFinish);
        Assert.Null(SelectTool.Instance.curTool);

        // 4: he drops the new heart in its place: the key step
        Play.Do("tap ExpertBtn");
        Play.Do("wait 2");
        Assert.True(DataManager.Instance.isKeyStepFinish);

        // 5, the last: he moves out and sutures the skin; the button is spent
        Play.Do("tap ExpertBtn");
        Play.Do("wait 3");
        Assert.False(OperationCamMov.Instance.isIn);
        Assert.True(wound.isSutured);
        // A spent button shows as its collider turned off.
        Assert.False(Play.Object("Playing/ExpertBtn").GetComponent<BoxCollider>().enabled);
        // Each tap spends one expert, as x5 became x4 after the first, so five taps from five
        // leave none.
        Assert.Equal(0, DataManager.Instance.GetToolNum(DataManager.ShopToolType.Expert));
    }

    // The middle of the target area, where the standard wound goes
    static Vector3 Standard()
    {
        Vector3 s, e;
        SelectTool.Instance.GetTarAreaStartEndPos(out s, out e);
        // Midpoint of the area: a start at (0,0,0) and an end at (2,0,4) give (1,0,2).
        return (s + e) / 2;
    }
}

// The rules the expert rests on: bought in the shop when none is left, the steps already done are skipped, the
// expert keeps the tool of his step in hand, and the last step spends the button.
public class ExpertRuleTests
{
    [Fact]
    public void WithoutAnExpertTheButtonOpensTheShopAndAfterTheLastStepItIsSpent()
    {
        // No expert is held, and 1000 cash pays for one in the shop.
        Experts.ToLevel(ExpertTests.AmputationLevel, 0, "CashNum", 1000);
        Play.Do("tap ExpertBtn");
        string screen = Play.Do("show");
        Assert.Contains("panel UIRoot/Shop", screen);
        Assert.Contains("Grid/Cell4/Name \"Expert\"", screen);
        Play.Do("tap Cell4/BuyBtn");
        Assert.Equal(1, DataManager.Instance.GetToolNum(DataManager.ShopToolType.Expert));
        Play.Do("tap Shop/Frame/CrossBtn");

        // An amputation is one step, and the key one: he saws the limb off and its bleeding stops
        Play.Do("tap ExpertBtn");
        Play.Do("wait 1");
        Assert.Equal("Saw(Clone)", SelectTool.Instance.curTool.name);
        Assert.False(DataManager.Instance.isKeyStepFinish);
        Play.Do("wait 3");
        Assert.True(DataManager.Instance.isKeyStepFinish);
        Assert.Null(SelectTool.Instance.curTool);
        Assert.Equal(0, DataManager.Instance.GetToolNum(DataManager.ShopToolType.Expert));
        Assert.False(Play.Object("Playing/ExpertBtn").GetComponent<BoxCollider>().enabled);
        // Once spent, the button no longer opens the shop, unlike when none was held at the start.
        Play.Do("tap ExpertBtn");
        Assert.DoesNotContain("panel UIRoot/Shop", Play.Do("show"));
    }

    [Fact]
    public void InAForeignBodyLevelHeOpensTheIntestineTakesTheForeignBodyOutSuturesItThenTheSkinAndSigningWins()
    {
        // No. 46 (index 60): a foreign body in the large intestine, in the operation room
        Experts.ToLevel(60, 4);
        Play.Do("tap ExpertBtn");
        Play.Do("wait 3");
        KnifeWoundMgr skin = Wounds.Wound(0);
        Play.Do("tap ExpertBtn");
        Play.Do("wait 2");
        Assert.Equal(2, SelectTool.Instance.knifeWoundContainer.transform.childCount);
        KnifeWoundMgr inside = Wounds.Wound(1);
        // The inner cut lies within 1 of a fixed point in the intestine's own space.
        Assert.True(Vector3.Distance(inside.transform.position, Intestine.Instance.transform.TransformPoint(new Vector3(3.7f, 2.1f, 1f))) < 1f);
        Assert.Equal(1, inside.forignBodyNum);
        // One ring shows for the one foreign body.
        Assert.Equal(1, Wounds.Rings(inside));

        Play.Do("tap ExpertBtn");
        Play.Do("wait 2");
        Assert.True(DataManager.Instance.isKeyStepFinish);
        Assert.True(inside.isSutured);
        Assert.Equal(0, Wounds.Rings(inside));
        Assert.False(skin.isSutured);                                     // the skin is not an inside wound

        // the last: he moves out and sutures the skin as the skin; the button is spent
        Play.Do("tap ExpertBtn");
        Play.Do("wait 3");
        Assert.False(OperationCamMov.Instance.isIn);
        Assert.True(skin.isSutured);
        Assert.False(Play.Object("Playing/ExpertBtn").GetComponent<BoxCollider>().enabled);

        Play.Sign();
        Assert.Contains("panel UIRoot/GameWin", Play.Do("show"));
    }

    [Fact]
    public void AStepThePlayerHasDoneIsSkippedAndTheExpertKeepsHisToolInHand()
    {
        // The player opens the chest and moves in himself: the expert goes on with the ribs
        Experts.ToLevel(ExpertTests.HeartTransplant, 2);
        Wounds.OpenAndMoveIn();
        // Puts down the tool left in hand after opening, so the expert starts from empty hands.
        Play.Do("tap SelectedTool/CancelBtn");
        Play.Do("tap ExpertBtn");
        Play.Do("wait 1");
        Assert.True(DataManager.Instance.isBoneFlys);
        // Still one wound: the skin step was skipped and not cut again.
        Assert.Equal(1, SelectTool.Instance.knifeWoundContainer.transform.childCount);

        // Put down while he opens the skin, the retractor comes back to his hand
        Experts.ToLevel(ExpertTests.HeartTransplant, 1);
        Play.Do("tap ExpertBtn");
        Play.Do("wait 1");
        Assert.Equal("Retractor(Clone)", SelectTool.Instance.curTool.name);
        Play.Do("tap SelectedTool/CancelBtn");
        // Four seconds let the retractor finish opening after it comes back.
        Play.Do("wait 4");
        Assert.True(SelectTool.Instance.knifeWoundContainer.transform.GetChild(0).GetComponent<KnifeWoundMgr>().isRetracted);
    }
}

static class Experts
{
    // A level played by a player who has seen the aid tutorials and holds this many experts.
    public static void ToLevel(int index, int experts, params object[] keysAndValues)
    {
        // Key then value: the expert key and count take slots 0 and 1, and the caller's pairs
        // follow from slot 2.
        object[] values = new object[keysAndValues.Length + 2];
        values[0] = "ShopToolType" + (int)DataManager.ShopToolType.Expert;
        values[1] = experts;
        keysAndValues.CopyTo(values, 2);
        Play.ToSeenLevel(index, values);
    }
}
