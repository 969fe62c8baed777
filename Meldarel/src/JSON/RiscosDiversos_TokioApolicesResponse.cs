/*
 * Holds one record of values through public properties, each of which stores and returns its
 * private field unchanged, with no constructor, checks or derived values. Members mix three types:
 * strings, which are null until set, and longs and floats, which are 0 until set. Members that
 * look related, such as the three vlrRisco values or the Renov members, are independent here, and
 * nothing copies or compares one to another.
 */
namespace Meldarel.JSON
{
	public class RiscosDiversos_TokioApolicesResponse
	{

		private long _numItem;

		private string _produto;

		/// <summary>
		/// Start and end dates are longs, and nothing ensures dtTerminoVig comes after dtInicioVig.
		/// </summary>
		private long _dtInicioVig;

		private long _dtTerminoVig;

		private string _caractBemSegurado;

		private string _ambitoGeografico;

		/// <summary>
		/// A float keeps about seven significant digits, so 98765432.10 is stored as 98765432. This
		/// applies to every float member in the class.
		/// </summary>
		private float _vlrFaturamBruto;

		private string _rubrica;

		private string _atividade;

		private string _regTarif;

		private string _ambito;

		private string _localLogradouroRisco;

		/// <summary>
		/// localNumRisco is numeric, so a street number containing letters cannot be held in it,
		/// while the other address parts are strings.
		/// </summary>
		private long _localNumRisco;

		private string _localComplementoRisco;

		private string _localCidadeRisco;

		private string _localUFRisco;

		/// <summary>
		/// Here the code is a long, while Agrosafra_TokioApolicesResponse uses an int CEP. Leading
		/// zeros are dropped in both, so 04538133 becomes 4538133.
		/// </summary>
		private long _localCEPRisco;

		private string _infoCelular;

		private string _plano;

		/// <summary>
		/// pcrISVR and pcrDMPVR are floats with no range check, so any value given, including a
		/// negative one, is kept.
		/// </summary>
		private float _pcrISVR;

		private float _pcrDMPVR;

		/// <summary>
		/// The three vlrRisco values are set separately, and vlrRiscoCalculado is not computed from
		/// the others in this class.
		/// </summary>
		private float _vlrRiscoSegurado;

		private float _vlrRiscoCalculado;

		private float _vlrRiscoIsolado;

		private string _tpSeguro;

		/// <summary>
		/// numApolRenov is a string while numItemRenov is a long, so the renewal identifiers use
		/// different types. When unset, the string is null and the long is 0.
		/// </summary>
		private string _numApolRenov;

		private string _cdSusepCiaRenov;

		private long _numItemRenov;

		private string _resseguroFacultativo;

		public long numItem
		{
			get
			{
				return _numItem;
			}
			set
			{
				_numItem = value;
			}
		}

		public string produto
		{
			get
			{
				return _produto;
			}
			set
			{
				_produto = value;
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

		public string caractBemSegurado
		{
			get
			{
				return _caractBemSegurado;
			}
			set
			{
				_caractBemSegurado = value;
			}
		}

		public string ambitoGeografico
		{
			get
			{
				return _ambitoGeografico;
			}
			set
			{
				_ambitoGeografico = value;
			}
		}

		public float vlrFaturamBruto
		{
			get
			{
				return _vlrFaturamBruto;
			}
			set
			{
				_vlrFaturamBruto = value;
			}
		}

		public string rubrica
		{
			get
			{
				return _rubrica;
			}
			set
			{
				_rubrica = value;
			}
		}

		public string atividade
		{
			get
			{
				return _atividade;
			}
			set
			{
				_atividade = value;
			}
		}

		public string regTarif
		{
			get
			{
				return _regTarif;
			}
			set
			{
				_regTarif = value;
			}
		}

		public string ambito
		{
			get
			{
				return _ambito;
			}
			set
			{
				_ambito = value;
			}
		}

		public string localLogradouroRisco
		{
			get
			{
				return _localLogradouroRisco;
			}
			set
			{
				_localLogradouroRisco = value;
			}
		}

		public long localNumRisco
		{
			get
			{
				return _localNumRisco;
			}
			set
			{
				_localNumRisco = value;
			}
		}

		public string localComplementoRisco
		{
			get
			{
				return _localComplementoRisco;
			}
			set
			{
				_localComplementoRisco = value;
			}
		}

		public string localCidadeRisco
		{
			get
			{
				return _localCidadeRisco;
			}
			set
			{
				_localCidadeRisco = value;
			}
		}

		public string localUFRisco
		{
			get
			{
				return _localUFRisco;
			}
			set
			{
				_localUFRisco = value;
			}
		}

		public long localCEPRisco
		{
			get
			{
				return _localCEPRisco;
			}
			set
			{
				_localCEPRisco = value;
			}
		}

		public string infoCelular
		{
			get
			{
				return _infoCelular;
			}
			set
			{
				_infoCelular = value;
			}
		}

		public string plano
		{
			get
			{
				return _plano;
			}
			set
			{
				_plano = value;
			}
		}

		public float pcrISVR
		{
			get
			{
				return _pcrISVR;
			}
			set
			{
				_pcrISVR = value;
			}
		}

		public float pcrDMPVR
		{
			get
			{
				return _pcrDMPVR;
			}
			set
			{
				_pcrDMPVR = value;
			}
		}

		public float vlrRiscoSegurado
		{
			get
			{
				return _vlrRiscoSegurado;
			}
			set
			{
				_vlrRiscoSegurado = value;
			}
		}

		public float vlrRiscoCalculado
		{
			get
			{
				return _vlrRiscoCalculado;
			}
			set
			{
				_vlrRiscoCalculado = value;
			}
		}

		public float vlrRiscoIsolado
		{
			get
			{
				return _vlrRiscoIsolado;
			}
			set
			{
				_vlrRiscoIsolado = value;
			}
		}

		public string tpSeguro
		{
			get
			{
				return _tpSeguro;
			}
			set
			{
				_tpSeguro = value;
			}
		}

		public string numApolRenov
		{
			get
			{
				return _numApolRenov;
			}
			set
			{
				_numApolRenov = value;
			}
		}

		public string cdSusepCiaRenov
		{
			get
			{
				return _cdSusepCiaRenov;
			}
			set
			{
				_cdSusepCiaRenov = value;
			}
		}

		public long numItemRenov
		{
			get
			{
				return _numItemRenov;
			}
			set
			{
				_numItemRenov = value;
			}
		}

		public string resseguroFacultativo
		{
			get
			{
				return _resseguroFacultativo;
			}
			set
			{
				_resseguroFacultativo = value;
			}
		}

	}
}
