public partial class GridDeAnexos
{
    protected global::System.Web.UI.WebControls.GridView GridAnexos;
}
