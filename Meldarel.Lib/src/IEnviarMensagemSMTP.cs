/*
 * Declares one call that sends a notification e-mail, taking every server, address, layout,
 * attachment and retry setting as parameters. CMensageiroSMTP implements it by running its
 * abstract steps in order.
 */
using System.Collections.Generic;

namespace Meldarel.Lib
{
    public interface IEnviarMensagemSMTP
    {
        /// <summary>
        /// Callers pass every option on each call. In the implementation shown, an empty cc, bcc or
        /// DBA address leaves that recipient out.
        /// </summary>
        void notificarDBA(string connectionString, string host, int port, bool habilitarSSL, string login, string senha,
                          string from, string fromFantasia,
                          string to, string toFantasia,
                          string cc, string fantasiaCC,
                          string bcc, string fantasiaBCC,
                          string assunto, string mensagem,
                          bool usarLayoutMELDAREL, bool exibirAssinaturaSuporteJallevio, bool exibirNomeEstacao_IP_NoRodape, bool formatoHTML,
                          string pathWinbonus,
                          int numTentativasEnvio,
                          bool envioEmailWebMalaDireta, string pathImagensMala, string pathImagensForaPastaWB_MALA,
                          string strPathAnexo, List<string> listaPathAnexos,
                          bool copiarSuporteJalleVio, string fantasiaSuporteJallevio, bool copiarDBA, string emailDBA, string fantasiaDBA, string replyTo);
    }
}
