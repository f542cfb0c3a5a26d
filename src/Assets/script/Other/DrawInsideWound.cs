public class DrawInsideWound : ExpertBase
{
    public DrawInsideWound(Expert exp) : base(exp) { }
}
