using UnityEngine;
using Xunit;

// How a player works on the organs: the level that draws an organ's disease, the camera over an organ, the laser
// on its cut points.
public class OrganTests
{
    // Starts level `index` for a player who has seen the aid tutorials. A level that draws its disease at random is
    // started again, on a fresh saved game, until it draws the one given.
    internal static void ToLevel(int index, DiseaseMgr.DiseaseType? disease = null)
    {
        for (int i = 0; i < 40; i++)
        {
            Play.ToSeenLevel(index);
            // Without a disease the first start is kept.
            if (disease == null || DiseaseMgr.Instance.curDiseaseType == disease) return;
        }
        // Reached only after 40 starts without the disease; the assert reports the last one drawn.
        Assert.Equal(disease, DiseaseMgr.Instance.curDiseaseType);
    }

    // The camera moves in over the organ, 14 above it, as it does over the point of the inside an opened wound maps to.
    internal static void MoveInOver(GameObject organ)
    {
        Vector3 pos = organ.transform.position;
        // The camera goes to 14 above the organ and moves in toward the organ itself.
        OperationCamMov.Instance.CanMoveIn(Vector3.zero, pos + Vector3.up * 14f, pos);
        Play.Do("wait 2");
    }

    // The screen point of the world point; the laser's beam falls 50 pixels left of the finger.
    internal static string At(Vector3 world, float right = 0f)
    {
        Vector3 p = Camera.mainCamera.WorldToScreenPoint(world);
        // The cast truncates after the shift: x 123.7 with right 50 gives 173. y is never shifted.
        return (int)(p.x + right) + "," + (int)p.y;
    }

    // Strokes the laser over the cut point until it is cut through (or as many times as given); the number of
    // strokes it took.
    internal static int Laser(GameObject cutPoint, int maxStrokes = 10)
    {
        // Aimed 0.2 above the point and 50 pixels right, so the beam lands on it.
        string point = At(cutPoint.transform.position + Vector3.up * 0.2f, 50f);
        int strokes = 0;
        // A destroyed cut point compares equal to null under Unity's ==, which ends the loop.
        while (cutPoint != null && strokes < maxStrokes)
        {
            Play.Do("drag " + point + " " + point);
            strokes++;
        }
        // A cut point not cut through returns maxStrokes, so one cut on the tenth stroke also
        // returns 10.
        return strokes;
    }

    // The organ was thrown out of the body (and once out of sight, destroyed).
    internal static bool ThrownOut(GameObject organ)
    {
        // A destroyed organ counts as thrown out.
        return organ == null || organ.transform.parent == SelectTool.Instance.throwContainer.transform;
    }

    internal static void LaserAll(GameObject organ)
    {
        while (organ.transform.Find("CutPoint") != null)
        {
            // Each point must go within 9 strokes. A failed assert also ends the loop, which would
            // otherwise keep finding the same point.
            Assert.True(Laser(organ.transform.Find("CutPoint").gameObject) < 10);
        }
    }
}

// The rules the organ jobs rest on: how many cuts each organ takes, what a cut-off organ does to bleeding and the
// key step, which laser hits cost the patient, where the new heart takes.
public class OrganRuleTests
{
    const int HeartLevel = 12;
    const int EarlyLevel = 1;
    // No. 4 (index 4): a lung lobe cut, and No. 34 (index 44): a kidney operation, in the operation room
    const int LungLevel = 4;
    const int KidneyLevel = 44;

    static bool Bleeds(string blood)
    {
        // Play.Object gives null when nothing is at the path, as the checks on healthy organs rely
        // on.
        return Play.Object("Operation/Blood/" + blood) != null;
    }

    [Fact]
    public void TheDiseasedHeartIsMarkedAndComesOffAtItsFourthCutPointBleedingWhileTheKeyStepWaitsForTheNewHeart()
    {
        OrganTests.ToLevel(HeartLevel);
        GameObject heart = Play.Object("Organs/Heart");
        Material dark = heart.GetComponent<Heart>().badOrganMat;
        Color before = dark.color;
        Play.Do("wait 0.5");
        Assert.NotEqual(before, dark.color);    // the mark darkens and clears in turn
        // renderer.material hands back an instance of the material, hence the " (Instance)"
        // suffix.
        Assert.Equal("BadOrgan (Instance)", heart.renderer.material.name);
        Assert.Null(Play.Object("Organs/KidneyLeft").GetComponent<BadOrgan>());
        Assert.Null(Play.Object("Organs/KidneyLeft/CutPoint"));   // nothing to cut on a healthy organ

        Wounds.OpenAndMoveIn();
        Play.TakeTool(9);
        // Three of the heart's four cut points; 3 of 4 shows as 75%.
        for (int i = 0; i < 3; i++)
        {
            OrganTests.Laser(heart.transform.Find("CutPoint").gameObject);
        }
        Assert.Equal("Organs", heart.transform.parent.name);
        Assert.Contains("Playing/CompletePercent/Label \"75%\"", Play.Do("show"));
        Assert.False(Bleeds("HeartUp"));
        int bleeding = UIPlaying.Instance.LoseHealthVal;
        OrganTests.Laser(heart.transform.Find("CutPoint").gameObject);
        // The last cut adds at least 15 to the bleeding.
        Assert.True(UIPlaying.Instance.LoseHealthVal >= bleeding + 15);
        Assert.True(OrganTests.ThrownOut(heart));
        Assert.True(Bleeds("HeartUp"));
        Assert.True(Bleeds("HeartDown"));
        Assert.True(DataManager.Instance.canDropNewOrgan);
        Assert.False(DataManager.Instance.isKeyStepFinish);
    }

    [Fact]
    public void ALungLobeComesOffAtItsFifthCutPointFinishingTheKeyStepWhileTheHealthyLungStays()
    {
        OrganTests.ToLevel(LungLevel, DiseaseMgr.DiseaseType.LungLeftMax_Cut);
        GameObject lung = Play.Object("Organs/LungLeft");
        GameObject lobe = Play.Object("LungLeft/LungLeftMax");
        Assert.NotNull(lobe.GetComponent<BadOrgan>());
        Assert.NotNull(Play.Object("LungLeft/LungLeftMin").GetComponent<BadOrgan>());
        Assert.Null(Play.Object("LungRight/LungRightMax").GetComponent<BadOrgan>());

        OrganTests.MoveInOver(lobe);    // the scalpel cannot open the lobe's target area: the ribs lie across it
        Play.TakeTool(9);
        // One stroke on the lung's own cut point does not take the lung off.
        OrganTests.Laser(lung.transform.Find("CutPoint").gameObject);
        Assert.Equal("Organs", lung.transform.parent.name);
        // Taken before the burns, so its destruction can be seen below.
        Mesh burns = TweezersCutton.medicineContainer.GetComponent<MeshFilter>().mesh;
        for (int i = 0; i < 4; i++)
        {
            OrganTests.Laser(lobe.transform.Find("CutPoint").gameObject);
        }
        // A destroyed mesh compares equal to null under Unity's ==.
        Assert.True(burns == null);    // the burns are combined into a new mesh: the one before it is destroyed
        Assert.Equal(lung.transform, lobe.transform.parent);
        Assert.False(DataManager.Instance.isKeyStepFinish);
        OrganTests.Laser(lobe.transform.Find("CutPoint").gameObject);
        Assert.True(OrganTests.ThrownOut(lobe));
        Assert.True(Bleeds("LungLeftMid"));
        Assert.True(DataManager.Instance.isKeyStepFinish);
    }

    [Fact]
    public void AKidneyComesOffAtItsThirdCutPointItsExcisionFinishesTheKeyStepItsChangeWaitsForTheNewOne()
    {
        OrganTests.ToLevel(KidneyLevel, DiseaseMgr.DiseaseType.KidneyLeft_Excise);
        GameObject kidney = Play.Object("Organs/KidneyLeft");
        Assert.Null(Play.Object("Organs/KidneyRight/CutPoint"));
        Wounds.OpenAndMoveIn();
        Play.TakeTool(9);
        OrganTests.Laser(kidney.transform.Find("CutPoint").gameObject);
        OrganTests.Laser(kidney.transform.Find("CutPoint").gameObject);
        Assert.Equal("Organs", kidney.transform.parent.name);
        OrganTests.Laser(kidney.transform.Find("CutPoint").gameObject);
        Assert.True(OrganTests.ThrownOut(kidney));
        Assert.True(Bleeds("KidneyLeft"));
        Assert.True(Bleeds("KidneyLeftDown"));
        Assert.True(DataManager.Instance.isKeyStepFinish);

        // The same level, drawn again until the right kidney is the one to change.
        OrganTests.ToLevel(KidneyLevel, DiseaseMgr.DiseaseType.KidneyRight_Change);
        kidney = Play.Object("Organs/KidneyRight");
        Wounds.OpenAndMoveIn();
        Play.TakeTool(9);
        OrganTests.LaserAll(kidney);
        Assert.True(OrganTests.ThrownOut(kidney));
        Assert.True(Bleeds("KidneyRight"));
        Assert.True(DataManager.Instance.canDropNewOrgan);
        Assert.False(DataManager.Instance.isKeyStepFinish);
    }

    // A laser stroke on the patient's skin with the camera out: what it adds to the bleeding.
    static int LaserTheSkinFromOutside(int level)
    {
        OrganTests.ToLevel(level);
        Wounds.OpenAndMoveIn();
        Play.TakeTool(9);
        Play.Do("tap CamMovBtn");
        Play.Do("wait 1");
        int bleeding = UIPlaying.Instance.LoseHealthVal;
        // The tapped point is given in patientBody's local space.
        Play.Do("tap " + OrganTests.At(SelectTool.Instance.patientBody.transform.TransformPoint(new Vector3(0f, 70f, 1.2f))));
        return UIPlaying.Instance.LoseHealthVal - bleeding;
    }

    [Fact]
    public void LaseringTheSkinFromOutsideCostsBleedingPastTheFirstLevelsAndMovingToAnotherOrganLosesTheCutBegun()
    {
        Assert.Equal(5, LaserTheSkinFromOutside(HeartLevel));
        Assert.Equal(0, LaserTheSkinFromOutside(EarlyLevel));    // not in the first levels

        OrganTests.ToLevel(HeartLevel);
        GameObject heart = Play.Object("Organs/Heart");
        Wounds.OpenAndMoveIn();
        Play.TakeTool(9);
        CutPoint begun = heart.transform.Find("CutPoint").GetComponent<CutPoint>();
        // A single stroke starts the cut timer without cutting through.
        OrganTests.Laser(begun.gameObject, 1);
        Assert.True(heart.GetComponent<Heart>().CutTime > 0f);
        // A stroke on another organ's point resets both timers.
        OrganTests.Laser(Play.Object("LungLeft/LungLeftMax/CutPoint"), 1);
        Assert.Equal(0f, begun.CutTime);
        Assert.Equal(0f, heart.GetComponent<Heart>().CutTime);
    }

    [Fact]
    public void TheNewHeartTakesTheOldOnesPlaceOnlyOnceThatIsOffAndOnlyDroppedNearIt()
    {
        OrganTests.ToLevel(HeartLevel);
        GameObject heart = Play.Object("Organs/Heart");
        Vector3 place = heart.transform.position;
        Wounds.OpenAndMoveIn();
        Play.TakeTool(1);
        GameObject newHeart = SelectTool.Instance.curTool.transform.Find("Heart").gameObject;
        Play.Do("tap " + OrganTests.At(place));
        Play.Do("wait 1");
        Assert.NotEqual(Vector3.one * 100f, newHeart.transform.position);    // let fall
        Assert.NotEqual(place, newHeart.transform.position);
        Assert.False(DataManager.Instance.isKeyStepFinish);

        Play.TakeTool(9);
        Heart oldHeart = heart.GetComponent<Heart>();
        OrganTests.LaserAll(heart);
        Assert.True(oldHeart.isCutOff);
        Play.TakeTool(1);
        newHeart = SelectTool.Instance.curTool.transform.Find("Heart").gameObject;
        // This is 5.5 back on z from the old heart's place, not near enough for the new heart to
        // take.
        Play.Do("tap " + OrganTests.At(place + new Vector3(0f, 0f, -5.5f)));
        Play.Do("wait 1");
        Assert.NotEqual(Vector3.one * 100f, newHeart.transform.position);
        Assert.NotEqual(place, newHeart.transform.position);
        Assert.False(DataManager.Instance.isKeyStepFinish);
    }
}
