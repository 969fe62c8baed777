/*
 * Holds one set of values as a plain record: three strings, a float and a long, each stored and
 * returned as given. dtNascimento is kept as a long rather than a DateTime, and prIndenizacao is a
 * float with no range check.
 */
namespace Meldarel.JSON
{
	public class Vida_TokioApolicesResponse
	{

		private float _prIndenizacao;

		private string _parentesco;

		private string _nome;

		private long _dtNascimento;

		private string _codigoParentesco;

		public float prIndenizacao
		{
			get
			{
				return _prIndenizacao;
			}
			set
			{
				_prIndenizacao = value;
			}
		}

		public string parentesco
		{
			get
			{
				return _parentesco;
			}
			set
			{
				_parentesco = value;
			}
		}

		public string nome
		{
			get
			{
				return _nome;
			}
			set
			{
				_nome = value;
			}
		}

		public long dtNascimento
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

		public string codigoParentesco
		{
			get
			{
				return _codigoParentesco;
			}
			set
			{
				_codigoParentesco = value;
			}
		}

	}
}
