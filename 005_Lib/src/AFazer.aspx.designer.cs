public partial class AFazer
{
    public new Inicial Master
    {
        get { return (Inicial)base.Master; }
    }
}
