using System;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using System.IO;

namespace Meldarel.Internet.FTP
{
    public class CFTP
    {
        /// <summary>
        /// Uploads the local file to the FTP server under its own file name, which is appended to
        /// the server address after a slash. Returns true on success; any failure is rethrown as a
        /// new exception naming the file and server, and the original exception is not kept.
        /// </summary>
        public static bool uploadArquivo(string nomeArquivoUploadstring, string ftpEnderecoServidor,
            bool ftpAcessoAnonimo = false, string ftpLogin = "", string ftpSenha = "")
        {            
            try
            {
                //Define o tipo de requisição que será executada pelo FTP.
                var request = (FtpWebRequest)WebRequest.Create(ftpEnderecoServidor + "/" + Path.GetFileName(nomeArquivoUploadstring));
                request.Method = WebRequestMethods.Ftp.UploadFile;

                //Define o UsePassive como 'True', usando o modo passivo para a troca de informações/arquivos.
                request.UsePassive = true;
                // Binary mode sends the bytes unchanged, so line endings in text files are not
                // converted.
                request.UseBinary = true;

                //Informa as credenciais para acesso ao FTP
                request.Credentials = new NetworkCredential(ftpLogin, ftpSenha);

                //Copia o arquivo a ser transferido para dentro do stream
                var fileContents = File.ReadAllBytes(nomeArquivoUploadstring);

                //Define o tamanho do arquivo a ser transferido
                request.ContentLength = fileContents.Length;

                //Define e escreve para dentro do StreamRequest, o arquivo fonte
                var requestStream = request.GetRequestStream();
                // The whole file is read into memory first, so ContentLength matches the bytes
                // written exactly.
                requestStream.Write(fileContents, 0, fileContents.Length);
                requestStream.Close();

                // The upload is only confirmed once the server answers; errors it reports surface
                // here as exceptions.
                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                response.Close();

                return true;
            }
            catch
            {
                throw new Exception("Não foi possível realizar o upload do arquivo '" + nomeArquivoUploadstring + "' para o servidor de FTP '" + ftpEnderecoServidor + "'.");
            }
        }

        public static void renomearArquivo()
        { 
        
        }
    }
}
