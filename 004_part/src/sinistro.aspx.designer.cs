public partial class sinistro
{
}
