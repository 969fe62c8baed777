/*
 * Holds the text of an automatically retrieved file together with the numbers that identify it:
 * either a proposal number alone, or a policy number plus an endorsement number. Each constructor
 * fills one of these two key sets. Any field it skips stays null until it is set through its
 * property.
 */
using System;
using System.Data.SqlClient;
using Meldarel.Lib;

namespace Meldarel.Lib
{
    public  class CPropostaBaixadaAutomaticamente
    {
        private String _numeroDaProposta;
        private String _numeroDaApolice;
        private String _numeroDoEndosso;
        private String _conteudoArquivoBaixadoAutomaticamente;

        public String ConteudoArquivoBaixadoAutomaticamente
        {
            get { return _conteudoArquivoBaixadoAutomaticamente; }
            set { _conteudoArquivoBaixadoAutomaticamente = value; }
        }

        public String NumeroDaProposta
        {
            get { return _numeroDaProposta; }
            set { _numeroDaProposta = value; }
        }

        public String NumeroDaApolice
        {
            get { return _numeroDaApolice; }
            set { _numeroDaApolice = value; }
        }

        public String NumeroDoEndosso
        {
            get { return _numeroDoEndosso; }
            set { _numeroDoEndosso = value; }
        }

        /// <summary>
        /// Proposal-keyed form. The policy and endorsement numbers stay null here. This overload
        /// takes two strings and the policy form takes three, so the number of arguments decides
        /// which key set gets filled.
        /// </summary>
        public CPropostaBaixadaAutomaticamente(string argNumeroDaProposta, string argConteudoArquivoBaixadoAutomaticamente)
        {
            _numeroDaProposta = argNumeroDaProposta;
            _conteudoArquivoBaixadoAutomaticamente = argConteudoArquivoBaixadoAutomaticamente;
        }

        /// <summary>
        /// Policy and endorsement keyed form. The proposal number stays null unless it is assigned
        /// later through NumeroDaProposta.
        /// </summary>
        public CPropostaBaixadaAutomaticamente(string argNumeroDaApolice, string argNumeroDoEndosso, string argConteudoArquivoBaixadoAutomaticamente)
        {
            _numeroDaApolice = argNumeroDaApolice;
            _numeroDoEndosso = argNumeroDoEndosso;
            _conteudoArquivoBaixadoAutomaticamente = argConteudoArquivoBaixadoAutomaticamente;
        }

    }
}
