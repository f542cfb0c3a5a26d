public class Amputation : ExpertBase
{
    public Amputation(Expert exp) : base(exp) { }
}
