/// <summary>
/// The project's layers that the code compares objects with; the tool scripts' masks name the same numbers
/// </summary>
public class GameDefine
{
    public enum GameLayer
    {
        WorrectBlood = 17,
        Bone = 20,
        Heart = 21,
        FlyBone = 28
    }
}
