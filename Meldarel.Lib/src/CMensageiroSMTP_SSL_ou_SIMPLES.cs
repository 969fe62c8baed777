/*
 * Builds and sends a MailMessage through System.Net.Mail.SmtpClient, keeping one client and one
 * message in fields that the overridden hooks fill in turn. instanciaObjetoMensagem must run
 * before any member that touches msg, and configurarServidorSMTP before dispararEmail or
 * getSmtpServerName, or the field they read is still null. Addresses arrive as semicolon-separated
 * lists, attachments are read whole into memory, and images are embedded by attaching each file
 * with a random numeric Content-ID and rewriting its reference in the HTML body to a cid: URL. The
 * body must be set before any image method runs, because each one rewrites msg.Body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net.Mail;
using Meldarel.Lib.Constantes;

namespace Meldarel.Lib
{
    public class CMensageiroSMTP_SSL_Ou_Simples : CMensageiroSMTP
    {
        /// <summary>
        /// Null until configurarServidorSMTP runs; each call to that method replaces it with a new
        /// client.
        /// </summary>
        private System.Net.Mail.SmtpClient smtp;
        /// <summary>
        /// Null until instanciaObjetoMensagem runs; every other member that fills or sends the
        /// message reads this field.
        /// </summary>
        private System.Net.Mail.MailMessage msg;

        public override void configurarServidorSMTP(string host, int port, bool habilitarSSL, string login, string senha)
        {
            try
            {
                smtp = new System.Net.Mail.SmtpClient();

                smtp.Host = host;
                smtp.Port = port;
                smtp.EnableSsl = habilitarSSL;
                smtp.DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network;
                // Must come before the Credentials assignment: in SmtpClient this setter resets
                // Credentials, so swapping the two lines would leave the client without the login.
                smtp.UseDefaultCredentials = false;
                smtp.Credentials = new System.Net.NetworkCredential(login, senha);
            }
            catch (Exception erro)
            {
                throw erro;
            }
        }

        public override void enderecarMensagem(string listaEmails, string fantasia, string campoEndereco, string replyTo = "")
        {
            string endereco_email = "";

            try
            {
                do
                {
                    int pos = listaEmails.IndexOf(';');

                    // The check is pos > 0 and not >= 0, so a ';' in the first position is not
                    // treated as a separator, and the whole remaining text is taken as one
                    // address.
                    if (pos > 0)
                    {
                        endereco_email = listaEmails.Substring(0, pos);
                        // Keeps what follows the semicolon; a trailing ';' leaves "" here and ends
                        // the loop without an empty address.
                        listaEmails = listaEmails.Substring(pos + 1, listaEmails.Length - pos - 1);
                    }
                    else
                    {
                        endereco_email = listaEmails.Substring(0, listaEmails.Length);
                        listaEmails = "";
                    }

                    // campoEndereco selects the field, ignoring case. Any other value walks the list and
                    // adds nothing. For "from" each address overwrites the previous one, so the
                    // last wins, and the reply-to gets the same display name.
                    switch (campoEndereco.ToLower())
                    {
                        case "from":
                            msg.From = new System.Net.Mail.MailAddress(endereco_email, fantasia);
                            // ReplyTo is set only for a non-empty value; null is accepted and just
                            // skips it.
                            if (replyTo != null && !replyTo.Equals(""))
                                msg.ReplyTo = new System.Net.Mail.MailAddress(replyTo, fantasia);
                            break;

                        case "to":
                            msg.To.Add(new System.Net.Mail.MailAddress(endereco_email, fantasia));
                            break;

                        case "cc":
                            msg.CC.Add(new System.Net.Mail.MailAddress(endereco_email, fantasia));
                            break;

                        case "bcc":
                            msg.Bcc.Add(new System.Net.Mail.MailAddress(endereco_email, fantasia));
                            break;

                        default: break;
                    }

                } while (listaEmails.Length > 0);
            }
            catch (Exception erro)
            {
                throw erro;
            }
        }

        /// <summary>
        /// An empty path is skipped; a null path passes this check and fails at fileName.Length.
        /// </summary>
        public override void anexarArquivo(string pathAnexo)
        {
            try
            {
                if (pathAnexo != "")
                {
                    string fileName = pathAnexo;
                    // Scans backward for the last '\' or '/' so the attachment carries only the
                    // bare name, e.g. "C:\docs\a.pdf" gives "a.pdf"; a path with neither separator
                    // keeps its full text.
                    for (int i = (fileName.Length - 1); i >= 0; i--)
                    {
                        if (pathAnexo[i].ToString() == @"\" || pathAnexo[i] == '/')
                        {
                            fileName = pathAnexo.Substring(i + 1);
                            break;
                        }
                    }

                    // The file is loaded whole into memory, and the stream is handed to the
                    // Attachment without being disposed here.
                    MemoryStream memStream = new MemoryStream(System.IO.File.ReadAllBytes(pathAnexo));
                    System.Net.Mail.Attachment novoAnexo = new System.Net.Mail.Attachment(memStream, fileName);
                    msg.Attachments.Add(novoAnexo);
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
        }

        /// <summary>
        /// Goes through the single-path overload in list order, so empty entries are skipped and
        /// the first file that fails stops the rest, leaving the earlier ones attached.
        /// </summary>
        public override void anexarArquivo(List<string> Arquivos)
        {
            for (int i = 0; i < Arquivos.Count; i++)
            {
                anexarArquivo(Arquivos[i]);
            }
        }

        public override void dispararEmail(bool habilitarSSL)
        {
            // The SSL flag passed here overrides the one set in configurarServidorSMTP; Send then
            // delivers synchronously.
            smtp.EnableSsl = habilitarSSL;
            smtp.Send(msg);
        }

        protected override void definirAssunto(string assunto)
        {
            msg.Subject = assunto;
        }

        protected override void definirMensagem(string mensagem, bool formatoHTML = true)
        {
            msg.Body = mensagem;
            msg.IsBodyHtml = formatoHTML;
        }

        protected override string getSmtpServerName()
        {
            return smtp.Host;
        }

        /// <summary>
        /// Attaches five fixed PNGs found under pathWinbonus plus the email image folder constant,
        /// and rewrites each one's "./Imagens/Email/..." reference in the body to its cid. A single
        /// Random feeds all five IDs.
        /// </summary>
        protected override void embutirImagens(string pathWinbonus)
        {
            System.Random rGen = new System.Random();

            msg.Attachments.Add(
                referenciarImagensPorCID(
                rGen,
                pathWinbonus + Constantes.CWB.vPATH_IMAGENS_EMAIL + "EmailMDA_Cabecalho_Maior.png",
                "./Imagens/Email/EmailMDA_Cabecalho_Maior.png"
                ));

            msg.Attachments.Add(
                referenciarImagensPorCID(
                rGen,
                pathWinbonus + Constantes.CWB.vPATH_IMAGENS_EMAIL + "EmailMDA_Rodape_Parte1.png",
                "./Imagens/Email/EmailMDA_Rodape_Parte1.png"
                ));

            msg.Attachments.Add(
                referenciarImagensPorCID(
                rGen,
                pathWinbonus + Constantes.CWB.vPATH_IMAGENS_EMAIL + "EmailMDA_Rodape_Parte2.png",
                "./Imagens/Email/EmailMDA_Rodape_Parte2.png"
                ));

            msg.Attachments.Add(
                referenciarImagensPorCID(
                rGen,
                pathWinbonus + Constantes.CWB.vPATH_IMAGENS_EMAIL + "EmailMDA_Rodape_Parte3.png",
                "./Imagens/Email/EmailMDA_Rodape_Parte3.png"
                ));

            msg.Attachments.Add(
                referenciarImagensPorCID(
                rGen,
                pathWinbonus + Constantes.CWB.vPATH_IMAGENS_EMAIL + "EmailMDA_Rodape_Parte4.png",
                "./Imagens/Email/EmailMDA_Rodape_Parte4.png"
                ));
        }

        /// <summary>
        /// Attachment(path) reads the file from disk, ContentId is the random number as text, and
        /// Inline marks it for display in the body. Every occurrence of urlImagem in the body
        /// becomes "cid:" plus that ID; with ID 4821733,
        /// "./Imagens/Email/EmailMDA_Rodape_Parte1.png" turns into "cid:4821733".
        /// </summary>
        private System.Net.Mail.Attachment referenciarImagensPorCID(System.Random rGen, string caminhoFisicoImagem, string urlImagem)
        {
            try
            {
                System.Net.Mail.Attachment attachment = new Attachment(caminhoFisicoImagem);
                // Next's upper bound is exclusive, so IDs run from 100000 to 9999998, six or seven
                // digits.
                attachment.ContentId = rGen.Next(100000, 9999999).ToString();
                attachment.ContentDisposition.Inline = true;
                msg.Body = msg.Body.Replace(urlImagem, "cid:" + attachment.ContentId);
                return attachment;
            }
            catch (Exception erro)
            {
                throw erro;
            }
        }

        protected override void instanciaObjetoMensagem()
        {
            // Starts an empty message, dropping recipients, body and attachments set on the
            // previous one.
            msg = new System.Net.Mail.MailMessage();
        }

        /// <summary>
        /// Makes three passes over the body, for img src, body background and table background
        /// values. Each pass reads the quoted value after the prefix, skips it if it already starts
        /// with "cid:", attaches the file, gives it a random inline Content-ID and replaces the
        /// name in the body with the cid. msg.Attachments[nImg] is the attachment just added only
        /// if the message had none when this method began, since nImg counts only the ones added
        /// here.
        /// </summary>
        protected override void substituirImagensMalaPorCid(string pathImagens, string pathImagensForaPastaWB_MALA = "")
        {
            try
            {
                System.Random rand = new System.Random();
                int nImg = 0;
                int posBody = 0;
                string busca = "";

                while (msg.Body.IndexOf("<img src=\"", posBody) != -1)
                {
                    // 10 is the length of the prefix `<img src="`, so posBody lands on the first
                    // character of the value.
                    posBody = msg.Body.IndexOf("<img src=\"", posBody) + 10;
                    int pos2Chrs = msg.Body.IndexOf('"', posBody);
                    string nomeImg = msg.Body.Substring(posBody,
                                pos2Chrs - posBody);

                    // Already converted; resume right after its closing quote.
                    if (nomeImg.StartsWith("cid:"))
                    {
                        posBody = pos2Chrs + 1;
                        continue;
                    }

                    string tempPathImagens = "";

                    if ((nomeImg.Contains('/') && nomeImg.Contains("../") && nomeImg.Contains('/' + Constantes.CWB.vPATH_IMAGENS.Replace('\\', '/') + Constantes.CWB.vPATH_LOGOS.Replace('\\', '/')))
                        || (nomeImg.Contains("file:///") || nomeImg.Contains(":/")))
                    {
                        // Keeps the full original value so the body replacement below targets the
                        // whole path text and not just the file name.
                        busca = nomeImg;
                        nomeImg = nomeImg.Substring(nomeImg.LastIndexOf('/') + 1);
                        tempPathImagens = pathImagensForaPastaWB_MALA;
                    }
                    else
                    {
                        tempPathImagens = pathImagens;
                    }

                    // Folder and name are joined without a separator, so both folder arguments
                    // need to end with one.
                    msg.Attachments.Add(new System.Net.Mail.Attachment(tempPathImagens + nomeImg));
                    msg.Attachments[nImg].ContentId = rand.Next(100000, 9999999).ToString();
                    msg.Attachments[nImg].ContentDisposition.Inline = true;

                    if (busca != "")
                    {
                        nomeImg = busca;
                        busca = "";
                    }
                    // Replace changes every occurrence in the body, so repeated references to one
                    // image all point at a single attachment and are then skipped as cid: values.
                    msg.Body = msg.Body.Replace(nomeImg, "cid:" +
                        msg.Attachments[nImg].ContentId);

                    nImg++;
                    // After the replacement the text at posBody is the cid value, so the next
                    // quote closes it and the scan resumes past it.
                    posBody = msg.Body.IndexOf('"', posBody) + 1;
                }

                // Same steps for body background, but with no outside-folder test: the file always
                // comes from pathImagens. 18 is the length of `<body background="`.
                posBody = 0;
                while ((msg.Body.IndexOf("<body background=\"", posBody) != -1))
                {
                    posBody = msg.Body.IndexOf("<body background=\"", posBody) + 18;
                    int pos2Chrs = msg.Body.IndexOf('"', posBody);
                    string nomeImg = msg.Body.Substring(posBody,
                                pos2Chrs - posBody);

                    if (nomeImg.StartsWith("cid:"))
                    {
                        posBody = pos2Chrs + 1;
                        continue;
                    }

                    msg.Attachments.Add(new System.Net.Mail.Attachment(pathImagens + nomeImg));
                    msg.Attachments[nImg].ContentId = rand.Next(100000, 9999999).ToString();
                    msg.Attachments[nImg].ContentDisposition.Inline = true;

                    msg.Body = msg.Body.Replace(nomeImg, "cid:" +
                        msg.Attachments[nImg].ContentId);

                    nImg++;
                    posBody = msg.Body.IndexOf('"', posBody) + 1;
                }

                posBody = 0;
                while ((msg.Body.IndexOf("<table background=\"", posBody) != -1))
                {
                    // 19 is the length of `<table background="`; the files again always come from
                    // pathImagens.
                    posBody = msg.Body.IndexOf("<table background=\"", posBody) + 19;
                    int pos2Chrs = msg.Body.IndexOf('"', posBody);
                    string nomeImg = msg.Body.Substring(posBody,
                                pos2Chrs - posBody);

                    if (nomeImg.StartsWith("cid:"))
                    {
                        posBody = pos2Chrs + 1;
                        continue;
                    }

                    msg.Attachments.Add(new System.Net.Mail.Attachment(pathImagens + nomeImg));
                    msg.Attachments[nImg].ContentId = rand.Next(100000, 9999999).ToString();
                    msg.Attachments[nImg].ContentDisposition.Inline = true;

                    msg.Body = msg.Body.Replace(nomeImg, "cid:" +
                        msg.Attachments[nImg].ContentId);

                    nImg++;
                    posBody = msg.Body.IndexOf('"', posBody) + 1;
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
