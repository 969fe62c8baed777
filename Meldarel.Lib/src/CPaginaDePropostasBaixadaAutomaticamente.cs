/*
 * Pairs a page number with the text content of a downloaded file, both kept as strings. The
 * constructor sets both values, and the matching properties let them be read or replaced later;
 * neither value is checked.
 */
using RestSharp;
using Newtonsoft.Json;

namespace Meldarel.Lib
{
    public class CPaginaDePropostasBaixadaAutomaticamente
    {
        string _numeroDaPagina;
        string _conteudoArquivoBaixadoAutomaticamente;

        public string ConteudoArquivoBaixadoAutomaticamente
        {
            get { return _conteudoArquivoBaixadoAutomaticamente; }
            set { _conteudoArquivoBaixadoAutomaticamente = value; }
        }

        /// <summary>
        /// Stored as the string it was given, with no numeric parsing or range check.
        /// </summary>
        public string NumeroDaPagina
        {
            get { return _numeroDaPagina; }
            set { _numeroDaPagina = value; }
        }

        public CPaginaDePropostasBaixadaAutomaticamente(string argNumeroDaPagina, string argConteudoArquivoBaixadoAutomaticamente)
        {
            _numeroDaPagina = argNumeroDaPagina;
            _conteudoArquivoBaixadoAutomaticamente = argConteudoArquivoBaixadoAutomaticamente;
        }
    }
}
