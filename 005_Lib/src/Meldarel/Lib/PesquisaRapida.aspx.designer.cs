namespace Meldarel.Lib
{
    public partial class PesquisaRapida
    {
        protected global::System.Web.UI.WebControls.Label LblLabelPesquisa;

        protected global::System.Web.UI.WebControls.Label LblTextoPesquisado;

        protected global::System.Web.UI.UpdateProgress UpdateProgress1;

        protected global::System.Web.UI.WebControls.GridView GridPesquisaRapida;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
    }
}
