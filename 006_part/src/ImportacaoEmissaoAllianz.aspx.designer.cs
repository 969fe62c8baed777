public partial class ImportacaoEmissaoAllianz
{
    public new ImportacaoEmissaoWEB Master
    {
        get { return (ImportacaoEmissaoWEB)base.Master; }
    }
}
