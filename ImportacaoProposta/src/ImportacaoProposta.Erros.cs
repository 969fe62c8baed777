/*
 * Handles the reset, checks and error logging for importing one insurer proposal. It clears
 * per-proposal and per-item state and stops a proposal whose number, chassis or plate is already
 * registered. It stages client and contact rows, records error rows and loads the error report,
 * and it also derives IOF percentages. Everything works on fields of the partial class, mainly
 * dsDataset, whose tables dtCapaApolice, dtClientes, dtCliContatos and dtErros are read and filled
 * here. registrarErro is where failures from the duplicate checks and the client staging end up,
 * and the dtErros rows it adds become the report's data source in visualizarRelatorioErros.
 * InicializarVariaveis sets values that the checks and registrarErro later read, such as the
 * verification flag, EhImportacaoTEx, _Tipo_Erro_TEx and _Auxiliador.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using CrystalDecisions.CrystalReports.Engine;
using Meldarel.Lib;
using Meldarel.Lib.Logo;

namespace ImportacaoProposta
{
    public partial class ImportacaoProposta
    {
        #region Métodos

        /// <summary>
        /// Returns true when the current proposal must not go on because it already exists, and
        /// false when no check matches. The checks run in order: proposal by insurer number, then
        /// chassis (campo10), then plate (campo5). The first two run only while
        /// _VerificaPropostaApoliceChassiCadastrado is true. The plate check runs whatever that
        /// flag is. Each hit sets _Tipo_Erro_TEx to "A" and _Auxiliador to "1", except on the early
        /// return after a TEx rollback.
        /// </summary>
        private bool ExistePropostaOuChassiCadastrado()
        {
            // The insurer code is parsed from the first dtCapaApolice row and the client document
            // is read from the first dtClientes row, so both tables need a row before this call.
            // int.Parse throws if the code is not numeric.
            if (
                _VerificaPropostaApoliceChassiCadastrado &&
                Existe_Proposta_Seg_Cadastrada(false, "", "A", ramo, int.Parse(dsDataset.Tables["dtCapaApolice"].Rows[0][CONST_FLD_SEGURADORA].ToString()), apoe_num_seg, this.apoe_vigencia_desde, false, 0, true, dsDataset.Tables["dtClientes"].Rows[0]["cpf_cnpj"].ToString(), false, !CriticaCancelada, _Critica_Cliente)
                )
            {
                // The warning includes CONST_AVISO_PROPOSTA_JA_IMPORTADA, which is what
                // registrarErro looks for to treat it as an already-imported notice instead of a
                // counted error.
                string aviso = "Proposta " + this._seguradora.Fantasia + " nº " + apoe_num_seg + " " + CONST_AVISO_PROPOSTA_JA_IMPORTADA;
                string msgTecnica = "";
                // The file is closed before it is moved or deleted so the move can reach it. A
                // failure does not stop the method: a note is added to the warning, and the
                // exception text becomes the technical message.
                if (ExcluirArquivo && UmaPropostaPorArquivo)
                {
                    fecharArquivo();
                    try
                    {
                        cTelveTro.moverOuExcluirArquivoDeImportacaoParaSubpastaIMPORTADAS(nome_arquivo);
                    }
                    catch (Exception e)
                    {
                        aviso += " Não foi possível Mover/Excluir o Arquivo.";
                        msgTecnica = e.Message;
                    }
                }

                // For TEx imports the data is still written, inside its own ReadCommitted
                // transaction on conn. If Insere_Dados_TEx_BD returns false, the method rolls back
                // and returns true at once, without calling registrarErro or setting
                // _Tipo_Erro_TEx and _Auxiliador.
                if (EhImportacaoTEx)
                {
                    if (conn.State == ConnectionState.Closed)
                        conn.Open();

                    // The transaction is kept in the shared transacao field rather than in a local
                    // variable.
                    transacao = conn.BeginTransaction(IsolationLevel.ReadCommitted);

                    if (!Insere_Dados_TEx_BD(false))
                    {
                        transacao.Rollback();
                        return true;
                    }

                    transacao.Commit();

                    if (conn.State == ConnectionState.Open)
                        conn.Close();
                }
                _Tipo_Erro_TEx = "A";
                // Outside TEx, registrarErro sees the already-imported text, so it adjusts the
                // counters and returns without adding a dtErros row.
                registrarErro(dsDataset, aviso, msgTecnica);
                _Auxiliador = "1";
                return true;
            }

            

            // Same flow as the proposal check above, keyed on the chassis in campo10 and without
            // the file move.
            if (
                this._VerificaPropostaApoliceChassiCadastrado &&
                Existe_Chassi_Cadastrado(false, "", "A", this.apoe_vigencia_desde, true, this.campo10, false, true)
            )
            {
                if (EhImportacaoTEx)
                {
                    if (conn.State == ConnectionState.Closed)
                        conn.Open();

                    transacao = conn.BeginTransaction(IsolationLevel.ReadCommitted);

                    if (!Insere_Dados_TEx_BD(false))
                    {
                        transacao.Rollback();
                        return true;
                    }

                    transacao.Commit();

                    if (conn.State == ConnectionState.Open)
                        conn.Close();
                }
                _Tipo_Erro_TEx = "A";
                // registrarErro classifies messages by substring, so this text counts as a
                // duplicate only if it contains one of its two constants.
                registrarErro(dsDataset, "Chassi " + this.campo10 + " já existe no sistema.", "");
                _Auxiliador = "1";
                return true;
            }

            // This check takes the proposal number and the plate in campo5. It calls no
            // registrarErro here, so a plate hit adds no dtErros row from this method.
            if (Existe_Placa_Cadastrada(false, this.apoe_num_seg, "A", this.apoe_vigencia_desde, true, this.campo5, false, true))
            {
                if (EhImportacaoTEx)
                {
                    if (conn.State == ConnectionState.Closed)
                        conn.Open();

                    transacao = conn.BeginTransaction(IsolationLevel.ReadCommitted);

                    if (!Insere_Dados_TEx_BD(false))
                    {
                        transacao.Rollback();
                        return true;
                    }

                    transacao.Commit();

                    if (conn.State == ConnectionState.Open)
                        conn.Close();
                }
                _Tipo_Erro_TEx = "A";
                _Auxiliador = "1";
                return true;
            }

            return false;
        }

        /// <summary>
        /// Inicializar as variáveis globais.
        /// </summary>
        public void InicializarVariaveis()
        {
            //Global para cliente
            this.seq_cliente = 0;
            // Client fields are reset to empty strings rather than null, so the Length and Equals
            // calls in Insere_Cliente_DataTable do not throw on a fresh proposal.
            this.cpf_cnpj = "";
            this.tipo = "";
            this.nome = "";
            this.cliente = "";
            this.dtnascimento = "";
            this.sexo = "";
            this.estadocivil = "";
            this.endereco = "";
            this.bairro = "";
            this.cidade = "";
            this.uf = "";
            this.cep = "";
            this.rg_orgao_expedidor = "";
            this.rg_dt_expedicao = "";
            this.rg_num = "";
            this.rg_orgao_expedidor = "";
            this.cli_obs = "";
            this.tem_cpf_cnpj = false;
            this.tem_fantasia = false;
            this.num_habilit = "";
            this.num_regis_habilit = "";
            this.dt_val_habilit = "";
            this.dt_pri_habilit = "";
            this.cat_habilit = "";
            // New clients start with status "P".
            this.cli_status = "P";

            this.tipo_Contato = "";
            this.tel = "";
            this.faxddd = "";
            this.fax = "";
            this.faxramal = "";
            this.email = "";
            this.ramal = "";
            this.ddd = "";
            this.cel = "";
            this.celddd = "";

            this.apoe_num_seg = "";
            this.apoe_num_proposta = "";
            this.Apolice_Anterior = "";
            // The payment method defaults to "B", and the first-installment-in-advance flag below
            // is kept as the string "True", not as a bool.
            this.apoe_forma_pagto = "B";
            this.apoe_obs = "";
            this.valor_iof = 0;
            this.perc_iof = 0;
            this.apoe_custo_apolice_orig = 0;
            this.apoe_custo_apolice_orig_prim = 0;
            this.apoe_custo_apolice_orig_demais = 0;
            this.apoe_adicfrac_valor_orig = 0;
            this.apoe_premio_total_orig = 0;
            this.apoe_premio_liquido_orig = 0;
            this.tot_premio_liq_itens = 0;

            this.xml_apoe_premio_liquido_orig = 0;

            this.apoe_vigencia_desde = "";
            this.apoe_vigencia_ate = "";
            this.dia_preferencial_pagto = "";
            this.apoe_prim_parc_antec = "True";
            this.apoe_prim_parc_antec_banco = "";
            this.apoe_prim_parc_antec_agencia = "";
            this.apoe_prim_parc_antec_cheque = "";
            this.apoe_num_boleta = "";
            this.apoe_data_boleta = "";
            this.apoe_desconto_comissao = 0;

            this.apoe_desc_perc = 0;
            this.Recalculado_Desconto_Comissao = false;

            this.EhRenovacao = false;            

            this._EhEmissaoComoProposta = false;
            // Turned back on for each proposal, so the proposal and chassis checks in
            // ExistePropostaOuChassiCadastrado run unless something sets this to false after the
            // reset.
            this._VerificaPropostaApoliceChassiCadastrado = true;
            this.camposNaoEsperados = "";
            EhImportacaoTEx = false;

            // "T" is the default error type. ExistePropostaOuChassiCadastrado changes it to "A"
            // when it finds a duplicate.
            _Tipo_Erro_TEx = "T";

            // Item state is cleared as part of the proposal reset, so callers do not also need to
            // call Inicializa_variaveis_item.
            Inicializa_variaveis_item();

            #region Comisão e tipo de pagamento
            comcorperc_perc_comissao = 0;
            comcor_tipo_pagto = "";
            comcor_tipo_pagto_cap = "";
            #endregion Comisão e tipo de pagamento

            this.int_obs_interno = "";

            // "0" is the resting value. ExistePropostaOuChassiCadastrado sets "1" when it stops a
            // proposal.
            _Auxiliador = "0";
        }

        /// <summary>
        /// Visualiza o relatório de erros na aplicação.
        /// </summary>
        public ReportDocument visualizarRelatorioErros(string versao, string razaoSocialCorretora, string pathAplicacaoWinbonus, string relPath = "")
        {
            // Logos are loaded into dsDataset before the report is bound, so the report sees them
            // as part of its data source.
            CLogo logo = new CLogo(_ConenctionString, pathAplicacaoWinbonus, _applicationType);
            logo.carregaLogosNoRelatorio(dsDataset);

            ReportDocument rel = new ReportDocument();
            // With no explicit path, the report location depends on _applicationType. "W" maps a
            // virtual path through HttpContext.Current, so it needs an active web request. "F"
            // uses the executable folder. Any other type leaves rel unloaded.
            if (relPath.Trim().Equals(""))
            {
                if (_applicationType.Equals("W"))
                {
                    rel.Load(System.Web.HttpContext.Current.Server.MapPath("~/rImportaPropostasErros.rpt"));
                }
                else if (_applicationType.Equals("F"))
                {
                    // When running from bin\Debug, the last 9 characters are removed to reach the
                    // project folder. For example, "C:\App\bin\Debug" (16 characters) becomes
                    // "C:\App\", and then the file name is appended.
                    if (System.Windows.Forms.Application.StartupPath.Substring(System.Windows.Forms.Application.StartupPath.Length - 9).Equals(@"bin\Debug"))
                    {
                        rel.Load(System.Windows.Forms.Application.StartupPath.Substring(0, System.Windows.Forms.Application.StartupPath.Length - 9) + "rImportaPropostasErros.rpt");
                    }
                    else
                    {
                        rel.Load(System.Windows.Forms.Application.StartupPath + "\\rImportaPropostasErros.rpt");
                    }
                }
            }
            else
            {
                rel.Load(relPath);
            }

            // The parameter names set below have to match the ones defined in the .rpt file.
            rel.SetDataSource(dsDataset);
            rel.SetParameterValue("seg_codigo", this.Seguradora.Susep);
            // A null trade name is replaced by a fixed label so the report parameter always gets a
            // value.
            if (this.Seguradora.Fantasia != null)
            {
                rel.SetParameterValue("seg_fantasia", this.Seguradora.Fantasia);
            }
            else
            {
                rel.SetParameterValue("seg_fantasia", "Seguradora não cadastrada");
            }
            rel.SetParameterValue("usuario", Usuario);
            rel.SetParameterValue("versao", versao);
            rel.SetParameterValue("RazaoSocialCorretora", razaoSocialCorretora);
            return rel;
        }

        /// <summary>
        /// Inicializa todas as variáveis relatificando a itens.
        /// </summary>
        public void Inicializa_variaveis_item()
        {
            // apoeit_sequencial starts at 1 while apoeit_seq starts at 0, so the two counters are
            // not interchangeable.
            this.repeticao_porto = 0;
            this.apoeit_sequencial = 1;
            this.apoeit_seq = 0;

            this.apoe_idx_franquia = 0;
            this.apoe_idx_is = 0;
            this.apoe_idx_premio = 0;
            this.apoeit_cod_identificacao = "";
            this.apoeit_obs = "";
            this.modelo = "";
            this.marca = "";
            FlagPossuiRastreador = false;
            campo1 = "";
            campo2 = "";
            campo3 = "";
            campo4 = "";
            campo5 = "";
            campo6 = "";
            campo7 = "";
            campo8 = "";
            combustivel = "";
            campo9 = "";
            campo10 = "";
            campo11 = "";
            campo12 = "";
            campo13 = "";
            // campo14 is the only numbered field that is numeric, so it resets to 0.0 instead of
            // "".
            campo14 = 0.0;
            campo15 = "";
            campo16 = "";
            campo17 = "";
            item_cob_casco_premio = 0;
            item_cob_casco_franquia = 0;
            item_cob_casco_is = 0;
            item_cob_acessorios_premio = 0;
            item_cob_acessorios_franquia = 0;
            item_cob_acessorios_is = 0;
            item_cob_equipamentos_premio = 0;
            item_cob_equipamentos_franquia = 0;
            item_cob_equipamentos_is = 0;
            item_cob_rcfdc_premio = 0;
            item_cob_rcfdm_premio = 0;
            item_cob_dmh_premio = 0;
            dmh_is = 0;
            item_cob_appmorte_premio = 0;
            item_cob_appinvalidez_premio = 0;
            item_cob_app_is = 0;
            item_cob_vidros_premio = 0;
            item_cob_vidros_franquia = 0;
            item_cob_assist24hs_premio = 0;
            item_cob_binc_premio = 0;
            item_cob_blindagem_premio = 0;
            item_cob_blindagem_is = 0;
            item_cob_carroceria_premio = 0;
            item_cob_carroceria_is = 0;
            item_cob_carroreserva_premio = 0;
            item_cob_carroceria_franquia = 0;
            item_cob_despextra_premio = 0;
            despextra_is = 0;
            item_cob_diariaindisp_premio = 0;
            item_cob_danosmorais_premio = 0;
            item_cob_lanternas_premio = 0;
            item_cob_lanternas_franquia = 0;
            item_cob_farol_franquia = 0;
            item_cob_retrovisores_franquia = 0;
            item_cob_valornovo_premio = 0;
            item_cob_estepe_premio = 0;
            item_cob_estepe_is = 0;

            item_cob_saldofinanciamento_premio = 0;

            item_cob_tetosolar_premio = 0;
            item_cob_tetosolar_franquia = 0;
            item_cob_farolauxiliar_premio = 0;
            item_cob_farolauxiliar_franquia = 0;
            item_cob_parachoque_premio = 0;
            item_cob_parachoque_franquia = 0;

            FlagCobAssist24h = false;
            FlagCobCarroReserva = "";
            apoeitcom_seguradora_ant = "";
            apoeitcom_num_apolice_ant = "";
            apoeitcom_dt_vencimento_ant = "";
            // The inspection flag defaults to "N", and its number and date are left empty.
            apoeitcom_vistoria = "N";
            apoeitcom_vistoria_num = "";
            apoeitcom_vistoria_data = "";
        }

        /// <summary>
        /// Insere um cliente na dtCliente na dtmImportaProposta.
        /// </summary>
        public bool Insere_Cliente_DataTable()
        {
            try
            {
                // The row is added to dtClientes only at the end, so every early false return
                // leaves no partial client row.
                DataRow dr = dsDataset.Tables["dtClientes"].NewRow();

                //Completando o número CPF/CNPJ com zeros(0's) à esquerda para a quantidade certa de caracteres.
                if (tipo.Equals("F"))
                {
                    // A "F" document is padded to 11 digits and shown as nine digits, a hyphen,
                    // then two. For example, "123456789" becomes "00123456789" and then
                    // "001234567-89".
                    cpf_cnpj = cpf_cnpj.PadLeft(11, '0');
                    if (cTelveTro.validarCPF(this.cpf_cnpj))
                    {
                        this.cpf_cnpj = this.cpf_cnpj.Substring(0, 9) + "-" + this.cpf_cnpj.Substring(9, 2);
                    }
                    else
                    {
                        // The error shows the padded but unformatted value, and the method stops
                        // without adding a row.
                        registrarErro(dsDataset, "O CPF de número '" + cpf_cnpj + "' do cliente é inválido");
                        return false;
                    }
                }
                else
                {
                    // Any type other than "F" is treated as a CNPJ. It is padded to 15 and
                    // validated without its first character (14 digits), but the stored form keeps
                    // all 15. For example, "12345678000195" becomes "012345678000195" and then
                    // "012345678/0001-95".
                    cpf_cnpj = cpf_cnpj.PadLeft(15, '0');
                    if (cTelveTro.validarCNPJ(cpf_cnpj.Substring(1)))
                    {
                        this.cpf_cnpj = this.cpf_cnpj.Substring(0, 9) + "/" + this.cpf_cnpj.Substring(9, 4) + "-" + this.cpf_cnpj.Substring(13, 2);
                    }
                    else
                    {
                        registrarErro(dsDataset, "O CNPJ de número '" + cpf_cnpj + "' do cliente é inválido");
                        return false;
                    }
                }

                // An empty sex becomes "N" before it is written to the row.
                if (this.sexo.Equals(""))
                {
                    this.sexo = "N";
                }

                //CPF/CNPJ
                dr["cpf_cnpj"] = this.cpf_cnpj;

                //Nome
                if (this.nome.Length > 50)
                {
                    this.nome = this.nome.Substring(0, 50);
                }
                dr["nome"] = this.nome.ToUpper();

                //tipoPessoa
                dr["tipopessoa"] = this.tipo;

                //Endereço
                if (this.endereco.Length <= 60)
                {
                    dr["Endereco"] = this.endereco;
                }
                else
                {
                    dr["Endereco"] = this.endereco.Substring(0, 60);
                }

                //bairro
                if (this.bairro.Length <= 25)
                {
                    dr["bairro"] = this.bairro;
                }
                else
                {
                    dr["bairro"] = this.bairro.Substring(0, 25);
                }

                //cidade
                if (this.cidade.Length <= 25)
                {
                    dr["cidade"] = this.cidade;
                }
                else
                {
                    dr["cidade"] = this.cidade.Substring(0, 25);
                }

                //uf
                dr["uf"] = this.uf;

                //CEP
                dr["cep"] = this.cep;

                //sexo
                dr["sexo"] = this.sexo;

                //estadocivil
                dr["estadocivil"] = this.estadocivil;

                //dtnascimento
                if (this.dtnascimento != "" && this.dtnascimento != "00/00/0000")
                {
                    // Empty dates and the "00/00/0000" placeholder are skipped and the column is
                    // left unset. Any other text is parsed with the current culture, and a bad
                    // date throws into the catch below.
                    dr["dtnascimento"] = Convert.ToDateTime(this.dtnascimento).ToString("dd/MM/yyyy");
                }

                //rg_num
                dr["rg_num"] = rg_num;

                //rg_dt_expedição
                if (rg_dt_expedicao != "")
                {
                    dr["rg_dt_expedicao"] = rg_dt_expedicao;
                }

                //rg_orgão_expedidor

                while (rg_orgao_expedidor.IndexOf(" ") != -1)
                {
                    rg_orgao_expedidor = rg_orgao_expedidor.Substring(0, rg_orgao_expedidor.IndexOf(" ")) + rg_orgao_expedidor.Substring(rg_orgao_expedidor.IndexOf(" ") + 1);
                }

                if (rg_orgao_expedidor.IndexOf("-") != -1)
                {
                    rg_orgao_expedidor = rg_orgao_expedidor.Substring(0, rg_orgao_expedidor.IndexOf("-")) + rg_orgao_expedidor.Substring(rg_orgao_expedidor.IndexOf("-") + 1);
                }
                if (rg_orgao_expedidor.Length > 7)
                {
                    rg_orgao_expedidor = rg_orgao_expedidor.Substring(0, 7);
                }
                dr["rg_orgao_expedidor"] = rg_orgao_expedidor;

                //Observção
                dr["obs"] = this.cli_obs;

                //Habilitação do cliente
                dr["cli_fis_num_habilit"] = num_habilit;
                dr["cli_fis_num_registro"] = num_regis_habilit;
                dr["cli_fis_categoria_habilit"] = cat_habilit;
                // The licence dates are parsed the same way as the birth date, so invalid text
                // ends in the catch.
                if (dt_pri_habilit != "")
                {
                    dr["cli_fis_dt_prim_habilit"] = Convert.ToDateTime(dt_pri_habilit).ToString("dd/MM/yyyy");
                }
                if (dt_val_habilit != "")
                {
                    dr["cli_fis_validade_habilit"] = Convert.ToDateTime(dt_val_habilit).ToString("dd/MM/yyyy");
                }
                

                dsDataset.Tables["dtClientes"].Rows.Add(dr);
            }
            catch (Exception e)
            {
                // Any exception, such as a date that cannot be parsed, is logged with its message
                // as the technical detail, and the method returns false.
                registrarErro(dsDataset, "Não foi possível gravar temporariamente as informações do cliente.", e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Insere um contato de cliente na dtCliContatos na dtmImportaProposta.
        /// </summary>
        public bool Insere_Contato_Cliente_DataTable(string forma, string descr, string contato = "")
        {
            try
            {
                // An e-mail contact that fails validation is dropped with false and no error row.
                // This is the only false return in the method.
                if (forma.Equals(Constantes.CWB.formaContatoWB_EMAIL) && !cTelveTro.validarEmail(descr))
                {
                    return false;
                }

                DataRow dr = dsDataset.Tables["dtCliContatos"].NewRow();
                dr["tipo"] = forma;
                dr["Descricao"] = descr;
                // The contact name is written only when it is not blank, so the column otherwise
                // keeps its default.
                if (!contato.Trim().Equals(""))
                {
                    dr["Contato"] = contato.Trim();
                }

                dsDataset.Tables["dtCliContatos"].Rows.Add(dr);
            }
            catch
            { }

            // Exceptions are ignored, so the method returns true even when the row could not be
            // added.
            return true;
        }

        /// <summary>
        /// Retorna o nome do arquivo de importação, truncado a partir da pasta das seguradoras quando na cloud.
        /// </summary>
        private string getNomeArquivoImportacao_TruncadoPorSeguranca(ref string nome_arquivo_cortado, string nome_arquivo, bool EhCloudMELDAREL)
        {
            // The ref argument starts as the full path, so it holds the same value that is
            // returned in the non-cloud case. As a side effect, arquivo is set to the bare file
            // name.
            nome_arquivo_cortado = nome_arquivo;
            arquivo = System.IO.Path.GetFileName(nome_arquivo);
            CControles cControles = new CControles(conn.ConnectionString);

            // In cloud mode, a path that does not already start with "..." is cut to the text
            // after "SEGURADORAS\" (12 characters) and prefixed with "...\". For example,
            // "D:\Dados\SEGURADORAS\X\a.txt" becomes "...\X\a.txt".
            if (EhCloudMELDAREL.Equals("True") || EhCloudMELDAREL.Equals(true))
            {
                if (nome_arquivo_cortado != null)
                {
                    if (!nome_arquivo_cortado.StartsWith("..."))
                    {
                        int pos = nome_arquivo_cortado.IndexOf("SEGURADORAS\\");
                        nome_arquivo_cortado = "...\\" + nome_arquivo_cortado.Substring(pos + 12);
                    }
                    return nome_arquivo_cortado;
                }
                else
                {
                    // A null path yields a fixed message instead of a name.
                    return "Não foi encontrado o nome do arquivo";
                }
            }
            else
            {
                return nome_arquivo;
            }
        }

        /// <summary>
        /// Registrar um erro na classe de importação de proposta.
        /// </summary>
        public void registrarErro(System.Data.DataSet argDtmImportaPropostas, string argMsg = "", string argMsgTecnica = "")
        {
            // Outside TEx, messages that contain either duplicate constant are not logged. The
            // first one moves one file from the error count to the already-imported count.
            // FlagPropostaJaExiste keeps later ones from adjusting the counters again while it
            // stays set.
            if (!EhImportacaoTEx)
            {
                if (argMsg.IndexOf(CONST_AVISO_PROPOSTA_JA_IMPORTADA) != -1 || argMsg.IndexOf(CONST_AVISO_CHASSI_DUPLICADO) != -1)
                {
                    if (!FlagPropostaJaExiste)
                    {
                        tot_arq_avisos_ja_importadas++;
                        contArqErro--;
                        FlagPropostaJaExiste = true;
                    }

                    return;
                }
            }

            // When a file can hold several proposals, each non-duplicate error adds one to
            // contArqErro here.
            if (UmaPropostaPorArquivo == false)
            {
                if (argMsg.IndexOf(CONST_AVISO_PROPOSTA_JA_IMPORTADA) == -1 && argMsg.IndexOf(CONST_AVISO_CHASSI_DUPLICADO) == -1)
                {
                    this.contArqErro++;
                }
            }

            try
            {
                // The proposal number keeps only its last 20 characters. For example, a
                // 25-character number loses its first 5. The field itself is changed, so later
                // uses see the shortened value.
                if (apoe_num_seg != null)
                {
                    if (apoe_num_seg.Length > 20)
                    {
                        apoe_num_seg = apoe_num_seg.Substring(apoe_num_seg.Length - 20);
                    }
                }

                // Both messages are cut to 255 characters before they are stored or sent.
                if (argMsgTecnica.Length > 255)
                {
                    argMsgTecnica = argMsgTecnica.Substring(0, 255);
                }

                if (argMsg.Length > 255)
                {
                    argMsg = argMsg.Substring(0, 255);
                }

                DataRow drErro = dsDataset.Tables["dtErros"].NewRow();

                // aux receives the display name by ref, and it is later used as the file name in
                // the technical notification.
                string aux = nome_arquivo;
                arquivo = System.IO.Path.GetFileName(nome_arquivo);
                CControles cControles = new CControles(conn.ConnectionString);
                string caminho_arquivo = "";

                // The cloud flag is stored as the lowercase text "true" or "false".
                drErro[Constantes.CWB.fldEhCloud] = Convert.ToString((EhCloudMELDAREL)).ToLower();
                drErro[Constantes.CWB.fldNome_arq] = getNomeArquivoImportacao_TruncadoPorSeguranca(ref aux, nome_arquivo, EhCloudMELDAREL);

                // The temporary log folder is built under the application path, with backslashes
                // for "F" and slashes for "W". It is created if it is missing.
                if (_applicationType == "F")
                {
                    caminho_arquivo = cTelveTro.getCaminhoJALLEVIO(true) + "TempLogImp\\";
                }
                else if (_applicationType == "W")
                {
                    caminho_arquivo = cTelveTro.getCaminhoJALLEVIO(false) + "/TempLogImp/";
                }

                if (!Directory.Exists(caminho_arquivo))
                {
                    Directory.CreateDirectory(caminho_arquivo);
                }

                // The file date is filled only when a file name exists, and otherwise left empty.
                FileInfo file = (nome_arquivo != null ? new FileInfo(nome_arquivo) : null);
                drErro[Constantes.CWB.fldData_arq] = (nome_arquivo != null ? file.CreationTime.ToShortDateString() : "");// Data de Geração do Arquivo
                drErro[Constantes.CWB.fldData_Vigencia_Ini] = apoe_vigencia_desde; //Data Vigencia
                drErro[Constantes.CWB.fldCPF_CGC] = cpf_cnpj; // CPF/CNPJ - Documento do Cliente
                drErro[Constantes.CWB.fldPropostaSeg] = apoe_num_seg;// Nº da Proposta
                if (nome != null && nome.Length > 50)
                {
                    nome = nome.Substring(0, 50);
                }
                drErro[Constantes.CWB.fldnome_cliente] = nome;
                drErro[Constantes.CWB.fldErro] = argMsg;
                drErro[Constantes.CWB.fldErroTecnico] = argMsgTecnica;
                drErro[Constantes.CWB.fldRamo] = ramo;
                drErro[Constantes.CWB.fldParcelas] = tparc;
                drErro[Constantes.CWB.fldPremioLiquido] = apoe_premio_liquido_orig;
                drErro[Constantes.CWB.fldPremioTotal] = apoe_premio_total_orig;
                // The link is the broker domain with the bare file name appended. Without a
                // domain, the column gets "".
                if (url_dominio_corretora == null || url_dominio_corretora == "")
                {
                    drErro[Constantes.CWB.fldUrl] = "";
                }
                else
                {
                    drErro[Constantes.CWB.fldUrl] = url_dominio_corretora + arquivo;
                }

                dsDataset.Tables["dtErros"].Rows.Add(drErro);

                // The message is kept after its 255-character cut, so _UltimoErro holds the same
                // text as the row.
                _UltimoErro = argMsg;

                // TEx imports also record the proposal as not imported, on top of the dtErros row.
                if (EhImportacaoTEx)
                {
                    Insere_Dados_TEx_Proposta_Nao_Importada(argMsg, argMsgTecnica);
                }

                try
                {
                    // A technical notification goes out only when there is technical text and the
                    // message is not about a deadlock. It is also skipped for TEx imports, and for
                    // the insurer matching the Susep constant when the text reports missing
                    // billing or FIPE data.
                    if (!argMsgTecnica.Equals(""))
                    {
                        if (!_seguradora.Susep.Equals(Constantes.CWB.imp_SEG_COD_SUSEP_TOKIOMARINE) ||
                            (!argMsgTecnica.Contains("SEM DADOS COBRANÇA") &&
                             !argMsgTecnica.Contains("SEM DADOS FIPE")))
                        {
                            if (!argMsgTecnica.ToLower().Contains("deadlock") && !EhImportacaoTEx)
                            {
                                // Without a file, DateTime.MinValue is formatted, so the report
                                // shows that placeholder date.
                                DateTime datahora_arq = (file != null ? file.CreationTime : DateTime.MinValue);
                                string datahora_arq_str = datahora_arq.ToString("dd/MM/yyyy");
                                string versao = "";

                                // The version label depends on the application type, and each type
                                // reads a different application's version.
                                if (this.ApplicationType.Equals("F"))
                                {
                                    versao = "Versão Aplicação: " + cControles.getVersaoAplicacao(cTelveTro.Aplicativo.ImportaPropostas);
                                }
                                else
                                {
                                    versao = "Versão JalleVio: " + cControles.getVersaoAplicacao(cTelveTro.Aplicativo.JalleVio);
                                }

                                string gerente = "";
                                string ass = "WebPropAuto - Erro técnico";
                                cTelveTro.notificarDBA(gerente, ass, "\n<BR />" +
                                                                "Seguradora: " + this._seguradora.Fantasia + " (" + this._seguradora.Susep + ")." +
                                                                "\n<BR />Corretora: " + cControles.getFantasia() +
                                                                "\n<BR />CNPJ/CPF corretora: " + cpf_cnpj +
                                                                "\n<BR />Cliente: " + nome +
                                                                "\n<BR />Nome do arquivo: " + aux +
                                                                "\n<BR />Proposta: " + apoe_num_seg +
                                                                "\n<BR />Data vigência início: " + apoe_vigencia_desde +
                                                                "\n<BR />Data de criação: " + datahora_arq_str +
                                                                "\n<BR />" + versao +
                                                                " \n<BR />" +
                                                                "\n<BR />" + "Mensagem de erro: " + argMsg +
                                                                "\n<BR />" + "Erro técnico: " + argMsgTecnica + "\n<BR />", Constantes.CWB.EMAIL_WINBONUS, "", "", cTelveTro.getCaminhoAplicacaoWINBONUS(true), this.app_utilizado, this.EhCloudMELDAREL, false, "", null, false, "", true);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failed notification is only written to the console, so logging the error
                    // still succeeds.
                    Console.WriteLine("Exceção: " + e.Message);
                }

                try
                {
                    // The import file is copied into the temporary log folder once per file name.
                    // Copy failures are ignored.
                    if (!File.Exists(caminho_arquivo + arquivo))
                    {
                        File.Copy(nome_arquivo, caminho_arquivo + arquivo);
                    }
                }
                catch (Exception)
                {
                }
            }
            catch
            {
                // Any other failure is replaced by a new exception carrying both messages, and the
                // original exception is not attached.
                throw new Exception("Não foi possível registrar o erro abaixo no log: \n" + argMsg + "\n" + argMsgTecnica);
            }
        }

        /// <summary>
        /// Calcula o percentual do IOF
        /// </summary>
        public double calcularPercentualDeIOF(double argValorIOFDaApolice, double argPremioTotalDaApolice)
        {
            double v_percIOF = 0;

            // IOF is expressed as a percentage of the premium without IOF. For example, a total of
            // 1073.80 with IOF 73.80 gives 73.80 × 100 / 1000 = 7.38. If the total equals the IOF,
            // the double division returns an infinite or NaN value instead of throwing.
            v_percIOF = argValorIOFDaApolice * 100 / (argPremioTotalDaApolice - argValorIOFDaApolice);

            v_percIOF = Math.Round(v_percIOF, 2);

            return v_percIOF;
        }

        /// <summary>
        /// Calcular O percentual do IOF - Quando não há IOF
        /// </summary>
        public double calcularPercentualDeIOF(double argValorIOFDaApolice, double argPremioLiquidoDaApolice, double argJurosOuAdicionalDeFRacionamento, double argPremioTotalDaApolice, double argCustoDeApolice = 0)
        {
            // Works out an implied IOF rate when no IOF value was provided, using net premium plus
            // policy cost plus installment charge as the base.
            double v_percIOF = 0;

            //Quando não há IOF
            if (argValorIOFDaApolice == 0 && (argPremioLiquidoDaApolice + argCustoDeApolice + argJurosOuAdicionalDeFRacionamento) > 0)
            {
                // For example, a base of 900 + 50 + 50 = 1000 with a total of 1073.80 gives
                // (1073.80 / 1000 − 1) × 100 = 7.38.
                v_percIOF = (((argPremioTotalDaApolice / (argPremioLiquidoDaApolice + argCustoDeApolice + argJurosOuAdicionalDeFRacionamento) - 1)) * 100);
                v_percIOF = Math.Round(v_percIOF, 2);
            }

            // A nonzero IOF, or a base of zero or less, leaves the result at 0.
            return v_percIOF;
        }

        #endregion Métodos
    }
}
