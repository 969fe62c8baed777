public partial class Rodape
{
}
