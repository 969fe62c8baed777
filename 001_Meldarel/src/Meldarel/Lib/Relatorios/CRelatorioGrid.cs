/*
 * Shows report data in a GridView with the ID "GridRelatorio" on the page, using rows supplied by
 * a context object. It overrides two steps of CRelatorio: prepararRelatorio turns on paging, and
 * conectarDadosRelatorio fetches the rows through getDadosPlanilha and binds them.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Meldarel.Lib.Relatorios
{
    /// <summary>
    /// Descrição resumida de CRelatorioGrid
    /// </summary>
    public class CRelatorioGrid : CRelatorio
    {
        private IRelatorioGridContexto _classeContexto;
        private GridView _gv;

        public CRelatorioGrid(Page paginaASPX, 
            IRelatorioGridContexto classeContexto, 
            string tituloRelatorioMsgErro) : base(paginaASPX, tituloRelatorioMsgErro)
        {
            if (classeContexto == null)
            {
                throw new Exception("O parâmetro classe de contexto deve ser informado corretamente.");
            }

            this._classeContexto = classeContexto;
            // FindControl with as leaves _gv null if no control has this ID or if it is not a
            // GridView; both overrides would then throw NullReferenceException.
            this._gv = paginaASPX.FindControl("GridRelatorio") as GridView;
        }

        protected override void prepararRelatorio()
        {
            this._gv.AllowPaging = true;
        }

        protected override void conectarDadosRelatorio(
            string argFiltroWhere = "", 
            List<object> argSqlParametros = null)
        {
            _dataSource = this._classeContexto
                .getDadosPlanilha(argFiltroWhere, argSqlParametros);
            this._gv.DataSource = this._dataSource;
            this._gv.DataBind();
        }
    }
}
