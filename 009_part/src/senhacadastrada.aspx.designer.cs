public partial class senhacadastrada
{
}
