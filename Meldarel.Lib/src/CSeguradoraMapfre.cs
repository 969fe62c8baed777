/*
 * Configures the shared CSeguradora import machinery for one insurer. The constructor builds
 * proposal and emission cloud folders under the broker's CPF/CNPJ and adds one EDI web folder, and
 * the overrides register file masks and extensions. Proposals and emissions share the same folder
 * and the same mask but get separate extension constants. Any failure in the broker lookup or path
 * building is rethrown as one generic exception.
 */
using System;
using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using Meldarel.Lib.Constantes;

namespace Meldarel.Lib
{
    public class CSeguradoraMapfre : CSeguradora
    {
        public CSeguradoraMapfre(string ConnectionString, string caminhoAplicaoWB, SqlTransaction transacao = null)
            : base(ConnectionString, transacao)
        {
            _susep = CWB.imp_SEG_COD_SUSEP_MAPFRE;

            _pathLocalImportacaoProposta = "";
            try
            {
                CControles c = new CControles(ConnectionString);
                c.getCNPJouCPF();
                // The broker document is stripped of '-' and '/' to form a folder level, e.g.
                // AA.BBB.CCC/DDDD-EE becomes AA.BBB.CCCDDDDEE.
                _pathImportacaoCloudMELDAREL_Nuvem = CWB.UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL +
                                                CWB.vPATH_MELDAREL_SERVIDOR_CLOUD_MELDAREL +
                                                c.Cnpj_cpf.Replace("-", "").Replace("/", "") +
                                                "\\" +
                                                CWB.vPATH_WINBONUS_SERVIDOR_CLOUD_MELDAREL +
                                                CWB.vPATH_IMP_PROP_E_APOE_MAPFRE;
                // Built from exactly the same parts as the proposal path, so both point to the
                // same folder.
                _pathImportacaoEmissao_CloudMELDAREL_Nuvem = CWB.UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL +
                                                CWB.vPATH_MELDAREL_SERVIDOR_CLOUD_MELDAREL +
                                                c.Cnpj_cpf.Replace("-", "").Replace("/", "") +
                                                "\\" +
                                                CWB.vPATH_WINBONUS_SERVIDOR_CLOUD_MELDAREL +
                                                CWB.vPATH_IMP_PROP_E_APOE_MAPFRE;
            }
            catch
            {
                // The original exception is dropped; callers see only this message whether the
                // lookup or the path building failed.
                throw new Exception("Não foi possível consultar o cpf/cnpj da corretora nas configurações do sistema.");
            }

            // Added after the try, so only when the broker lookup succeeded; it does not depend on
            // the broker.
            _pathImportacaoEDIWEB_CloudMeldarel_Nuvem.Add(CWB.UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL +
                                                CWB.vPATH_MELDAREL_SERVIDOR_CLOUD_MELDAREL +
                                                CWB.vPATH_EDIWEB_CLOUD_MELDAREL +
                                                CWB.vPATH_EDIWEB_MAPFRE_SEGUROS);

        }

        protected override bool carregarListaMascarasArquivosImportacoesProposta()
        {
            listaMascarasArquivosImportacaoProposta.Add(CWB.vMASCARA_ARQ_IMP_APO_MAPFRE);
            return true;
        }
        protected override bool carregarListaExtensoesArquivosImportacoesProposta()
        {
            ListaExtensoesArquivosImportacaoProposta.Add(CWB.vEXTENSAO_ARQ_IMP_PROP_MAPFRE);
            return true;
        }
        protected override bool carregarListaMascarasArquivosImportacoesEmissao()
        {
            listaMascarasArquivosImportacaoEmissao.Add(CWB.vMASCARA_ARQ_IMP_APO_MAPFRE);
            return true;
        }
        protected override bool carregarListaExtensoesArquivosImportacoesEmissao()
        {
            // Proposals and emissions share one mask, so the two configurations differ only in
            // these extension constants.
            ListaExtensoesArquivosImportacaoEmissao.Add(CWB.vEXTENSAO_ARQ_IMP_EMI_MAPFRE);
            return true;
        }
    }

}
