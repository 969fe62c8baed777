public partial class sair
{
}
