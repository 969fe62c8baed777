/*
 * Holds one record as plain mutable state: three strings plus references to a Cobertura, a
 * Garantia and a Franquia. Each value sits in a private backing field behind a get/set property,
 * with no validation or derived values.
 */
using RestSharp;
using Newtonsoft.Json;

namespace Meldarel.JSON
{
    public class Cotacao
    {
        private string _tipoCotacao;
        private string _numero;
        private string _opcaoDeContratacao;
        /// <summary>
        /// The three object references start as null and nothing here creates them, so callers must
        /// assign them before reading through them.
        /// </summary>
        private Cobertura _cobertura;
        private Garantia _garantia;
        private Franquia _franquia;

        public string TipoCotacao
        {
            get { return this._tipoCotacao; }
            set { this._tipoCotacao = value; }
        }

        public string Numero
        {
            get { return this._numero; }
            set { this._numero = value; }
        }

        public string OpcaoDeContratacao
        {
            get { return this._opcaoDeContratacao; }
            set { this._opcaoDeContratacao = value; }
        }

        public Cobertura Cobertura
        {
            get { return this._cobertura; }
            set { this._cobertura = value; }
        }

        public Garantia Garantia
        {
            get { return this._garantia; }
            set { this._garantia = value; }
        }

        public Franquia Franquia
        {
            get { return this._franquia; }
            set { this._franquia = value; }
        }
    }
}
