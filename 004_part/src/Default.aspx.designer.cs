public partial class _Default
{
}
