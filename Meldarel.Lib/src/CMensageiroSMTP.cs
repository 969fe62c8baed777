/*
 * Lays out the sending of one e-mail as a fixed sequence of abstract steps that a subclass fills
 * in with its own mail library, driven by notificarDBA. The sequence is: create the message
 * object, configure the server, add the addresses, set the subject, build and set the body, embed
 * the images, attach the files, then send with retries. instanciaObjetoMensagem runs first,
 * because every later step works on the object it creates.
 */
using System;
using System.Collections.Generic;
using Meldarel.Lib.Constantes;

namespace Meldarel.Lib
{
    /// <summary>
    /// The steps of sending one e-mail; each sender builds its own message object. The MELDAREL
    /// layout puts the message between the header and footer images that embutirImagens embeds.
    /// </summary>
    public abstract class CMensageiroSMTP : IEnviarMensagemSMTP
    {
        private cTelveTro.Aplicativo _aplicacao;
        public cTelveTro.Aplicativo Aplicacao
        {
            get { return _aplicacao; }
            set { _aplicacao = value; }
        }

        public abstract void configurarServidorSMTP(string host, int port, bool habilitarSSL, string login, string senha);
        public abstract void enderecarMensagem(string listaEmails, string fantasia, string campoEndereco, string replyTo = "");
        public abstract void anexarArquivo(string pathAnexo);
        public abstract void dispararEmail(bool habilitarSSL);
        protected abstract void definirAssunto(string assunto);
        protected abstract void definirMensagem(string mensagem, bool formatoHTML = true);
        protected abstract string getSmtpServerName();
        protected abstract void embutirImagens(string pathWinbonus);
        protected abstract void instanciaObjetoMensagem();
        protected abstract void substituirImagensMalaPorCid(string pathImagens, string pathImagensForaPastaWB_MALA = "");

        /// <summary>
        /// Attaches each path in list order through the single-path overload. A null list would
        /// throw here, so notificarDBA checks for null before calling this.
        /// </summary>
        public virtual void anexarArquivo(List<string> arquivos)
        {
            foreach (string arquivo in arquivos)
                anexarArquivo(arquivo);
        }

        /// <summary>
        /// Every build step runs once, and only dispararEmail is retried. connectionString is not
        /// read by this method.
        /// </summary>
        public void notificarDBA(string connectionString, string host, int port, bool habilitarSSL, string login, string senha,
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
                                 bool copiarSuporteJalleVio, string fantasiaSuporteJallevio, bool copiarDBA, string emailDBA, string fantasiaDBA, string replyTo)
        {
            instanciaObjetoMensagem();
            configurarServidorSMTP(host, port, habilitarSSL, login, senha);

            // The sender goes through the same addressing step under the "from" key. A null
            // replyTo becomes "", so subclasses never receive null.
            enderecarMensagem(from, fromFantasia, "from", replyTo ?? "");
            enderecarMensagem(to, toFantasia, "to");
            if (!String.IsNullOrEmpty(cc))
                enderecarMensagem(cc, fantasiaCC, "cc");
            if (!String.IsNullOrEmpty(bcc))
                enderecarMensagem(bcc, fantasiaBCC, "bcc");
            // The support copy always goes to the fixed address constant as cc, in addition to any
            // cc the caller gave. The DBA copy is skipped when its address is empty.
            if (copiarSuporteJalleVio)
                enderecarMensagem(CWB.EMAIL_WINBONUS, fantasiaSuporteJallevio, "cc");
            if (copiarDBA && !String.IsNullOrEmpty(emailDBA))
                enderecarMensagem(emailDBA, fantasiaDBA, "cc");

            definirAssunto(assunto);

            // Example: with both footer flags set, the body becomes the header image, the message,
            // a signature paragraph, a station/IP/SMTP paragraph, and then the four footer images.
            if (usarLayoutMELDAREL)
            {
                string rodape = "";
                if (exibirAssinaturaSuporteJallevio)
                    rodape += "<p>Atenciosamente,<br />Suporte " + CWB.APPLICATIONNAME_JALLEVIO + "</p>";
                if (exibirNomeEstacao_IP_NoRodape)
                    rodape += "<p>Estação: " + cTelveTro.getNomeEstacao() + " - IP: " + cTelveTro.getIPEstacao() + " - Servidor SMTP: " + getSmtpServerName() + "</p>";

                mensagem = "<html><body>" +
                           "<img src=\"./Imagens/Email/EmailMDA_Cabecalho_Maior.png\" /><br />" +
                           mensagem + rodape + "<br />" +
                           "<img src=\"./Imagens/Email/EmailMDA_Rodape_Parte1.png\" />" +
                           "<img src=\"./Imagens/Email/EmailMDA_Rodape_Parte2.png\" />" +
                           "<img src=\"./Imagens/Email/EmailMDA_Rodape_Parte3.png\" />" +
                           "<img src=\"./Imagens/Email/EmailMDA_Rodape_Parte4.png\" />" +
                           "</body></html>";
            }
            // The layout is HTML, so it forces HTML format even when formatoHTML is false.
            definirMensagem(mensagem, formatoHTML || usarLayoutMELDAREL);

            // The mailing images are indexed from the first attachment, so they go in first.
            if (envioEmailWebMalaDireta)
                substituirImagensMalaPorCid(pathImagensMala, pathImagensForaPastaWB_MALA);
            if (usarLayoutMELDAREL)
                embutirImagens(pathWinbonus);

            // A null single path is passed on as "", so the single-path overload must cope with an
            // empty path when nothing is attached.
            anexarArquivo(strPathAnexo ?? "");
            if (listaPathAnexos != null)
                anexarArquivo(listaPathAnexos);

            // Example: with numTentativasEnvio 3, failures on tries 1 and 2 are swallowed and the
            // third failure is rethrown. A value of 0 or less still gives exactly one attempt.
            // There is no delay between tries.
            for (int tentativa = 1; ; tentativa++)
            {
                try
                {
                    dispararEmail(habilitarSSL);
                    return;
                }
                catch
                {
                    if (tentativa >= numTentativasEnvio)
                        throw;
                }
            }
        }
    }
}
