public class FlyBone : ExpertBase
{
    public FlyBone(Expert exp) : base(exp) { }
}
