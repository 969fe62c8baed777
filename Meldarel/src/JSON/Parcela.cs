/*
 * Describes one option as eight independent values, each behind a get/set property with a private
 * backing field. Nothing relates the values to one another: Valor, PrimeiraParcela, DemaisParcelas
 * and the two IOF amounts are neither derived from nor checked against Quantidade, so callers must
 * keep them consistent.
 */
using Newtonsoft.Json;
using RestSharp;

namespace Meldarel.JSON
{
    public class Parcela
    {
        /// <summary>
        /// Defaults apply until set: 0 for Quantidade and the doubles, null for Juros and false for
        /// Escolhida; zero or negative counts are accepted.
        /// </summary>
        private int _quantidade;
        private double _valor;
        private string _juros;
        private bool _escolhida;
        private double _primeiraParcela;
        private double _demaisParcelas;
        private double _IOFPrimeiraParcela;
        private double _IOFDemaisParcelas;

        public int Quantidade
        {
            get { return this._quantidade; }
            set { this._quantidade = value; }
        }

        public double Valor
        {
            get { return this._valor; }
            set { this._valor = value; }
        }

        /// <summary>
        /// Juros is text rather than a number, so no arithmetic on it happens here.
        /// </summary>
        public string Juros
        {
            get { return this._juros; }
            set { this._juros = value; }
        }

        public bool Escolhida
        {
            get { return this._escolhida; }
            set { this._escolhida = value; }
        }

        public double PrimeiraParcela
        {
            get { return this._primeiraParcela; }
            set { this._primeiraParcela = value; }
        }

        public double DemaisParcelas
        {
            get { return this._demaisParcelas; }
            set { this._demaisParcelas = value; }
        }

        public double IOFPrimeiraParcela
        {
            get { return this._IOFPrimeiraParcela; }
            set { this._IOFPrimeiraParcela = value; }
        }

        public double IOFDemaisParcelas
        {
            get { return this._IOFDemaisParcelas; }
            set { this._IOFDemaisParcelas = value; }
        }
    }
}
