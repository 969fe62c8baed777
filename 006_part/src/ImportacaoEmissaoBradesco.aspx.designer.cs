public partial class ImportacaoEmissaoBradesco
{
    public new ImportacaoEmissaoWEB Master
    {
        get { return (ImportacaoEmissaoWEB)base.Master; }
    }
}
