public partial class documentos
{
}
