/*
 * Exports a report to Excel by binding the context's data to a GridView with paging off and
 * writing the grid's rendered HTML as an .xls attachment. DataSource must be set before imprimir,
 * since prepararRelatorio touches the grid first.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Meldarel.Lib.Relatorios
{
    /// <summary>
    /// Exporta para o Excel os dados do contexto, na GridView informada em DataSource (a página sobrescreve VerifyRenderingInServerForm).
    /// </summary>
    public class CRelatorioPlanilhaExcel : CRelatorio
    {
        private IRelatorioPlanilhaContexto _classeContexto;
        private GridView _gv;

        public CRelatorioPlanilhaExcel(Page paginaASPX, IRelatorioPlanilhaContexto classeContexto, string tituloRelatorioMsgErro) : base(paginaASPX, tituloRelatorioMsgErro)
        {
            this._classeContexto = classeContexto;
        }

        public GridView DataSource
        {
            get { return _gv; }
            set { _gv = value; }
        }

        protected override void prepararRelatorio()
        {
            // Turning paging off renders every row, not just the current page.
            this._gv.AllowPaging = false;
        }

        protected override void conectarDadosRelatorio(string argFiltroWhere = "", List<object> argSqlParametros = null)
        {
            _dataSource = this._classeContexto.getDadosRelatorioPlanilha(argFiltroWhere, argSqlParametros);
            this._gv.DataSource = _dataSource;
            this._gv.DataBind();
            // Called after binding, so the context can show columns that are hidden on screen and
            // the file carries them.
            this._classeContexto.exibirColunasEscondidasParaExportacao(this._gv, true);
        }

        protected override void exibirRelatorio()
        {
            StringWriter sw = new StringWriter();
            this._gv.RenderControl(new HtmlTextWriter(sw));

            // Clearing drops any page output already buffered. The meta tag makes Excel read the
            // HTML as UTF-8, matching ContentEncoding, and Response.End stops the page so nothing
            // else is appended.
            this._paginaASPX.Response.Clear();
            this._paginaASPX.Response.ContentType = "application/vnd.ms-excel";
            this._paginaASPX.Response.ContentEncoding = Encoding.UTF8;
            // The file name is the title with spaces turned into underscores, so "Clientes Ativos"
            // gives Clientes_Ativos.xls.
            this._paginaASPX.Response.AddHeader("content-disposition", "attachment;filename=" + _tituloRelatorioMsgErro.Replace(" ", "_") + ".xls");
            this._paginaASPX.Response.Write("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">" + sw.ToString());
            this._paginaASPX.Response.End();
        }
    }
}
