/*
 * Sets up the HDI insurer on top of CSeguradora. The constructor sets the SUSEP code, the local
 * folder and a per-broker cloud folder built from the CPF/CNPJ in the database. The overridden
 * hooks fill the proposal and emission mask lists.
 */
using System;
using System.Dynamic;
using Newtonsoft.Json;
using System.Data.SqlClient;
using Meldarel.JSON;
using Meldarel.Lib.Constantes;
using System.Web;
using System.Windows.Forms;
using System.Web.UI.WebControls;
using RestSharp;

namespace Meldarel.Lib
{
    public class CSeguradoraHdi : CSeguradora
    {
        public CSeguradoraHdi(string ConnectionString, string caminhoAplicaoWB, SqlTransaction transacao = null) : base(ConnectionString, transacao)
        {
            _susep = CWB.imp_SEG_COD_SUSEP_HDI;
            _pathLocalImportacaoProposta = caminhoAplicaoWB + CWB.vPATH_IMP_PROP_E_APOE_HDI;

            // A failed CPF/CNPJ lookup or path build surfaces as one exception with a fixed
            // message, and construction stops there.
            try
            {

                CControles loControle = new CControles(ConnectionString);
                loControle.getCNPJouCPF();
                // Dashes and slashes are removed from the CPF/CNPJ so it becomes a single folder
                // name.
                _pathImportacaoCloudMELDAREL_Nuvem = CWB.UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_MELDAREL_SERVIDOR_CLOUD_MELDAREL + loControle.Cnpj_cpf.Replace("-", "").Replace("/", "") + "\\" + CWB.vPATH_WINBONUS_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_IMP_PROP_E_APOE_HDI;
                // Proposals and emissions share the same cloud folder.
                _pathImportacaoEmissao_CloudMELDAREL_Nuvem = _pathImportacaoCloudMELDAREL_Nuvem;
            }

            catch { throw new Exception("Não foi possível consultar o cpf/cnpj da corretora nas configurações do sistema."); }

            _pathImportacaoEDIWEB_CloudMeldarel_Nuvem.Add(CWB.UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_MELDAREL_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_EDIWEB_CLOUD_MELDAREL + CWB.vPATH_EDIWEB_HDI_SEGUROS);
        }

        protected override bool carregarListaMascarasArquivosImportacoesProposta()
        {
            listaMascarasArquivosImportacaoProposta.Add(CWB.vMASCARA_ARQ_IMP_PROP_HDI);
            // This literal mask makes every PDF in the proposal folder a candidate, beside the
            // insurer's own mask.
            listaMascarasArquivosImportacaoProposta.Add("*.pdf");
            return true;
        }
        /// <summary>
        /// No extensions are added to the base list.
        /// </summary>
        protected override bool carregarListaExtensoesArquivosImportacoesProposta()
        {
            return true;
        }

        protected override bool carregarListaMascarasArquivosImportacoesEmissao()
        {
            listaMascarasArquivosImportacaoEmissao.Add(CWB.vMASCARA_ARQ_IMP_APO_HDI);
            return true;
        }
        protected override bool carregarListaExtensoesArquivosImportacoesEmissao()
        {
            return true;
        }

    }
}
