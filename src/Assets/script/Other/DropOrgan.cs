public class DropOrgan : ExpertBase
{
    public DropOrgan(Expert exp) : base(exp) { }
}
