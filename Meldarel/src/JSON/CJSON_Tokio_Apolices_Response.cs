/*
 * Carries one page of a paged result: the current page number, the total item and page counts, a
 * list of Apolice_TokioApolicesResponse entries and a systemException string. Every member is a
 * plain property over a private field, and nothing ties the counts to the size of the list.
 */
using System.Collections.Generic;

namespace Meldarel.JSON
{
    public class CJSON_Tokio_Apolices_Response
    {
        string _systemException;
        int _paginaAtual;
        int _totalItens;
        int _totalPaginas;
        List<Apolice_TokioApolicesResponse> _data;

        public string systemException
        {
            get => _systemException;
            set => _systemException = value;
        }

        public int paginaAtual
        {
            get => _paginaAtual;
            set => _paginaAtual = value;
        }

        public int totalItens
        {
            get => _totalItens;
            set => _totalItens = value;
        }

        public int totalPaginas
        {
            get => _totalPaginas;
            set => _totalPaginas = value;
        }

        /// <summary>
        /// The parameterless constructor sets nothing, so this list stays null until it is
        /// assigned. Readers must check it before iterating.
        /// </summary>
        public List<Apolice_TokioApolicesResponse> data
        {
            get => _data;
            set => _data = value;
        }

        public CJSON_Tokio_Apolices_Response()
        {
        }
    }
}
