/*
 * Holds one item of the IParcelas list on Apolice_TokioInadimplenciaResponse. numParc is an int
 * and every other member is a long, each stored and returned unchanged.
 */
namespace Meldarel.JSON
{
	public class IParcelas_TokioInadimplenciaResponse
	{
		private int _numParc;

		/// <summary>
		/// The vlr members are whole-number longs, so a value such as 150.75 has no exact form
		/// here. Only whole units, at whatever scale the values use, are kept.
		/// </summary>
		private long _vlrCustoApol;

		private long _vlrJuros;

		private long _vlrParcelaReceb;

		private long _vlrIOF;

		private long _vlrJurosrReceb;

		private long _vlrParc;

		/// <summary>
		/// dtVenc and dtContab are also longs, read and written with no date conversion.
		/// </summary>
		private long _dtVenc;

		private long _dtContab;

		public int numParc
		{
			get
			{
				return _numParc;
			}
			set
			{
				_numParc = value;
			}
		}

		public long vlrCustoApol
		{
			get
			{
				return _vlrCustoApol;
			}
			set
			{
				_vlrCustoApol = value;
			}
		}

		public long vlrJuros
		{
			get
			{
				return _vlrJuros;
			}
			set
			{
				_vlrJuros = value;
			}
		}

		public long vlrParcelaReceb
		{
			get
			{
				return _vlrParcelaReceb;
			}
			set
			{
				_vlrParcelaReceb = value;
			}
		}

		public long vlrIOF
		{
			get
			{
				return _vlrIOF;
			}
			set
			{
				_vlrIOF = value;
			}
		}

		public long vlrJurosrReceb
		{
			get
			{
				return _vlrJurosrReceb;
			}
			set
			{
				_vlrJurosrReceb = value;
			}
		}

		public long vlrParc
		{
			get
			{
				return _vlrParc;
			}
			set
			{
				_vlrParc = value;
			}
		}

		public long dtVenc
		{
			get
			{
				return _dtVenc;
			}
			set
			{
				_dtVenc = value;
			}
		}

		public long dtContab
		{
			get
			{
				return _dtContab;
			}
			set
			{
				_dtContab = value;
			}
		}
	}
}
