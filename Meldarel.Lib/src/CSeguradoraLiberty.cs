/*
 * Sets up the Liberty insurer on top of CSeguradora. The constructor sets the SUSEP code and the
 * import folders, with the cloud folder keyed by the broker's CPF/CNPJ from the database. It also
 * registers three EDIWEB cloud folders, one each for Liberty, Indiana and Aliro. A single mask is
 * used for both proposal and emission files.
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
    public class CSeguradoraLiberty : CSeguradora
    {
        public CSeguradoraLiberty(string ConnectionString, string caminhoAplicaoWB, SqlTransaction transacao = null) : base(ConnectionString, transacao)
        {
            
            _susep = CWB.imp_SEG_COD_SUSEP_LIBERTY;
            _pathLocalImportacaoProposta = caminhoAplicaoWB + CWB.vPATH_IMP_PROP_E_APOE_LIBERTY;

            // Reading the CPF/CNPJ can fail; any exception here, including from the path build, is
            // replaced by one fixed-message exception.
            try
            {
                

                CControles loControle = new CControles(ConnectionString);
                loControle.getCNPJouCPF();
                // The CPF/CNPJ loses its dashes and slashes so it can be used as one folder name.
                _pathImportacaoCloudMELDAREL_Nuvem = CWB.UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_MELDAREL_SERVIDOR_CLOUD_MELDAREL + loControle.Cnpj_cpf.Replace("-", "").Replace("/", "") + "\\" + CWB.vPATH_WINBONUS_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_IMP_PROP_E_APOE_LIBERTY;
                _pathImportacaoEmissao_CloudMELDAREL_Nuvem = _pathImportacaoCloudMELDAREL_Nuvem;
            }

            catch { throw new Exception("Não foi possível consultar o cpf/cnpj da corretora nas configurações do sistema."); }

            // Files from these three EDIWEB folders all count for this insurer, so each of the
            // three is added in turn.
            _pathImportacaoEDIWEB_CloudMeldarel_Nuvem.Add(CWB.UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_MELDAREL_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_EDIWEB_CLOUD_MELDAREL + CWB.vPATH_EDIWEB_LIBERTY_SEGUROS);
            _pathImportacaoEDIWEB_CloudMeldarel_Nuvem.Add(CWB.UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_MELDAREL_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_EDIWEB_CLOUD_MELDAREL + CWB.vPATH_EDIWEB_INDIANA_SEGUROS);
            _pathImportacaoEDIWEB_CloudMeldarel_Nuvem.Add(CWB.UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_MELDAREL_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_EDIWEB_CLOUD_MELDAREL + CWB.vPATH_EDIWEB_ALIRO_SEGUROS);
        }

        protected override bool carregarListaMascarasArquivosImportacoesProposta()
        {
            // The same mask is added to the emission list below, so one file can match both import
            // kinds.
            listaMascarasArquivosImportacaoProposta.Add(CWB.vMASCARA_ARQ_IMP_PROPeAPO_LIBERTY);
            return true;
        }
        protected override bool carregarListaExtensoesArquivosImportacoesProposta()
        {
            // Leaves the extension list as the base class set it.
            return true;
        }

        protected override bool carregarListaMascarasArquivosImportacoesEmissao()
        {
            listaMascarasArquivosImportacaoEmissao.Add(CWB.vMASCARA_ARQ_IMP_PROPeAPO_LIBERTY);
            return true;
        }
        protected override bool carregarListaExtensoesArquivosImportacoesEmissao()
        {
            return true;
        }

    }
}
