public class CutOrgan : ExpertBase
{
    public CutOrgan(Expert exp) : base(exp) { }
}
