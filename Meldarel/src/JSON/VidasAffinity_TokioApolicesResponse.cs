/*
 * Holds one record per instance through public properties that store and return their fields
 * unchanged. Two members, dtNascimento and dtInclusao, are DateTime values that read as
 * DateTime.MinValue until set. The member with the same name, dtNascimento, in
 * Vida_TokioApolicesResponse is a long instead.
 */
using System;

namespace Meldarel.JSON
{
	public class VidasAffinity_TokioApolicesResponse
	{

		private long _nrItem;

		private string _nmSegurado;

		private string _tipoTerceiro;

		/// <summary>
		/// A long, so leading zeros are dropped: 00123456789 is held as 123456789.
		/// </summary>
		private long _CNPJCPF;

		private string _sexo;

		private string _tipo;

		private DateTime _dtNascimento;

		private long _matricula;

		/// <summary>
		/// premio and salario are floats, so amounts above 16777216 lose their cents: 20000000.55
		/// is stored as 20000000.
		/// </summary>
		private float _premio;

		private float _salario;

		private DateTime _dtInclusao;

		public long nrItem
		{
			get
			{
				return _nrItem;
			}
			set
			{
				_nrItem = value;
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

		public string tipoTerceiro
		{
			get
			{
				return _tipoTerceiro;
			}
			set
			{
				_tipoTerceiro = value;
			}
		}

		public long CNPJCPF
		{
			get
			{
				return _CNPJCPF;
			}
			set
			{
				_CNPJCPF = value;
			}
		}

		public string sexo
		{
			get
			{
				return _sexo;
			}
			set
			{
				_sexo = value;
			}
		}

		public string tipo
		{
			get
			{
				return _tipo;
			}
			set
			{
				_tipo = value;
			}
		}

		public DateTime dtNascimento
		{
			get
			{
				return _dtNascimento;
			}
			set
			{
				_dtNascimento = value;
			}
		}

		public long matricula
		{
			get
			{
				return _matricula;
			}
			set
			{
				_matricula = value;
			}
		}

		public float premio
		{
			get
			{
				return _premio;
			}
			set
			{
				_premio = value;
			}
		}

		public float salario
		{
			get
			{
				return _salario;
			}
			set
			{
				_salario = value;
			}
		}

		public DateTime dtInclusao
		{
			get
			{
				return _dtInclusao;
			}
			set
			{
				_dtInclusao = value;
			}
		}

	}
}
