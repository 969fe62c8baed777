public partial class JalleVioNews
{
}
