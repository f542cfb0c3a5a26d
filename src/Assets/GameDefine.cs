/// <summary>
/// Names some of the game's physics layer numbers in a nested enum.
/// </summary>
public class GameDefine {
    public enum GameLayer {
        WorrectBlood = 17,
        Bone = 20,
        Heart = 21,
        FlyBone = 28
    }
}
