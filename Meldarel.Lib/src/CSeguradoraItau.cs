/*
 * Configures the shared CSeguradora import machinery for one insurer using only an EDI web folder.
 * The broker CPF/CNPJ lookup still runs, so a failing lookup throws. However, both cloud import
 * paths are set to empty and none of the four list overrides adds anything.
 */
using System;
using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using Meldarel.Lib.Constantes;

namespace Meldarel.Lib
{
    public class CSeguradoraItau : CSeguradora
    {
        public CSeguradoraItau(string ConnectionString, string caminhoAplicaoWB, SqlTransaction transacao = null)
            : base(ConnectionString, transacao)
        {
            _susep = CWB.imp_SEG_COD_SUSEP_ITAU;
            _pathLocalImportacaoProposta = "";
            try
            {
                CControles c = new CControles(ConnectionString);
                c.getCNPJouCPF();
                // The lookup result is not used here; the proposal and emission cloud paths both
                // end up as empty strings.
                _pathImportacaoCloudMELDAREL_Nuvem = "";
                _pathImportacaoEmissao_CloudMELDAREL_Nuvem = _pathImportacaoCloudMELDAREL_Nuvem;
            }
            catch
            {
                throw new Exception("Não foi possível consultar o cpf/cnpj da corretora nas configurações do sistema.");
            }

            // Reached only when the broker lookup succeeded. This is the only non-empty import
            // folder this constructor sets.
            _pathImportacaoEDIWEB_CloudMeldarel_Nuvem.Add(CWB.UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL +
                                                CWB.vPATH_MELDAREL_SERVIDOR_CLOUD_MELDAREL +
                                                CWB.vPATH_EDIWEB_CLOUD_MELDAREL +
                                                CWB.vPATH_EDIWEB_ITAU_SEGUROS);
        }

        protected override bool carregarListaMascarasArquivosImportacoesProposta()
        {
            return true;
        }
        protected override bool carregarListaExtensoesArquivosImportacoesProposta()
        {
            return true;
        }
        protected override bool carregarListaMascarasArquivosImportacoesEmissao()
        {
            return true;
        }
        protected override bool carregarListaExtensoesArquivosImportacoesEmissao()
        {
            return true;
        }
    }

}
