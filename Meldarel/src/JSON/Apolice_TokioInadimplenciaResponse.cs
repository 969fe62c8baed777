/*
 * Holds one record made of scalar fields plus a nested list of
 * IParcelas_TokioInadimplenciaResponse items, and each property passes straight through to its
 * private field. Instances are gathered in the data list of CJSON_Tokio_Inadimplencia_Response,
 * which makes this the middle level of a three-level structure. Unset members keep their type
 * defaults: 0 for numbers, and null for the strings and for the IParcelas list.
 */
using System.Collections.Generic;

namespace Meldarel.JSON
{
	public class Apolice_TokioInadimplenciaResponse
	{
		private string _numApol;

		private string _situacaoApolice;

		private string _formaPagto;

		/// <summary>
		/// A long holds up to 19 digits, so 14-digit identifiers fit, but any leading zero is
		/// dropped: 00012345678901 is held as 12345678901.
		/// </summary>
		private long _CPFCNPJCorretor;

		/// <summary>
		/// The date-like members here (dtInicioVig, data, dataReferencia, dtTerminoVig) are longs,
		/// not DateTime. The class does no conversion, so callers read them as raw numbers.
		/// </summary>
		private long _dtInicioVig;

		private long _data;

		private string _nmSegurado;

		private long _NUMFINANC;

		private long _IDEFACT;

		private int _ramoPrincipal;

		/// <summary>
		/// Null until assigned, so code that loops over IParcelas must check for null first. An
		/// empty list and a missing list are different states here.
		/// </summary>
		private List<IParcelas_TokioInadimplenciaResponse> _IParcelas;

		private string _nmCorretor;

		private long _dataReferencia;

		private string _situacaoParcela;

		private string _LOTE;

		private long _numEndosso;

		/// <summary>
		/// qtdParc is a separate int and is not computed from IParcelas.Count, so the two can
		/// disagree.
		/// </summary>
		private int _qtdParc;

		private string _cdCorretor;

		private long _dtTerminoVig;

		private string _ORIGEM;

		private string _CNPJCPFSegurado;

		public string numApol
		{
			get
			{
				return _numApol;
			}
			set
			{
				_numApol = value;
			}
		}

		public string situacaoApolice
		{
			get
			{
				return _situacaoApolice;
			}
			set
			{
				_situacaoApolice = value;
			}
		}

		public string formaPagto
		{
			get
			{
				return _formaPagto;
			}
			set
			{
				_formaPagto = value;
			}
		}

		public long CPFCNPJCorretor
		{
			get
			{
				return _CPFCNPJCorretor;
			}
			set
			{
				_CPFCNPJCorretor = value;
			}
		}

		public long dtInicioVig
		{
			get
			{
				return _dtInicioVig;
			}
			set
			{
				_dtInicioVig = value;
			}
		}

		public long data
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

		public string nmSegurado
		{
			get
			{
				return _nmSegurado;
			}
			set
			{
				_nmSegurado = value;
			}
		}

		public long NUMFINANC
		{
			get
			{
				return _NUMFINANC;
			}
			set
			{
				_NUMFINANC = value;
			}
		}

		public long IDEFACT
		{
			get
			{
				return _IDEFACT;
			}
			set
			{
				_IDEFACT = value;
			}
		}

		public int ramoPrincipal
		{
			get
			{
				return _ramoPrincipal;
			}
			set
			{
				_ramoPrincipal = value;
			}
		}

		public List<IParcelas_TokioInadimplenciaResponse> IParcelas
		{
			get
			{
				return _IParcelas;
			}
			set
			{
				_IParcelas = value;
			}
		}

		public string nmCorretor
		{
			get
			{
				return _nmCorretor;
			}
			set
			{
				_nmCorretor = value;
			}
		}

		public long dataReferencia
		{
			get
			{
				return _dataReferencia;
			}
			set
			{
				_dataReferencia = value;
			}
		}

		public string situacaoParcela
		{
			get
			{
				return _situacaoParcela;
			}
			set
			{
				_situacaoParcela = value;
			}
		}

		public string LOTE
		{
			get
			{
				return _LOTE;
			}
			set
			{
				_LOTE = value;
			}
		}

		public long numEndosso
		{
			get
			{
				return _numEndosso;
			}
			set
			{
				_numEndosso = value;
			}
		}

		public int qtdParc
		{
			get
			{
				return _qtdParc;
			}
			set
			{
				_qtdParc = value;
			}
		}

		public string cdCorretor
		{
			get
			{
				return _cdCorretor;
			}
			set
			{
				_cdCorretor = value;
			}
		}

		public long dtTerminoVig
		{
			get
			{
				return _dtTerminoVig;
			}
			set
			{
				_dtTerminoVig = value;
			}
		}

		public string ORIGEM
		{
			get
			{
				return _ORIGEM;
			}
			set
			{
				_ORIGEM = value;
			}
		}

		public string CNPJCPFSegurado
		{
			get
			{
				return _CNPJCPFSegurado;
			}
			set
			{
				_CNPJCPFSegurado = value;
			}
		}
	}
}
