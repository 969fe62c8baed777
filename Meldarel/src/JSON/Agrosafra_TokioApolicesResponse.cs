/*
 * Carries one set of values per instance through public properties, each of which reads and writes
 * its own private field with no check or conversion. Nothing ties the members together: there is
 * no constructor, no validation and no derived value. A property keeps its type default until set,
 * which is 0 for the numeric members, null for the strings and DateTime.MinValue for
 * dtPrevPlantio. The numeric type chosen for each member fixes what it can hold, as the comments
 * below show.
 */
using System;

namespace Meldarel.JSON
{
	public class Agrosafra_TokioApolicesResponse
	{
		private int _ramoPrincipal;

		private long _numApol;

		private long _cdLocalRisco;

		private long _numEndos;

		private long _cdItemApol;

		private string _nmPropRural;

		private string _dsEndPropRural;

		private string _dsComplPropRural;

		private string _bairro;

		/// <summary>
		/// Held as an int, so leading zeros are not kept: a code written 01310100 is stored as
		/// 1310100. The largest value that fits is 2147483647.
		/// </summary>
		private int _CEP;

		private string _cidade;

		private string _UF;

		/// <summary>
		/// The only DateTime member here. An unset value reads as DateTime.MinValue, not null, so
		/// this field alone cannot tell "not given" apart from that date.
		/// </summary>
		private DateTime _dtPrevPlantio;

		/// <summary>
		/// The float members from here through vlImpSegurada keep about seven significant digits.
		/// For example, 12345678.9 is stored as 12345679, so large amounts lose their fractional
		/// part.
		/// </summary>
		private float _vlAreaSegurada;

		private float _vlProdEsperada;

		private float _vlProdGarantida;

		private float _vlNivelCobertura;

		private float _vlImpSegurada;

		private long _cdZoneamento;

		private long _cdCultura;

		private string _dcrCultura;

		private long _cdMunicipio;

		/// <summary>
		/// Both percentages are floats with no range check, so any value, including a negative one
		/// or one above 100, is kept as given.
		/// </summary>
		private float _prcSubEstadual;

		private float _prcSubFederal;

		/// <summary>
		/// Stored as a long, unlike dtPrevPlantio, so this member takes a plain number rather than
		/// a DateTime. This class does no conversion between the two forms.
		/// </summary>
		private long _dtPrevColheita;

		private long _tpSolo;

		private string _dsVariedades;

		private long _cdSubProduto;

		private string _dcrSubProduto;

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

		public long numApol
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

		public long cdLocalRisco
		{
			get
			{
				return _cdLocalRisco;
			}
			set
			{
				_cdLocalRisco = value;
			}
		}

		public long numEndos
		{
			get
			{
				return _numEndos;
			}
			set
			{
				_numEndos = value;
			}
		}

		public long cdItemApol
		{
			get
			{
				return _cdItemApol;
			}
			set
			{
				_cdItemApol = value;
			}
		}

		public string nmPropRural
		{
			get
			{
				return _nmPropRural;
			}
			set
			{
				_nmPropRural = value;
			}
		}

		public string dsEndPropRural
		{
			get
			{
				return _dsEndPropRural;
			}
			set
			{
				_dsEndPropRural = value;
			}
		}

		public string dsComplPropRural
		{
			get
			{
				return _dsComplPropRural;
			}
			set
			{
				_dsComplPropRural = value;
			}
		}

		public string bairro
		{
			get
			{
				return _bairro;
			}
			set
			{
				_bairro = value;
			}
		}

		public int CEP
		{
			get
			{
				return _CEP;
			}
			set
			{
				_CEP = value;
			}
		}

		public string cidade
		{
			get
			{
				return _cidade;
			}
			set
			{
				_cidade = value;
			}
		}

		public string UF
		{
			get
			{
				return _UF;
			}
			set
			{
				_UF = value;
			}
		}

		public DateTime dtPrevPlantio
		{
			get
			{
				return _dtPrevPlantio;
			}
			set
			{
				_dtPrevPlantio = value;
			}
		}

		public float vlAreaSegurada
		{
			get
			{
				return _vlAreaSegurada;
			}
			set
			{
				_vlAreaSegurada = value;
			}
		}

		public float vlProdEsperada
		{
			get
			{
				return _vlProdEsperada;
			}
			set
			{
				_vlProdEsperada = value;
			}
		}

		public float vlProdGarantida
		{
			get
			{
				return _vlProdGarantida;
			}
			set
			{
				_vlProdGarantida = value;
			}
		}

		public float vlNivelCobertura
		{
			get
			{
				return _vlNivelCobertura;
			}
			set
			{
				_vlNivelCobertura = value;
			}
		}

		public float vlImpSegurada
		{
			get
			{
				return _vlImpSegurada;
			}
			set
			{
				_vlImpSegurada = value;
			}
		}

		public long cdZoneamento
		{
			get
			{
				return _cdZoneamento;
			}
			set
			{
				_cdZoneamento = value;
			}
		}

		public long cdCultura
		{
			get
			{
				return _cdCultura;
			}
			set
			{
				_cdCultura = value;
			}
		}

		public string dcrCultura
		{
			get
			{
				return _dcrCultura;
			}
			set
			{
				_dcrCultura = value;
			}
		}

		public long cdMunicipio
		{
			get
			{
				return _cdMunicipio;
			}
			set
			{
				_cdMunicipio = value;
			}
		}

		public float prcSubEstadual
		{
			get
			{
				return _prcSubEstadual;
			}
			set
			{
				_prcSubEstadual = value;
			}
		}

		public float prcSubFederal
		{
			get
			{
				return _prcSubFederal;
			}
			set
			{
				_prcSubFederal = value;
			}
		}

		public long dtPrevColheita
		{
			get
			{
				return _dtPrevColheita;
			}
			set
			{
				_dtPrevColheita = value;
			}
		}

		public long tpSolo
		{
			get
			{
				return _tpSolo;
			}
			set
			{
				_tpSolo = value;
			}
		}

		public string dsVariedades
		{
			get
			{
				return _dsVariedades;
			}
			set
			{
				_dsVariedades = value;
			}
		}

		public long cdSubProduto
		{
			get
			{
				return _cdSubProduto;
			}
			set
			{
				_cdSubProduto = value;
			}
		}

		public string dcrSubProduto
		{
			get
			{
				return _dcrSubProduto;
			}
			set
			{
				_dcrSubProduto = value;
			}
		}

	}
}
