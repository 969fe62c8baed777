public partial class ErroAdministrador
{
}
