public partial class RelatoriosJalleVio
{
}
