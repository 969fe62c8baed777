/*
 * Imports insurer proposal files and writes them to the database. Importar_MULTICODIGO_EDIWEB
 * checks the folder, broker and branch, loads the branch code and checks the default coverages. It
 * then switches the regional settings, builds the file masks and hands off to
 * ProcuraArquivos_MULTICODIGOS_EDIWEB, restoring the settings afterwards. For each proposal,
 * gravarBD saves the client, then the policy with its items and coverages, then the commissions,
 * installments, entries, internal notes and producers. All these steps share instance fields such
 * as conn, transacao, dsDataset and apoe_num_proposta.
 */
using Meldarel.Lib;
using System;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;

namespace ImportacaoProposta
{
    public partial class ImportacaoProposta
    {
        #region ROTINAS COMUNS A TODAS AS SEGURADORAS

        /// <summary>
        /// Método que inicia a importação de arquivos de propostas 
        /// </summary>
        public bool Importar_MULTICODIGO_EDIWEB(CControles configuracoesWinBonus, CCorretor corretor, CFilial filial, string caminhoImportacao, string subpastaSeguradoraPathEDIWEB = "")
        {
            // The insurer, the EDIWEB codes and the code-to-pair dictionary are set before any
            // validation, so they stay in place even if a later check throws.
            seguradora = Seguradora.seguradora;

            _configuracoesWinBonus = configuracoesWinBonus;
            codigoEDIWEB = _configuracoesWinBonus.getCodigosEDIWEB();
            // The enum value is boxed before Equals is called. Codes are mapped to broker/branch
            // pairs only when proposals are imported from the brokerages' registry.
            if (((object)configuracoesWinBonus.ImportarAsPropostasApartirDoCadastroDe).Equals(Constantes.CWB.ImportarPropostasApartirDoCadastroDe.CORRETORAS))
            {

                _ediweb = new CEdiweb(this._ConenctionString);                
                // The dictionary is copied only when every code passes the integrity check.
                // Otherwise _dicCodigoEdiweb_ParCorretorFilial keeps whatever it held before.
                if (_ediweb.validarIntegridadeCadastroDeCodigosEdiweb_todosAssociadosAparCorretorFilialUnico(codigoEDIWEB))
                {
                    _dicCodigoEdiweb_ParCorretorFilial = _ediweb.DicCodigoEdiweb_ParCorretorFilial;
                }
            }
            if (!string.IsNullOrEmpty(caminhoImportacao))
            {
                // Any exception raised inside this try, including the "invalid path" one thrown
                // below, reaches the caller with the generic message from the catch.
                try
                {
                    if (Directory.Exists(caminhoImportacao))
                    {
                        this._path = caminhoImportacao;
                        if (EhCloudMELDAREL)
                        {
                            // Keeps the part of the path that starts at the
                            // Constantes.CWB.vPATH_IMP_SEGURADORAS segment, prefixed with "..\".
                            // For "D:\a\<segment>\b", pathMsgErro becomes "..\<segment>\b".
                            this.pathMsgErro = @"..\" + this._path.Substring(this._path.IndexOf(Constantes.CWB.vPATH_IMP_SEGURADORAS), this._path.Length - this._path.IndexOf(Constantes.CWB.vPATH_IMP_SEGURADORAS));
                        }
                    }
                    else
                    {
                        throw new Exception("Informe um caminho dos arquivos de importação de proposta válido.");
                    }
                }
                catch
                {
                    throw new Exception("Não foi possível verificar se o diretório dos arquivos existe.");
                }
            }
            else
            {
                throw new Exception("Informe o caminho dos arquivos de importação de proposta.");
            }
            this._subpastaSeguradoraPathEDIWEB = subpastaSeguradoraPathEDIWEB;
            // A null broker is accepted only when the EDIWEB dictionary has entries. With an empty
            // dictionary the import stops with "Informe um corretor."
            if (corretor != null)
            {
                this._corretor = corretor;
                this.corretor = this._corretor.CodigoInterno;
                this.cor_codigo = this._corretor.Codigo;
            }
            else if (_dicCodigoEdiweb_ParCorretorFilial.Count == 0)
            {
                throw new Exception("Informe um corretor.");
            }
            // The branch follows the same rule as the broker: null is allowed only when the EDIWEB
            // dictionary has entries.
            if (filial != null)
            {
                this._filial = filial;
                this.filial = this._filial.CodigoInterno;
            }
            else if (_dicCodigoEdiweb_ParCorretorFilial.Count == 0)
            {
                throw new Exception("Informe uma filial.");
            }

            try
            {
                // The year is taken from the local clock at the moment the import starts, as four
                // digits.
                this.ano = System.DateTime.Now.ToString("yyyy");


                bool valid;

                #region carregar CodigoInterno_ramo
                try
                {
                    this.conn = new SqlConnection(this._ConenctionString);
                    // Reads the internal branch key for branch code '31'. The result of Read() is
                    // ignored, so if no row exists, the column indexer throws. The catch below
                    // wraps that error with the branch message.
                    this.cmdConsultaCampos = new SqlCommand("Select ramo from ramos where ram_codigo='31'", this.conn);
                    using (this.cmdConsultaCampos)
                    {
                        if (this.conn.State == System.Data.ConnectionState.Closed)
                            this.conn.Open();
                        this.drConsultaCampos = cmdConsultaCampos.ExecuteReader();

                        drConsultaCampos.Read();

                        ramo = (int)(drConsultaCampos["ramo"]);

                        drConsultaCampos.Close();

                        if (this.conn.State == System.Data.ConnectionState.Open)
                            this.conn.Close();
                    }
                }
                catch (Exception ex)
                {
                    throw (new Exception("Nao foi possivel buscar o codigo do Ramo. Erro: " + ex.Message));
                }
                finally
                {
                    // The connection is disposed even when the query fails, so the next block must
                    // create a new one.
                    this.conn.Dispose();
                }

               
                // RAMO_AUTO keeps the same key as ramo, which was loaded just above.
                this.RAMO_AUTO = ramo;

                #endregion

                #region Checar Coberturas Padrao
                try
                {
                    // A new connection is passed, together with the current transacao, to every
                    // default-coverage check.
                    this.conn = new SqlConnection(this._ConenctionString);
                    cTelveTro fn = new cTelveTro();
                    // Each call checks one default coverage code against its sub-branch (31, 53 or
                    // 81). The first false stops the import with a plain false, without logging an
                    // error.
                    if (!fn.Checa_Coberturas_Padrao(1, ImportacaoProposta.sub_ramo_31, this.ramo,
                         this.cob_seq, this.ramoaux, this.conn, this.transacao)) return false;

                    if (!fn.Checa_Coberturas_Padrao(331, ImportacaoProposta.sub_ramo_31, this.ramo,
                         this.cob_seq, this.ramoaux, this.conn, this.transacao)) return false;

                    if (!fn.Checa_Coberturas_Padrao(332, ImportacaoProposta.sub_ramo_31, this.ramo,
                         this.cob_seq, this.ramoaux, this.conn, this.transacao)) return false;

                    if (!fn.Checa_Coberturas_Padrao(333, ImportacaoProposta.sub_ramo_31, this.ramo,
                         this.cob_seq, this.ramoaux, this.conn, this.transacao)) return false;

                    if (!fn.Checa_Coberturas_Padrao(334, ImportacaoProposta.sub_ramo_53, this.ramo,
                         this.cob_seq, this.ramoaux, this.conn, this.transacao)) return false;

                    if (!fn.Checa_Coberturas_Padrao(335, ImportacaoProposta.sub_ramo_53, this.ramo,
                         this.cob_seq, this.ramoaux, this.conn, this.transacao)) return false;

                    if (!fn.Checa_Coberturas_Padrao(336, ImportacaoProposta.sub_ramo_81, this.ramo,
                         this.cob_seq, this.ramoaux, this.conn, this.transacao)) return false;

                    if (!fn.Checa_Coberturas_Padrao(337, ImportacaoProposta.sub_ramo_81, this.ramo,
                         this.cob_seq, this.ramoaux, this.conn, this.transacao)) return false;

                    if (!fn.Checa_Coberturas_Padrao(341, ImportacaoProposta.sub_ramo_31, this.ramo,
                        this.cob_seq, this.ramoaux, this.conn, this.transacao)) return false;


                }
                catch (Exception ex)
                {
                    throw (new Exception("Nao foi possivel checar a Cobertura Padrao. Erro: " + ex.Message));
                }
                finally
                {
                    this.conn.Dispose();
                }
               #endregion


                // salvando as configurações da máquina, trocando-as... 
                if (this._applicationType == "F") Cursor.Current = Cursors.WaitCursor;
                try
                {
                    // Process regional settings are switched before any file is read, so parsing
                    // during the search uses the date format and separators given here. The
                    // finally block below puts them back.
                    cTelveTro.alterarConfguracoesRegionais("dd/MM/yyyy", ",", "/", ".");
                }
                catch
                {
                    throw (new Exception("Erro ao alterar as Configuracoes Regionais"));
                }

               
                // On the cloud setup the EDIWEB codes are read again from a new CControles instead
                // of the ones passed in.
                if (this._EhCloudMELDAREL)
                {
                    
                    CControles cb = new CControles(this._ConenctionString);
                    codigoEDIWEB = cb.getCodigosEDIWEB();
                    string cEDIWEB = "";
                    if (codigoEDIWEB.Count > 0)
                    {
                        cEDIWEB = (string.Join("_", codigoEDIWEB) + @"_");
                        this.pathEdiwebCloudMELDAREL = CEdiweb.consultaPathEDIWEB(_seguradora.Susep) + CEdiweb.consultaSubPastaEDIWEBporSeguradora(_seguradora.Susep);
                        // A blank second mask falls back to the main mask before the prefix is
                        // added.
                        if (this._MascaraArquivos2 == null || this._MascaraArquivos2.Trim().Equals(""))
                        {
                            this._MascaraArquivos2 = this._MascaraArquivos;
                        }
                    }
                    else
                    {
                        // Without codes, path2 simply mirrors the import folder.
                        this.path2 = this._path;
                    }
                    if (codigoEDIWEB.Count > 0)
                    {
                        this._MascaraArquivos2 = cEDIWEB + this._MascaraArquivos2;
                    }
                }
                else
                {
                    this.path2 = this._path;
                }
                try
                {
                    // The search runs with both masks. valid is set only if the search returns
                    // without throwing.
                    ProcuraArquivos_MULTICODIGOS_EDIWEB(this.Seguradora, this._path, this.MascaraArquivos, "", this._MascaraArquivos2);
                    valid = true;
                }
                finally
                {
                    // The restore runs whether the search succeeds or fails. If the restore itself
                    // throws, its message replaces the search error and reaches the outer catch.
                    try
                    {
                        cTelveTro.restaurarConfiguracoesRegionais();
                        if (this._applicationType == "F") Cursor.Current = Cursors.Default;
                    }
                    catch
                    {
                        throw (new Exception("Erro ao restaurar as Configuracoes Regionais"));
                    }
                }
                return valid;
            }
            catch (Exception ex)
            {
                // Every failure after the early validations ends here. The message is logged into
                // dsDataset and the method reports false instead of throwing.
                registrarErro(this.dsDataset, ex.Message, "");
                return false;
            }
        }
                
        /// <summary>
        /// Base hook for insurer subclasses. With no override, conversion always reports success.
        /// </summary>
        public virtual bool converterArquivos()
        {
            return true;
        }

        /// <summary>
        /// Subclasses must override this. Calling the base version always throws.
        /// </summary>
        protected virtual Boolean abrirArquivo(string nomeArquivo)
        {

            throw new Exception("Este método deve ser reescrito nos descendentes (especializações das seguradoras).");

        }
        /// <summary>
        /// By default reading reports failure, so an insurer without an override never gets its
        /// data read.
        /// </summary>
        protected virtual bool lerArquivo(string nomeArquivo)
        {

            return false;

        }

        /// <summary>
        /// Saves the client first, then the policy. The proposal update runs only if both succeed,
        /// and its result is not used. The returned text is fixed.
        /// </summary>
        protected virtual string gravarBD()
        {
            if (this.Salvar_Cliente_BD() && this.Salvar_Apolice_BD())
                this.Atualizar_Proposta_BD();

            return "PAI Método - Gravar BD";
        }

        /// <summary>
        /// Base version only returns a fixed text and closes nothing.
        /// </summary>
        protected virtual string fecharArquivo()
        {

            return "PAI Método - FecharArquivo";

        }
        #endregion

        #region Salvar informações no DATASET

        
        /// <summary>
        /// The client is inserted first. A failure there skips the contacts and returns false.
        /// </summary>
        private Boolean Salvar_Cliente_BD()
        {
            if (!this.Insere_Cliente_BD()) return false;
            // Contacts are inserted one by one by row index only when both tem_cpf_cnpj and
            // tem_fantasia are false. The return value of each insert is not checked.
            if (!tem_cpf_cnpj && !tem_fantasia && dsDataset.Tables["dtCliContatos"].Rows.Count > 0)
            {
                for (int i = 0; i < dsDataset.Tables["dtCliContatos"].Rows.Count; i++)
                {
                    this.Insere_Contato_Cliente_BD(i, false);
                }
            }
            return true;
        }

        /*
         * esse metódo pega as informações capturadas dos arquivos de importação 
         * (todas as tabelas, capa, item, cobertura...) e inclui na base de dados
         * */
        protected Boolean Salvar_Apolice_BD()
        {
            // The policy header must exist before any item, since every item insert below depends
            // on it.
            if (!this.IncluiApolice_BD()) return false;
            // i is the item's position in dtItem. It is used to pick the matching TPL and
            // complement rows by position, so those tables must follow the same row order.
            int i = 0;
            foreach (System.Data.DataRow dr in dsDataset.Tables["dtItem"].Rows)
            {
                if (!this.IncluiItens_BD(dr)) return false;
                if (!this.IncluiTPL_1_BD(i)) return false;
                // Complements are written only when the complement table has rows. Otherwise items
                // are saved without them.
                if (dsDataset.Tables["dtComplemento"].Rows.Count > 0)
                {
                    if (!this.IncluiComplemento_BD(i)) return false;

                }

                foreach (System.Data.DataRow drCob in dsDataset.Tables["dtCoberturas"].Rows)
                {
                    // Coverages are linked to the current item by comparing num_item as text.
                    if (drCob["num_item"].ToString().Equals(dr["num_item"].ToString()))
                    {
                        Boolean valida_cob_generica;
                        int n = -1;

                        valida_cob_generica = false;
                        // Only coverages with CobSeq "-1", which have no mapped sequence, can be
                        // marked generic. This applies just to the two insurers whose Susep codes
                        // are checked below.
                        if (drCob["CobSeq"].ToString().Equals("-1"))
                        {
                            if (this._seguradora.Susep == Constantes.CWB.imp_SEG_COD_SUSEP_VELBEREL ||
                                this._seguradora.Susep == Constantes.CWB.imp_SEG_COD_SUSEP_ITAU)
                            {
                                string outrasCoberturas = drCob["descricao"].ToString();
                                int largString = outrasCoberturas.Length;
                                if (largString > 20) largString = 20;

                                // Every coverage row in the table is scanned, not only those of
                                // the current item, comparing the first 20 characters of the
                                // description.
                                foreach (System.Data.DataRow drCobBuscaQtd in dsDataset.Tables["dtCoberturas"].Rows)
                                {
                                    int lg = drCobBuscaQtd["descricao"].ToString().Length;
                                    if (lg > 20) lg = 20;
                                    if (drCobBuscaQtd["descricao"].ToString().Substring(0, lg) == outrasCoberturas.Substring(0, largString)) n++;
                                }
                            }
                        }

                        // n starts at -1 and the row matches itself, so n >= 1 means at least one
                        // other row shares the prefix. Two rows "Outras coberturas - vidros" and
                        // "Outras coberturas - farol" both truncate to "Outras coberturas - ",
                        // giving n = 1 and a generic coverage.
                        valida_cob_generica = ((n >= 1));
                        if (!this.IncluiCoberturas_BD(drCob, valida_cob_generica)) return false;
                    }
                }

                // The item is updated only after all its coverages are in, using the same position
                // index.
                if (!this.AtualizaItens_BD(dr, i)) return false;

                i++;
            }

            return true;
        }

        /// <summary>
        /// Adds a premium difference to coverage 1 of item 1 of the current proposal. It runs on
        /// the caller's open conn and transacao.
        /// </summary>
        private bool gravar_Diferenca_Premio_Liquido(double argDifPremio)
        {
            // The proposal number is quoted into the SQL with cTelveTro.QuotedStr. The query only
            // checks whether coverage sequence 1 exists on item 1.
            this.cmdConsultaCampos = new SqlCommand("select apoeitcob_premio from apoeit_coberturas where apoe_num_proposta = "
                                     + cTelveTro.QuotedStr(this.apoe_num_proposta)
                                     + " and apoeit_sequencial = 1 "
                                     + " and cob_sequencial = 1 ", this.conn);

            try
            {
                this.cmdConsultaCampos.Connection = this.conn;
                this.cmdConsultaCampos.Transaction = this.transacao;
                this.drConsultaCampos = this.cmdConsultaCampos.ExecuteReader();

                if (this.drConsultaCampos.HasRows)
                {
                    this.drConsultaCampos.Read();
                    double dblPremio = double.Parse(this.drConsultaCampos["apoeitcob_premio"].ToString());

                    // The comma is replaced with a dot so the amount is valid SQL when the culture
                    // uses a decimal comma. For example, 12,5 becomes 12.5 and is added to the
                    // stored premium.
                    this.cmdInsereCampos = new SqlCommand("update apoeit_coberturas set apoeitcob_premio = apoeitcob_premio + "
                                     + argDifPremio.ToString().Replace(",", ".")
                                     + " where apoe_num_proposta = "
                                     + cTelveTro.QuotedStr(this.apoe_num_proposta)
                                     + " and apoeit_sequencial = 1 "
                                     + " and cob_sequencial = 1 ", this.conn);
                    try
                    {
                        this.cmdInsereCampos.Connection = this.conn;
                        this.cmdInsereCampos.Transaction = this.transacao;

                        cmdInsereCampos.ExecuteNonQuery();
                    }
                    finally
                    {
                        this.cmdInsereCampos.Dispose();
                    }
                }
                else
                {
                    //Nao existe cobertura nesse item, entao insere cob otros generico pra fzr o acerto do premio
                    this.cmdInsereCampos = new SqlCommand(
                       "insert into apoeit_coberturas (apoe_num_proposta, apoeit_sequencial, apoeitcob_is, cob_sequencial, "
                     + "apoeitcob_premio, apoeitcob_franquia, apoeitcob_obs, apoeitcob_bonus_perc, "
                     + "apoeitcob_bonus_anos, apoeitcob_excluida, apoeitcob_perc_franquia) values ("
                     + cTelveTro.QuotedStr(this.apoe_num_proposta) + ", 1, 0, 1, " + argDifPremio.ToString().Replace(",", ".") + ", 0, '', 0, 0, 'N', 0)", this.conn);
                    try
                    {
                        this.cmdInsereCampos.Connection = this.conn;
                        this.cmdInsereCampos.Transaction = this.transacao;

                        cmdInsereCampos.ExecuteNonQuery();
                    }
                    finally
                    {
                        this.cmdInsereCampos.Dispose();
                    }
                }

                // Atualiza o prêmio liquido do ITEM 1, para o novo valor (vlr liq que vem no arquivo + difPremio)
                this.cmdInsereCampos = new SqlCommand("UPDATE APOLICE_ELEM_ITENS SET APOEIT_IDX_PREMIO = APOEIT_IDX_PREMIO + "
                                     + argDifPremio.ToString().Replace(",", ".")
                                     + " where apoe_num_proposta = "
                                     + cTelveTro.QuotedStr(this.apoe_num_proposta)
                                     + " and apoeit_sequencial = 1 ", this.conn);
                try
                {
                    this.cmdInsereCampos.Connection = this.conn;
                    this.cmdInsereCampos.Transaction = this.transacao;

                    cmdInsereCampos.ExecuteNonQuery();
                }
                finally
                {
                    this.cmdInsereCampos.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Any SQL failure is rethrown with the adjustment context. The reader and command
                // are closed in finally whatever happens.
                throw (new Exception("Não foi possível gravar a diferença de prêmio na cobertura outros-genérico. "
                                        + "Erro: " + ex.Message));
            }
            finally
            {
                cTelveTro.fecharDataObjects(this.drConsultaCampos, this.cmdConsultaCampos);
            }

            return true;
        }

        /// <summary>
        /// Writes everything that depends on the saved policy, in a fixed order: commissions,
        /// installments, entries, closing of the policy header, internal notes, then producers and
        /// TEx data. The first false stops the sequence.
        /// </summary>
        private bool Atualizar_Proposta_BD()
        {
            string sComplemEnvio, sNomearquivo;

            CControles winbonus;

            try
            {                                               
                // The return value of AtualizaApolice_BD is not checked, unlike the steps that
                // follow.
                this.AtualizaApolice_BD();

                if (!this.Inclui_ComissCorretor_BD()) return false;

                if (!this.Inclui_ComissCorretorPerc_BD()) return false;

                // Assistant-manager producer commissions are added only for one specific brokerage
                // CNPJ/CPF, compared with its punctuation removed, and only for Liberty, Mapfre
                // and Alvavik.
                if (_configuracoesWinBonus != null && _configuracoesWinBonus.getCNPJouCPF().Replace("-", "").Replace("/", "").Replace(".", "").Equals(Constantes.CWB.cnpj_cpf_EVTENEX))
                {
                    if (_seguradora.Susep.Equals(Constantes.CWB.imp_SEG_COD_SUSEP_LIBERTY) ||
                            _seguradora.Susep.Equals(Constantes.CWB.imp_SEG_COD_SUSEP_MAPFRE) ||
                            _seguradora.Susep.Equals(Constantes.CWB.imp_SEG_COD_SUSEP_ALVAVIK)
                        )
                    {
                        // Both steps receive produtorTipoCorretorAssessoria. The second runs only
                        // if the first succeeds.
                        if (!this.Inclui_ComissProdutor_AssessoriaGerenteDoCorretor_BD(produtorTipoCorretorAssessoria)) return false;

                        if (!this.Inclui_ComissProdutorPerc_AssessoriaGerenteDoCorretor_BD(produtorTipoCorretorAssessoria)) return false;
                    }

                }
                // With no installment rows from the insurer, installments are generated. Otherwise
                // the rows from the file are saved as given.
                if (dsDataset.Tables["dtParcelas"].Rows.Count == 0)
                {
                    if (!this.ApoliceElemParcelas_BD()) return false;
                }
                else
                {
                    // seguradora retornou o arquivo de parcelas...
                    if (!this.ApoliceElemParcelasTodas_BD()) return false;
                }

                if (!this.IncluiLancamentos_BD()) return false;
                // The policy header is finalized only after installments and entries are in.
                if (!this.Finaliza_Capa_Apolice_BD()) return false;

                #region insere o interno na Proposta Aceita
                sComplemEnvio = "";
                sNomearquivo = "";
                // For TEx imports the note says the proposal came from the multi-calculation. When
                // proposals are imported as drafts, it also shows the send date from the first
                // header row, formatted dd/MM/yyyy. Other imports record the source file name
                // instead.
                if (EhImportacaoTEx)
                {
                    sComplemEnvio = " a partir do MultiCálculo";
                    winbonus = new CControles(this.conn.ConnectionString);
                    if (winbonus.ImportaComoRascunho())
                        sComplemEnvio = sComplemEnvio + " (Data do Envio da Proposta: " + Convert.ToDateTime(dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_dt_envio"]).ToString("dd/MM/yyyy") + ")";
                }
                else
                {
                    // guarda o nome do arquivo para gravar na importação...
                    sNomearquivo = dsDataset.Tables["dtCapaApolice"].Rows[0]["nome_arquivo_importacao"].ToString();
                }

                // The note reads "Proposta de Apólice <insurer> Nº <insurer number> importada
                // automaticamente", followed by the suffix and, on a new line, the file name. It
                // is created with true, while the free-text note below uses false.
                if (!this.GerarInterno(this.apoe_num_proposta, "Proposta de Apólice " + this.Seguradora.Fantasia + 
                    " Nº " + dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_num_seg"].ToString() + " importada automaticamente" + sComplemEnvio + ".\n" + sNomearquivo
                    , true))
                    return false;

                // The extra internal note is written only when int_obs_interno holds text.
                if (!string.IsNullOrEmpty(this.int_obs_interno))
                {
                    if (!this.GerarInterno(this.apoe_num_proposta, this.int_obs_interno, false)) 
                        return false;
                }
                #endregion
                // produtores e comisões

                if (!Insere_Produtor_BD()) return false;
                // The producer is inserted before it is associated, and both come before the TEx
                // data and its attachments are written.
                if (!Associa_Produtor_BD()) return false;
                if (!Insere_Dados_TEx_BD(true)) return false;
                if (!Insere_Dados_Anexos_TEx_BD()) return false;

            }
            catch (Exception ex)
            {
                // The error is logged with the client's name and the first client row's CPF/CNPJ,
                // then rethrown. Callers of gravarBD therefore see the exception instead of a
                // false result.
                registrarErro(this.dsDataset, "Atualizar Proposta BD " + this.nome + " (" + dsDataset.Tables["dtClientes"].Rows[0]["cpf_cnpj"].ToString() + "). ", ex.Message);
                throw (new Exception("Atualizar Proposta BD - " + ex.Message));
            }

            return true;
        }
        #endregion

    }
}
