public class DrawBodyWound : ExpertBase
{
    public DrawBodyWound(Expert exp) : base(exp) { }
}
