using System;
using TelveTro.Sms.TWW;
using Meldarel.Lib;

namespace Meldarel.Lib
{
	/// <summary>
	/// Métodos para envio de SMS.
	/// </summary>
	public class CSms
	{
		/// <summary>
		/// Credentials and per-message data live in fields, so one instance keeps its values across
		/// sends until limparDadosSMS or the setters change them.
		/// </summary>
		private string _loginTWW;
		private string _senhaTWW;
		private string _textoSMS;
		private string _cli_codigo;
		private string _cliente_cel;
		private string _cnpjCPF_Corretora;
		private string _sequencia;
		private int _creditosSMS_Disponiveis;
		private DateTime _dataConsultaCreditosSMS_Disponiveis;
		private DateTime _dataHoraAgendamentoEnvioSMS;
		private string _formatoTWW_DataHoraAgendamento = "YYYY-MM-dd HH:mm:ss";
		private bool envioSMS_Contratado;

		public CSms()
		{

		}
		public CSms(string loginTWW, string senhaTWW, string smsTexto, string cli_codigo, string cliente_cel, string cnpjCPF_Corretora)
		{
			this._loginTWW = loginTWW;
			this._senhaTWW = senhaTWW;
			this._textoSMS = smsTexto;
			this._cli_codigo = cli_codigo;
			this._cliente_cel = cliente_cel;
			this._cnpjCPF_Corretora = cnpjCPF_Corretora;
		}

		/// <summary>
		/// Login da conta da TWW para envio de SMS.
		/// </summary>
		public string LoginTWW
		{
			get { return _loginTWW; }
			set { _loginTWW = value; }
		}

		/// <summary>
		/// Senha da conta da TWW para envio de SMS.
		/// </summary>
		public string SenhaTWW
		{
			get { return _senhaTWW; }
			set { _senhaTWW = value; }
		}

		/// <summary>
		/// Número de créditos SMS disponíveis para envio.
		/// </summary>
		public int CreditosSMS_Disponiveis1
		{
			get { return _creditosSMS_Disponiveis; }
			set { _creditosSMS_Disponiveis = value; }
		}

		/// <summary>
		/// Data da última consulta de SMS disponíveis (disponíveis na propriedade CreditosSMS_Disponiveis).
		/// </summary>
		public DateTime DataConsultaCreditosSMS_Disponiveis1
		{
			get { return _dataConsultaCreditosSMS_Disponiveis; }
			set { _dataConsultaCreditosSMS_Disponiveis = value; }
		}

		/// <summary>
		/// Data agendamento para inicio de envio da sms. No formato 'YYYY-MM-dd HH:mm:ss'.
		/// </summary>
		public DateTime DataHoraAgendamentoEnvioSMS
		{
			get { return _dataHoraAgendamentoEnvioSMS; }
			set
			{
				// Upper-case Y is not a .NET date specifier and is copied as literal text. The
				// formatted text therefore always has the format's 19 characters, and every value
				// is accepted.
				if (value.ToString(_formatoTWW_DataHoraAgendamento).Length == _formatoTWW_DataHoraAgendamento.Length)
					_dataHoraAgendamentoEnvioSMS = value;
			}
		}

        ///<summary>
        /// Get para saber se o envio de SMS foi contratado ou não.
        /// </summary>
        public bool EnvioSMS_Contratado
        {
            get
            {
				// A null password also counts as contracted, since null differs from "".
				this.envioSMS_Contratado = _senhaTWW != ""; // a TWW não possui mais o campo login pois os usuarios para envio de SMS são criados com o número de celular da autorizada.
				return this.envioSMS_Contratado;
            }
        }

		/// <summary>
		/// Shares its backing field with CreditosSMS_Disponiveis1, so both properties always read
		/// and write the same value. The same holds for the DataConsulta pair below.
		/// </summary>
		public int CreditosSMS_Disponiveis
		{
			get { return _creditosSMS_Disponiveis; }
			set { _creditosSMS_Disponiveis = value; }
		}

		public DateTime DataConsultaCreditosSMS_Disponiveis
		{
			get { return _dataConsultaCreditosSMS_Disponiveis; }
			set { _dataConsultaCreditosSMS_Disponiveis = value; }
		}

		public string Cliente_cel
		{
			get { return _cliente_cel; }
			set { _cliente_cel = value; }
		}

		public string TextoSMS
		{
			get { return _textoSMS; }
			set { _textoSMS = value; }
		}

		public string Sequencia
		{
			get { return _sequencia; }
			set { _sequencia = value; }
		}

		public string Cli_codigo
		{
			get { return _cli_codigo; }
			set { _cli_codigo = value; }
		}

		public string CnpjCorretora
		{
			get { return _cnpjCPF_Corretora; }
			set { _cnpjCPF_Corretora = value; }
		}

		/// <summary>
		/// Envia SMS utilizando a conta da TWW. Utiliza as (propriedades _textoSMS, _cli_codigo, _cliente_cel e _sequencia) para o envio do SMS.
		/// </summary>
		/// <param name="login">Login da conta da TWW para envio das SMS.</param>
		/// <param name="senha">Senha da conta da TWW para envio das SMS.</param>
		/// <param name="sequencia">Seq. Cliente que irá receber a SMS.</param>
		/// <param name="celular">Nº do celular que irá receber o SMS (AA + NNNNNNNN). Exemplo: (41)98877-6655 ficaria 41988776655.</param>
		/// <param name="textoSMS">Texto para ser enviado.</param>
		public string enviarSMS(string login, string senha, string sequencia, string celular, string textoSMS)
		{
			this._loginTWW = login;
			this._senhaTWW = senha;
			this._sequencia = sequencia;
			this._cliente_cel = celular;
			this._textoSMS = textoSMS;
			// The arguments are copied into the fields before delegating, so they stay on the
			// instance for later calls.
			return enviarSMS(null, null);
		}

		/// <summary>
		/// Envia SMS com agendamento multi-thread da TWW
		/// </summary>
		public string enviarSMS_Agendado(string smssinchUsuario = null, string smssinchToken = null)
		{
			// The start time is 9:00 today, except from 8:55 to 8:59 when it becomes 9:05.
			// For example, a call at 8:57 schedules 9:05, and a call at 10:00 schedules 5 minutes
			// from now.
			int _minutoInicioAgendamento = 0;

			if ((DateTime.Now).AddHours(1).Hour == 9)
			{
				if ((DateTime.Now).AddMinutes(5).Hour == 9)
				{
					_minutoInicioAgendamento = 5;
				}
			}

			// setando agendamento para iniciar as 9h de hj ou em 5 minutos caso 9 horas não for possivel
			this._dataHoraAgendamentoEnvioSMS = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 9, _minutoInicioAgendamento, 0);
			if (this._dataHoraAgendamentoEnvioSMS <= DateTime.Now)
				this._dataHoraAgendamentoEnvioSMS = DateTime.Now.AddMinutes(5);

			#region Enviar SMS - TWW - AGENDADO
			ReluzCapWebService appRelCap = new ReluzCapWebService();
			string Retorno = appRelCap.EnviaSMSAge(this._loginTWW, this._senhaTWW, this._sequencia, this._cliente_cel, this._textoSMS, this._dataHoraAgendamentoEnvioSMS);
			#endregion
			return Retorno;
		}

		/// <summary>
		/// Pega a quantidade de SMS disponíveis para uso.
		/// </summary>
		public int consultarCreditoSMS_TWW()
		{
			try
			{
				ReluzCapWebService appRelCap = new ReluzCapWebService();
				return appRelCap.VerCredito(this.LoginTWW, this._senhaTWW);
			}
			catch
			{
				string erro = "Não foi possível consultar os créditos de SMS disponíveis.";
				throw new Exception(erro);
			}
		}

		/// <summary>
		/// Static form for callers without an instance. Any provider error is replaced by a fixed
		/// message.
		/// </summary>
		public static int consultarCreditoSMS_TWW(string loginTWW, string senhaTWW)
		{
			try
			{
				ReluzCapWebService appRelCap = new ReluzCapWebService();
				return appRelCap.VerCredito(loginTWW, senhaTWW);
			}
			catch
			{
				string erro = "Não foi possível consultar os créditos de SMS disponíveis.";
				throw new Exception(erro);
			}
		}

		/// <summary>
		/// Envia SMS instantaneo.
		/// </summary>
		public string enviarSMS(string smssinchUsuario = null, string smssinchToken = null)
		{			
			// Text over 140 characters throws an exception with no message. The number must have
			// 10 to 13 characters, e.g. "41988776655" has 11. A null text or number throws
			// NullReferenceException.
			if (this._textoSMS.Length > 140)
				throw new Exception();

			if (this._cliente_cel.Length < 10 || this._cliente_cel.Length > 13)

				throw new Exception("Nº de celular com tamanho inválido.");

			#region Enviar SMS - TWW
			ReluzCapWebService appRelCap = new ReluzCapWebService();
			string Retorno = appRelCap.EnviaSMS(this._loginTWW, this._senhaTWW, this._sequencia, this._cliente_cel, this._textoSMS);
			#endregion

			return Retorno;
		}

		/// <summary>
		/// Clears only the per-message fields and keeps the credentials and the schedule.
		/// </summary>
		public void limparDadosSMS()
		{
			this._textoSMS = "";
			this._cli_codigo = "";
			this._cliente_cel = "";
			this._sequencia = "";
		}

	}
}
