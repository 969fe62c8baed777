/*
 * Describes a payment method: its type, its total and net amounts, a total IOF amount, a list of
 * Parcela items, a first payment date kept as text and a preferred payment day. Each property only
 * reads or writes its private field.
 */
namespace Meldarel.JSON
{
    using System.Collections.Generic;

    public class FormaDePagamento
    {
        string tipo;
        double valorTotal;
        double valorLiquido;
        List<Parcela> parcela;
        string dataPrimeiroPagamento;
        /// <summary>
        /// No range check is made here, so any int is accepted, including 0 and negative values.
        /// </summary>
        int melhorDiaPagamento;
        double valorTotalIOF;

        public string Tipo
        {
            get => this.tipo;
            set => tipo = value;
        }

        public double ValorTotal
        {
            get => this.valorTotal;
            set => this.valorTotal = value;
        }

        public double ValorLiquido
        {
            get => this.valorLiquido;
            set => this.valorLiquido = value;
        }

        public List<Parcela> Parcela
        {
            get => this.parcela;
            set => this.parcela = value;
        }

        public string DataPrimeiroPagamento
        {
            get => dataPrimeiroPagamento;
            set => this.dataPrimeiroPagamento = value;
        }

        public int MelhorDiaPagamento
        {
            get => this.melhorDiaPagamento;
            set => this.melhorDiaPagamento = value;
        }

        public double ValorTotalIOF
        {
            get => this.valorTotalIOF;
            set => this.valorTotalIOF = value;
        }

        /// <summary>
        /// Leaves the three amounts and the day at 0 and the strings and the Parcela list null.
        /// Callers must check the list for null before iterating it.
        /// </summary>
        public FormaDePagamento()
        {
        }
    }
}
