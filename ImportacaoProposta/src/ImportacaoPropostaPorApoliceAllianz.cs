using System;

namespace ImportacaoProposta
{
	public class ImportacaoPropostaPorApoliceAllianz : ImportacaoPropostaAllianz
	{
        /// <summary>
        /// The incoming mascaraArquivo is never passed on; the base always receives an empty mask,
        /// so only the PDF mask is forwarded.
        /// </summary>
        public ImportacaoPropostaPorApoliceAllianz(string connectionString, Meldarel.Lib.CSeguradora seguradora, Meldarel.Lib.CRamo ramo, string mascaraArquivo, string MascaraArquivoPDF, Boolean UmaPropostaPorArquivo, Boolean ExcluirArquivo, Boolean criticaCancelada, string usuario, Boolean importarObservacao, Boolean importarInterno, Boolean atualizaDadosCliente = true )
              : base(connectionString, seguradora, ramo, "", MascaraArquivoPDF, UmaPropostaPorArquivo, ExcluirArquivo, criticaCancelada, usuario, importarObservacao, importarInterno, atualizaDadosCliente)
        {
            NoDocumento = "Apolice";
        }

        public override bool Insere_Template_Dataset()
        {
            // Set before calling the base so the template it builds uses civil-liability coverage
            // with a normal deductible.
            tipo_cobert = "RESPONSABILIDADE CIVIL";
            tipo_franq = "NORMAL";

            // Any base failure is returned unchanged; this override only adds the two fields
            // above.
            if (!base.Insere_Template_Dataset())
                return false;

            return true;
        }

        /// <summary>
        /// Several insurer codes share one internal code: 1 and 3101 give 331, 71 and 5301 give
        /// 334, 72 and 5302 give 335, 82 and 8101 give 336, 83 and 8102 give 337.
        /// </summary>
        protected override int deParaCobertura(string codigoCobSeguradora)
        {
            try
            {
                switch (codigoCobSeguradora)
                {
                    case "1":
                        return 331; //OBRIGACAO CIVIL CONTRATUAL VERTICAL IAPP
                    case "71":
                        return 334; //BASICA CIVIL DE DANOS ALUGUEL IAPP
                    case "72":
                        return 335; //BASICA CIVIL DE TERCEIROS IAPP
                    case "82":
                        return 336; //OBRIGACAO CIVIL CONTRATUAL HORIZONTAL IAPP
                    case "83":
                        return 337; //OBRIGACAO CIVIL CONTRATUAL MISTA IAPP
                    case "8101":
                        return 336; //OCC H 130-130.00.03
                    case "8102":
                        return 337; //OCC M 130-130.00.04
                    case "5301":
                        return 334; //DE DANOS FISICOS AO IMOVEL LOCADO 110-110.00.15
                    case "5302":
                        return 335; //DE TERCEIROS POR DANOS MOR. 110-110.00.31
                    case "3101":
                        return 331; //DO PROPRIETARIO DO IMOVEL VERTICAL 110-110.00.23
                    // Unknown codes, including null or empty, give -1 instead of throwing.
                    default:
                        return -1;
                }

            }
            catch
            {
                throw new Exception("Erro na leitura de Coberturas no XML");
            }
        }
    }
}
