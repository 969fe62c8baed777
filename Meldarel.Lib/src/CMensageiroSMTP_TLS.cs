/*
 * Builds and sends mail through System.Web.Mail, where server, port, authentication and login
 * travel as CDO configuration fields on the message itself, and the static SmtpMail.Send delivers
 * it. instanciaObjetoMensagem must run first, because every other member, configurarServidorSMTP
 * included, reads or writes msg. Address lists pass through unparsed, attachments are
 * Base64-encoded files, and images are attached but stay referenced by file name instead of a
 * Content-ID. The SSL field is written only at send time, from dispararEmail's argument.
 */
using System;
using System.Linq;
using Meldarel.Lib.Constantes;

namespace Meldarel.Lib
{
    public class CMensageiroSMTP_TLS : CMensageiroSMTP
    {
        /// <summary>
        /// Null until instanciaObjetoMensagem runs; it also holds the server configuration, so a
        /// new message needs configurarServidorSMTP again.
        /// </summary>
        private System.Web.Mail.MailMessage msg;

        private int _SendUsing;
        public int SendUsing
        {
            get { return _SendUsing; }
            set { _SendUsing = value; }
        }


        private int _SmtpAuthenticate;
        public int SmtpAuthenticate
        {
            get { return _SmtpAuthenticate; }
            set { _SmtpAuthenticate = value; }
        }

        /// <summary>
        /// Each setting is stored under its CDO key. sendusing 2 means sending over the network
        /// port, and smtpauthenticate 1 means basic authentication with the given login.
        /// habilitarSSL is not written here; dispararEmail sets the SSL field.
        /// </summary>
        public override void configurarServidorSMTP(string host, int port, bool habilitarSSL, string login, string senha)
        {
            try
            {
                msg.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpserver", host);
                msg.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpserverport", port.ToString());
                msg.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendusing", "2");
                msg.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpauthenticate", "1");
                msg.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendusername", login);
                msg.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendpassword", senha);
            }
            catch (Exception erro)
            {
                throw erro;
            }
        }

        /// <summary>
        /// Assigns the whole listaEmails string to the chosen field without splitting it, and each
        /// call replaces that field rather than adding to it. fantasia is not applied to any field.
        /// For "from", a non-empty replyTo becomes the sender in place of the list; a null replyTo
        /// throws at Equals.
        /// </summary>
        public override void enderecarMensagem(string listaEmails, string fantasia, string campoEndereco, string replyTo = "")
        {
            switch (campoEndereco.ToLower())
            {
                case "from":
                    if (!replyTo.Equals(""))
                    {
                        msg.From = replyTo;
                    }
                    else
                    {
                        msg.From = listaEmails;
                    }
                    break;

                case "to":
                    msg.To = listaEmails;
                    break;

                case "cc":
                    msg.Cc = listaEmails;
                    break;

                case "bcc":
                    msg.Bcc = listaEmails;
                    break;

                default: break;
            }

        }

        public override void anexarArquivo(string pathAnexo)
        {
            try
            {
                // An empty path is skipped; otherwise the file is attached by path with Base64
                // encoding.
                if (pathAnexo != "")
                {
                    System.Web.Mail.MailAttachment Anexo = new System.Web.Mail.MailAttachment(pathAnexo, System.Web.Mail.MailEncoding.Base64);
                    msg.Attachments.Add(Anexo);
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
        }

        public override void dispararEmail(bool habilitarSSL)
        {
            // Adds the SSL field on the first send and overwrites it on later sends, so the key is
            // never added twice. Convert.ToString(true) gives "True", lowered to "true".
            if (!msg.Fields.Contains("http://schemas.microsoft.com/cdo/configuration/smtpusessl"))
            {
                msg.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpusessl", Convert.ToString(habilitarSSL).ToLower());
            }
            else
            {
                msg.Fields["http://schemas.microsoft.com/cdo/configuration/smtpusessl"] = Convert.ToString(habilitarSSL).ToLower();
            }
            System.Web.Mail.SmtpMail.Send(msg);
        }

        protected override void definirAssunto(string assunto)
        {
            msg.Subject = assunto;
        }

        protected override void definirMensagem(string mensagem, bool formatoHTML = true)
        {
            msg.Body = mensagem;

            // Maps the flag onto MailFormat, with HTML as the default.
            if (formatoHTML)
                msg.BodyFormat = System.Web.Mail.MailFormat.Html;
            else
                msg.BodyFormat = System.Web.Mail.MailFormat.Text;
        }

        protected override string getSmtpServerName()
        {
            // Reads back the host stored by configurarServidorSMTP, so that method must have run
            // first.
            return msg.Fields["http://schemas.microsoft.com/cdo/configuration/smtpserver"].ToString();
        }

        /// <summary>
        /// Attaches the same five PNGs as plain files and shortens each "./Imagens/Email/..."
        /// reference in the body to the bare file name, with no Content-ID. The body must be set
        /// first, because each step rewrites msg.Body.
        /// </summary>
        protected override void embutirImagens(string pathWinbonus)
        {
            System.Web.Mail.MailAttachment im = new System.Web.Mail.MailAttachment(pathWinbonus + Constantes.CWB.vPATH_IMAGENS_EMAIL + "EmailMDA_Cabecalho_Maior.png");
            msg.Attachments.Add(im);
            msg.Body = msg.Body.Replace("./Imagens/Email/EmailMDA_Cabecalho_Maior.png", "EmailMDA_Cabecalho_Maior.png");

            System.Web.Mail.MailAttachment im2 = new System.Web.Mail.MailAttachment(pathWinbonus + Constantes.CWB.vPATH_IMAGENS_EMAIL + "EmailMDA_Rodape_Parte1.png");
            msg.Attachments.Add(im2);
            msg.Body = msg.Body.Replace("./Imagens/Email/EmailMDA_Rodape_Parte1.png", "EmailMDA_Rodape_Parte1.png");

            System.Web.Mail.MailAttachment im3 = new System.Web.Mail.MailAttachment(pathWinbonus + Constantes.CWB.vPATH_IMAGENS_EMAIL + "EmailMDA_Rodape_Parte2.png");
            msg.Attachments.Add(im3);
            msg.Body = msg.Body.Replace("./Imagens/Email/EmailMDA_Rodape_Parte2.png", "EmailMDA_Rodape_Parte2.png");

            System.Web.Mail.MailAttachment im4 = new System.Web.Mail.MailAttachment(pathWinbonus + Constantes.CWB.vPATH_IMAGENS_EMAIL + "EmailMDA_Rodape_Parte3.png");
            msg.Attachments.Add(im4);
            msg.Body = msg.Body.Replace("./Imagens/Email/EmailMDA_Rodape_Parte3.png", "EmailMDA_Rodape_Parte3.png");

            System.Web.Mail.MailAttachment im5 = new System.Web.Mail.MailAttachment(pathWinbonus + Constantes.CWB.vPATH_IMAGENS_EMAIL + "EmailMDA_Rodape_Parte4.png");
            msg.Attachments.Add(im5);
            msg.Body = msg.Body.Replace("./Imagens/Email/EmailMDA_Rodape_Parte4.png", "EmailMDA_Rodape_Parte4.png");
        }

        protected override void instanciaObjetoMensagem()
        {
            msg = new System.Web.Mail.MailMessage();
        }

        /// <summary>
        /// Attaches, as Base64 files, the images named by img src, body background and table
        /// background values. No Content-ID is assigned, so the body keeps file names rather than
        /// cid URLs.
        /// </summary>
        protected override void substituirImagensMalaPorCid(string pathImagens, string pathImagensForaPastaWB_MALA)
        {
            try
            {
                int nImg = 0;
                int posBody = 0;
                string busca = "";

                while (msg.Body.IndexOf("<img src=\"", posBody) != -1)
                {
                    posBody = msg.Body.IndexOf("<img src=\"", posBody) + 10;
                    int pos2Chrs = msg.Body.IndexOf('\"', posBody);
                    string nomeImg = msg.Body.Substring(posBody,
                                pos2Chrs - posBody);

                    // A name with a space stops the whole method; the catch below wraps this
                    // message.
                    if (nomeImg.IndexOf(" ") >= 0)
                    {
                        throw new Exception("O layout do e-mail não pode conter imagens com espaço em branco no nome.");
                    }

                    string tempPathImagens = "";

                    // Same outside-folder test as the SSL class; busca keeps the full value, and
                    // the file is looked up by its last segment under pathImagensForaPastaWB_MALA.
                    if ((nomeImg.Contains('/') && nomeImg.Contains("../") && nomeImg.Contains('/' + Constantes.CWB.vPATH_IMAGENS.Replace('\\', '/') + Constantes.CWB.vPATH_LOGOS.Replace('\\', '/')))
                        || (nomeImg.Contains("file:///") || nomeImg.Contains(":/")))
                    {
                        busca = nomeImg;
                        nomeImg = nomeImg.Substring(nomeImg.LastIndexOf('/') + 1);
                        tempPathImagens = pathImagensForaPastaWB_MALA;
                    }
                    else
                    {
                        tempPathImagens = pathImagens;
                    }

                    msg.Attachments.Add(new System.Web.Mail.MailAttachment(tempPathImagens + nomeImg, System.Web.Mail.MailEncoding.Base64));

                    if (busca != "")
                    {
                        msg.Body = msg.Body.Substring(0, posBody) + nomeImg + msg.Body.Substring(pos2Chrs);
                        busca = "";
                    }
                    else
                    {
                        msg.Body = msg.Body.Replace("<img src=\"" + nomeImg, "<img src=\"" + nomeImg);
                    }

                    nImg++;
                    // Lands just past the closing quote in both branches, because after the cut
                    // the attribute value is exactly nomeImg.
                    posBody = posBody + nomeImg.Length + 1;
                }

                posBody = 0;
                // Body and table backgrounds get neither the space check nor the outside-folder
                // test and always come from pathImagens; the body is left untouched, so the scan
                // simply moves past each closing quote.
                while (msg.Body.IndexOf("<body background=\"", posBody) != -1)
                {
                    posBody = msg.Body.IndexOf("<body background=\"", posBody) + 18;
                    int pos2Chrs = msg.Body.IndexOf('"', posBody);
                    string nomeImg = msg.Body.Substring(posBody,
                                pos2Chrs - posBody);

                    msg.Attachments.Add(new System.Web.Mail.MailAttachment(pathImagens + nomeImg, System.Web.Mail.MailEncoding.Base64));

                    nImg++;
                    posBody = pos2Chrs + 1;
                }

                posBody = 0;
                while (msg.Body.IndexOf("<table background=\"", posBody) != -1)
                {
                    posBody = msg.Body.IndexOf("<table background=\"", posBody) + 19;
                    int pos2Chrs = msg.Body.IndexOf('"', posBody);
                    string nomeImg = msg.Body.Substring(posBody,
                                pos2Chrs - posBody);

                    msg.Attachments.Add(new System.Web.Mail.MailAttachment(pathImagens + nomeImg, System.Web.Mail.MailEncoding.Base64));

                    nImg++;
                    posBody = pos2Chrs + 1;
                }
            }
            catch (Exception erro)
            {
                // Only the inner message text is carried over into the new exception.
                throw new Exception("Não foi possível substituir as imagens por cid no e-mail.\nErro: " + erro.Message);
            }
        }
    }
}
