/*
 * Configures the shared CSeguradora import machinery for one insurer. The constructor sets the
 * SUSEP code, builds a per-broker cloud folder from the broker's CPF/CNPJ and adds one EDI web
 * folder. The overrides fill the inherited mask lists. Proposals and emissions share the same
 * folder and the same file mask, and neither gets any file extension.
 */
using System;
using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using Meldarel.Lib.Constantes;

namespace Meldarel.Lib
{
    public class CSeguradoraAlvavik : CSeguradora
    {
        public CSeguradoraAlvavik(string ConnectionString, string caminhoAplicaoWB, SqlTransaction transacao = null)
            : base(ConnectionString, transacao)
        {
            _susep = CWB.imp_SEG_COD_SUSEP_ALVAVIK;

            _pathLocalImportacaoProposta = "";
            try
            {
                CControles c = new CControles(ConnectionString);
                c.getCNPJouCPF();
                // The broker document loses its '-' and '/' so it can serve as a folder level,
                // e.g. AA.BBB.CCC/DDDD-EE becomes AA.BBB.CCCDDDDEE; dots stay.
                _pathImportacaoCloudMELDAREL_Nuvem = CWB.UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL +
                                                CWB.vPATH_MELDAREL_SERVIDOR_CLOUD_MELDAREL +
                                                c.Cnpj_cpf.Replace("-", "").Replace("/", "") +
                                                "\\" +
                                                CWB.vPATH_WINBONUS_SERVIDOR_CLOUD_MELDAREL +
                                                CWB.vPATH_IMP_PROP_E_APOE_ALVAVIK;
                _pathImportacaoEmissao_CloudMELDAREL_Nuvem = _pathImportacaoCloudMELDAREL_Nuvem;
            }
            catch
            {
                // Any failure in the lookup or in building the path surfaces only as this message,
                // and the original exception is discarded.
                throw new Exception("Não foi possível consultar o cpf/cnpj da corretora nas configurações do sistema.");
            }


            // This runs outside the try, so it is reached only when the broker lookup succeeded.
            // The path itself does not depend on the broker.
            _pathImportacaoEDIWEB_CloudMeldarel_Nuvem.Add(CWB.UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL +
                                                CWB.vPATH_MELDAREL_SERVIDOR_CLOUD_MELDAREL +
                                                CWB.vPATH_EDIWEB_CLOUD_MELDAREL +
                                                CWB.vPATH_EDIWEB_ALVAVIK_SEGUROS);

        }

        protected override bool carregarListaMascarasArquivosImportacoesProposta()
        {
            listaMascarasArquivosImportacaoProposta.Add(CWB.vMASCARA_ARQ_IMP_PROPeAPO_ALVAVIK);
            return true;
        }
        /// <summary>
        /// Returns true without adding anything, so the proposal extension list stays as the base
        /// class leaves it.
        /// </summary>
        protected override bool carregarListaExtensoesArquivosImportacoesProposta()
        {
            return true;
        }
        protected override bool carregarListaMascarasArquivosImportacoesEmissao()
        {
            listaMascarasArquivosImportacaoEmissao.Add(CWB.vMASCARA_ARQ_IMP_PROPeAPO_ALVAVIK);
            return true;
        }
        protected override bool carregarListaExtensoesArquivosImportacoesEmissao()
        {
            return true;
        }



    }
}
