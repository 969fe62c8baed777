/*
 * Runs the Allianz policy-based import unchanged, except that its constructor has no client-update
 * option and always passes true, so client data is updated on every import.
 */
using System;

namespace ImportacaoProposta
{
    public class ImportacaoPropostaPorApoliceAllianzGALRAREN : ImportacaoPropostaPorApoliceAllianz
    {
        /// <summary>
        /// Arguments go straight to the parent, which sets the document type to Apolice and maps
        /// Allianz coverage codes.
        /// </summary>
        public ImportacaoPropostaPorApoliceAllianzGALRAREN(string connectionString, Meldarel.Lib.CSeguradora seguradora, Meldarel.Lib.CRamo ramo, string mascaraArquivo, string MascaraArquivoPDF, Boolean UmaPropostaPorArquivo, Boolean ExcluirArquivo, Boolean criticaCancelada, string usuario, Boolean importarObservacao, Boolean importarInterno) : base(connectionString, seguradora, ramo, mascaraArquivo, MascaraArquivoPDF, UmaPropostaPorArquivo, ExcluirArquivo ,criticaCancelada, usuario, importarObservacao, importarInterno, atualizaDadosCliente: true)
        {
        }
    }
}
