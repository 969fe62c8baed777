/*
 * Base for page reports. imprimir runs prepararRelatorio, then conectarDadosRelatorio with the
 * where filter and its parameters, then exibirRelatorio. Failures in the first two steps are
 * rethrown as a new exception naming _tituloRelatorioMsgErro with the original message.
 * exibirRelatorio runs outside the try, so its exceptions pass through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;

namespace Meldarel.Lib.Relatorios
{
    /// <summary>
    /// Relatório de uma página: prepara, conecta os dados (filtro where e seus parâmetros) e exibe.
    /// </summary>
    public abstract class CRelatorio
    {
        protected Page _paginaASPX;
        protected string _tituloRelatorioMsgErro;
        /// <summary>
        /// Left for subclasses to fill in conectarDadosRelatorio.
        /// </summary>
        protected DataTable _dataSource;

        protected CRelatorio(Page paginaASPX, string tituloRelatorioMsgErro)
        {
            this._paginaASPX = paginaASPX;
            this._tituloRelatorioMsgErro = tituloRelatorioMsgErro;
        }

        protected abstract void prepararRelatorio();

        protected abstract void conectarDadosRelatorio(string argFiltroWhere = "", List<object> argSqlParametros = null);

        protected virtual void exibirRelatorio()
        {
        }

        public void imprimir(string filtroWhere = "", List<object> sqlParametros = null)
        {
            try
            {
                prepararRelatorio();
                conectarDadosRelatorio(filtroWhere, sqlParametros);
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possível gerar o relatório " + _tituloRelatorioMsgErro + ". Erro: " + ex.Message);
            }
            // Runs only when preparation and data binding both succeeded.
            exibirRelatorio();
        }
    }
}
