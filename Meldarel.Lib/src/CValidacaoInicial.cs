/*
 * Holds two texts and three flags as plain get/set properties over private fields, with no checks,
 * so unset values stay false or null.
 */
using System.Data.SqlClient;

namespace Meldarel.Lib
{
	public class CValidacaoInicial
	{
		private bool _atualizarJallevio;
		private string _cpfCNPJ_Corretora;
		private bool _imp_porto_contratada;
		private string _mensagemAtualizacaoJallevio;
		private bool _web_mala_contratada;

		/// <summary>
		/// Each setter stores the value as given, and no property is derived from another.
		/// </summary>
		public bool AtualizarJallevio
		{
			get { return _atualizarJallevio; }
			set { _atualizarJallevio = value; }
		}

		public string CpfCNPJ_Corretora
		{
			get { return _cpfCNPJ_Corretora; }
			set { _cpfCNPJ_Corretora = value; }
		}

		public bool Imp_porto_contratada
		{
			get { return _imp_porto_contratada; }
			set { _imp_porto_contratada = value; }
		}

		public string MensagemAtualizacaoJallevio
		{
			get { return _mensagemAtualizacaoJallevio; }
			set { _mensagemAtualizacaoJallevio = value; }
		}

		public bool Web_mala_contratada
		{
			get { return _web_mala_contratada; }
			set { _web_mala_contratada = value; }
		}
	}
}
