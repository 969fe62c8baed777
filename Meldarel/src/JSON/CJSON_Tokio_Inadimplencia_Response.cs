/*
 * Wraps one page of results: paging counters and a data list of
 * Apolice_TokioInadimplenciaResponse, with systemException kept as a string beside them.
 */
using System.Collections.Generic;
using Meldarel.JSON;

namespace Meldarel.JSON
{
	public class CJSON_Tokio_Inadimplencia_Response
	{
		private string _systemException;

		private int _paginaAtual;

		private int _totalItens;

		private int _totalPaginas;

		/// <summary>
		/// Null until set. Nothing here checks that its Count matches totalItens or that
		/// paginaAtual lies within totalPaginas.
		/// </summary>
		private List<Apolice_TokioInadimplenciaResponse> _data;

		public string systemException
		{
			get
			{
				return _systemException;
			}
			set
			{
				_systemException = value;
			}
		}

		public int paginaAtual
		{
			get
			{
				return _paginaAtual;
			}
			set
			{
				_paginaAtual = value;
			}
		}

		public int totalItens
		{
			get
			{
				return _totalItens;
			}
			set
			{
				_totalItens = value;
			}
		}

		public int totalPaginas
		{
			get
			{
				return _totalPaginas;
			}
			set
			{
				_totalPaginas = value;
			}
		}

		public List<Apolice_TokioInadimplenciaResponse> data
		{
			get
			{
				return _data;
			}
			set
			{
				_data = value;
			}
		}

	}
}
