/*
 * Finds proposal import files in one or more folders and imports the proposals they contain into
 * the database. ProcuraArquivos builds the this.arquivos list from masks and/or extension lists,
 * and ProcuraArquivos_MULTICODIGOS_EDIWEB builds it from the insurer's own mask, extension and
 * folder settings. Both then walk the list: each file is opened, and for each proposal it is read,
 * the client is saved in one transaction, and, if no matching proposal or chassis exists, the
 * policy and proposal are saved in a second transaction. Per-file tallies feed run totals held in
 * instance fields. A file with no errors is then removed from the import folder. The helpers
 * filter paths by extension list and turn an insurer code into a display name for warnings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Meldarel.Lib;

using System.IO;


namespace ImportacaoProposta
{
    public partial class ImportacaoProposta
    {
        /// <summary>
        /// Collects file paths into this.arquivos and imports each one. The optional second folder
        /// and mask only count when both are non-blank; blank defaults skip them in the mask
        /// search.
        /// </summary>
        private void ProcuraArquivos(String PathArquivos, String MascaraArquivos, String PathArquivos2 = "", String MascaraArquivos2 = "")
        {
            // Holds three meanings in turn: the number of files found (set just before the early
            // return), then, after being zeroed, the number of proposals whose read succeeded.
            int qtd_arquivos = 0;


            #region Após realizar a procura

            // Any failure while listing files, such as a missing folder, surfaces only as the
            // generic message in the catch below, with the original exception not attached.
            try
            {

                String[] auxQtdArquivosPorMascaras;
                String[] _1_arquivos;
                String[] _2_arquivos;


                // Start as empty arrays so the length sums and CopyTo calls below work when a
                // search is skipped.
                auxQtdArquivosPorMascaras = new String[0];
                _1_arquivos = new String[0];
                _2_arquivos = new String[0];


                // Mask search: the first folder is always searched; the second only when its path
                // and mask are both non-blank after trimming.
                if (_ProcuraArquivoPorMascara)
                {


                    //recuperar diretorio de arquivos de importação


                    _1_arquivos = Directory.GetFiles(PathArquivos, MascaraArquivos, SearchOption.TopDirectoryOnly);

                    // With the default "" arguments this test fails, so _2_arquivos stays empty
                    // and the combined array holds only the first folder's files.
                    if ((!PathArquivos2.Trim().Equals("")) && (!MascaraArquivos2.Trim().Equals("")))
                    {
                        _2_arquivos = Directory.GetFiles(PathArquivos2, MascaraArquivos2, SearchOption.TopDirectoryOnly);
                    }

                    // Joins both results: with 3 files in the first folder and 2 in the second,
                    // the array has length 5 and the second list starts at offset 3.
                    auxQtdArquivosPorMascaras = new String[_1_arquivos.Length + _2_arquivos.Length];
                    _1_arquivos.CopyTo(auxQtdArquivosPorMascaras, 0);
                    _2_arquivos.CopyTo(auxQtdArquivosPorMascaras, _1_arquivos.Length);

                }

                // se busca pela extensão do arquivo, combina tudo como nova lista de arquivos retornados ate agora (1,2)
                if (_ProcuraArquivoPorExtensao)
                {
                    int i = 0;


                    //busca o arquivo no diretorio

                    #region _ProcurarPorMascaraEextensao
                    // para seguradoras que contém mascara de arquivo e lista de extensões, é feita a busca por mascara filtrada pela lista de extensões.

                    if (_ProcurarPorMascaraEextensao) // verifica se tem conjunto de mascara pelas extensões.
                    {

                        // Lists for the first (up) and second (down) folder results after
                        // extension filtering.
                        List<String> files_up_ende_aux;
                        List<String> files_down_ende_aux;

                        files_up_ende_aux = new List<String>();
                        files_down_ende_aux = new List<String>();

                        // This branch runs its own mask search again rather than reusing the
                        // arrays from the mask search above. Paths are upper-cased before
                        // EndsWith, so matches happen only when the extension fields are stored in
                        // upper case.
                        _1_arquivos = Directory.GetFiles(PathArquivos, MascaraArquivos, SearchOption.TopDirectoryOnly);
                        files_up_ende_aux = _1_arquivos.Where<String>(argFile =>
                                              argFile.ToUpper().EndsWith(_ExtensaoArquivo1) ||
                                              argFile.ToUpper().EndsWith(_ExtensaoArquivo2) ||
                                              argFile.ToUpper().EndsWith(_ExtensaoArquivo3))
                                                .ToList<String>();

                        // The Where above lets every file through when any extension field is "",
                        // since EndsWith("") is always true. This loop keeps only files ending
                        // with a non-empty extension. With "XML", "", "": every file passes the
                        // Where, and here all but the .XML ones are removed.
                        for (int index = 0; index < files_up_ende_aux.Count; index++)
                        {
                            if (!_ExtensaoArquivo1.Equals("") && files_up_ende_aux[index].ToUpper().EndsWith(_ExtensaoArquivo1))
                                continue;
                            if (!_ExtensaoArquivo2.Equals("") && files_up_ende_aux[index].ToUpper().EndsWith(_ExtensaoArquivo2))
                                continue;
                            if (!_ExtensaoArquivo3.Equals("") && files_up_ende_aux[index].ToUpper().EndsWith(_ExtensaoArquivo3))
                                continue;

                            // Decrementing index after RemoveAt makes the next pass look at the
                            // item that slid into this slot, so no entry is skipped.
                            files_up_ende_aux.RemoveAt(index);
                            index--;
                        }




                        // Same filtering for the second folder. Unlike the mask search above, this
                        // call does not check whether PathArquivos2 or MascaraArquivos2 is blank.
                        _2_arquivos = Directory.GetFiles(PathArquivos2, MascaraArquivos2, SearchOption.TopDirectoryOnly);
                        files_down_ende_aux = _2_arquivos.Where<String>(argFile =>
                                              argFile.ToUpper().EndsWith(_ExtensaoArquivo1) ||
                                              argFile.ToUpper().EndsWith(_ExtensaoArquivo2) ||
                                              argFile.ToUpper().EndsWith(_ExtensaoArquivo3))
                                                .ToList<String>();

                        for (int index = 0; index < files_down_ende_aux.Count; index++)
                        {
                            if (!_ExtensaoArquivo1.Equals("") && files_down_ende_aux[index].ToUpper().EndsWith(_ExtensaoArquivo1))
                                continue;
                            if (!_ExtensaoArquivo2.Equals("") && files_down_ende_aux[index].ToUpper().EndsWith(_ExtensaoArquivo2))
                                continue;
                            if (!_ExtensaoArquivo3.Equals("") && files_down_ende_aux[index].ToUpper().EndsWith(_ExtensaoArquivo3))
                                continue;

                            files_down_ende_aux.RemoveAt(index);
                            index--;
                        }

                        int erroQ = 0;
                        int erroE = 0;
                        // Positions in the live lists, kept apart from the foreach, which walks a
                        // ToList copy so that RemoveAt on the original does not break enumeration.
                        int i_up = 0;
                        int i_down = 0;

                        // Only for the insurer matching the AZUL constant, files for which
                        // VerificaMascaraArqSuspeito returns true are dropped from both lists.
                        // Both lists are checked against the first mask.
                        if (this._seguradora.Susep == Constantes.CWB.imp_SEG_COD_SUSEP_AZUL)
                        {
                            foreach (String arq in files_up_ende_aux.ToList<String>())
                            {

                                if (cTelveTro.VerificaMascaraArqSuspeito(arq, MascaraArquivos))
                                {
                                    // Remove then step back, so the increment below leaves i_up on
                                    // the same slot. For [a,b,c] with a removed: 0 goes to -1 and
                                    // back to 0, which is now b.
                                    files_up_ende_aux.RemoveAt(i_up);
                                    i_up--;
                                }
                                else erroQ++;

                                i_up++;

                            }

                            foreach (String arq in files_down_ende_aux.ToList<String>())
                            {

                                if (cTelveTro.VerificaMascaraArqSuspeito(arq, MascaraArquivos))
                                {
                                    files_down_ende_aux.RemoveAt(i_down);
                                    i_down--;
                                }
                                else erroE++;

                                i_down++;
                            }


                        }



                        // Room is kept for the mask-search results too; they are appended after
                        // this branch at the shared loop below.
                        this.arquivos = new String[auxQtdArquivosPorMascaras.Length + files_up_ende_aux.Count + files_down_ende_aux.Count];

                        // Order in this.arquivos: first-folder matches, then second-folder
                        // matches, then any mask-search results.
                        foreach (String item in files_up_ende_aux)
                        {
                            this.arquivos[qtd_arquivos] = item;
                            qtd_arquivos++;
                        }

                        foreach (String item in files_down_ende_aux)
                        {
                            this.arquivos[qtd_arquivos] = item;
                            qtd_arquivos++;
                        }
                    }
                    #endregion
                    else
                    {

                        #region Processo de busca sempre na mascara *.EXTENSAO_X

                        // Fallback when no mask is combined with the extensions: each non-empty
                        // extension becomes its own "*.EXT" search.
                        String[] _1_arquivos_extensao1;
                        String[] _1_arquivos_extensao2;
                        String[] _1_arquivos_extensao3;
                        String[] _2_arquivos_extensao1;
                        String[] _2_arquivos_extensao2;
                        String[] _2_arquivos_extensao3;

                        _1_arquivos_extensao1 = new String[0];
                        _1_arquivos_extensao2 = new String[0];
                        _1_arquivos_extensao3 = new String[0];
                        _2_arquivos_extensao1 = new String[0];
                        _2_arquivos_extensao2 = new String[0];
                        _2_arquivos_extensao3 = new String[0];

                        // The first extension is searched without a blank check. Extensions 2 and
                        // 3 are searched only when they are neither null nor "".
                        _1_arquivos_extensao1 = Directory.GetFiles(PathArquivos, "*." + this._ExtensaoArquivo1, SearchOption.TopDirectoryOnly);

                        if (_ExtensaoArquivo2 != null && !_ExtensaoArquivo2.Equals(""))
                        {
                            _1_arquivos_extensao2 = Directory.GetFiles(PathArquivos, "*." + this._ExtensaoArquivo2, SearchOption.TopDirectoryOnly);

                        }

                        if (_ExtensaoArquivo3 != null && !_ExtensaoArquivo3.Equals(""))
                        {
                            _1_arquivos_extensao3 = Directory.GetFiles(PathArquivos, "*." + this._ExtensaoArquivo3, SearchOption.TopDirectoryOnly);

                        }

                        // In the second folder, only file names that start with one of the
                        // codigoEDIWEB codes are taken. If the list is empty, nothing is read from
                        // the second folder.
                        if (codigoEDIWEB.Count > 0)
                        {


                            _2_arquivos_extensao1 = codigoEDIWEB.SelectMany(cod => Directory.GetFiles(PathArquivos2, cod + "*." + this._ExtensaoArquivo1, SearchOption.TopDirectoryOnly)).ToArray();

                            if (_ExtensaoArquivo2 != null && !_ExtensaoArquivo2.Equals(""))
                            {
                                _2_arquivos_extensao2 = codigoEDIWEB.SelectMany(cod => Directory.GetFiles(PathArquivos2, cod + "*." + this._ExtensaoArquivo2, SearchOption.TopDirectoryOnly)).ToArray();

                            }

                            if (_ExtensaoArquivo3 != null && !_ExtensaoArquivo3.Equals(""))
                            {
                                _2_arquivos_extensao3 = codigoEDIWEB.SelectMany(cod => Directory.GetFiles(PathArquivos2, cod + "*." + this._ExtensaoArquivo3, SearchOption.TopDirectoryOnly)).ToArray();

                            }

                        }

                        // Exact size of all seven sources, so qtd_arquivos indexes every slot with
                        // nothing left over.
                        this.arquivos = new String[
                                                    auxQtdArquivosPorMascaras.Length +
                                                    _1_arquivos_extensao1.Length +
                                                        _1_arquivos_extensao2.Length +
                                                        _2_arquivos_extensao1.Length +
                                                        _2_arquivos_extensao2.Length +
                                                        _1_arquivos_extensao3.Length +
                                                        _2_arquivos_extensao3.Length
                                                 ];
                        // Copy order is ext1 and ext2 from both folders, then ext3 from both
                        // folders. Changing the order changes the order in which files are
                        // imported.
                        foreach (String item in _1_arquivos_extensao1)
                        {
                            this.arquivos[qtd_arquivos] = item;
                            qtd_arquivos++;
                        }
                        foreach (String item in _1_arquivos_extensao2)
                        {
                            this.arquivos[qtd_arquivos] = item;
                            qtd_arquivos++;
                        }
                        foreach (String item in _2_arquivos_extensao1)
                        {
                            this.arquivos[qtd_arquivos] = item;
                            qtd_arquivos++;
                        }
                        foreach (String item in _2_arquivos_extensao2)
                        {
                            this.arquivos[qtd_arquivos] = item;
                            qtd_arquivos++;
                        }
                        foreach (String item in _1_arquivos_extensao3)
                        {
                            this.arquivos[qtd_arquivos] = item;
                            qtd_arquivos++;
                        }
                        foreach (String item in _2_arquivos_extensao3)
                        {
                            this.arquivos[qtd_arquivos] = item;
                            qtd_arquivos++;

                        }
                        #endregion
                    }

                    // Mask-search results go into the trailing slots sized for them in both
                    // branches above. They are empty unless _ProcuraArquivoPorMascara was set.
                    foreach (String item in auxQtdArquivosPorMascaras)
                    {
                        this.arquivos[qtd_arquivos] = item;
                        qtd_arquivos++;

                    }
                }
                else this.arquivos = auxQtdArquivosPorMascaras;
                #endregion

                // Without the extension search, this.arquivos is the mask array itself, so its
                // length gives the file count in both cases.
                qtd_arquivos = this.arquivos.Length;
            }
            catch
            {
                // Replaces any listing error with a fixed message that names only the first mask.
                throw new Exception("Erro ao ler os arquivos " + MascaraArquivos + ", contate a Exemplo Sistemas para maiores informações.");
            }
            // contProg starts at 1 and grows by one for each file fully processed. It is set
            // before the early return so a run with no files still resets it.
            this.contProg = 1;
            this.contArqErroTotal = 0;

            // No files found: the counters below keep their previous values.
            if (qtd_arquivos == 0) return;

            // qtd_arquivos is reused from here on as the count of proposals read successfully.
            qtd_arquivos = 0;

            // passará por todos os arquivos

            _QtdPropostasLidas = 0;
            _QtdPropostasNaoImportadas = 0;
            _QtdPropostasJaExiste = 0;
            _QtdPropostasImportadas = 0;
            // Each path is handled on its own. Per-file state (totalPropostas, contArqErro,
            // nome_arquivo) is overwritten at the top of every pass.
            for (int ef = 0; ef < this.arquivos.Length; ef++)
            {

                // totalPropostas is zeroed before the file is opened. Unless opening or reading
                // sets it, the proposal loop below makes no passes.
                this.totalPropostas = 0;
                this.contArqErro = 0;

                // nome_arquivo, the helper's result, is what gets opened, read and deleted. The
                // raw path is used only for the date check below.
                this.nome_arquivo = cTelveTro.protegerSqlInjection(this.arquivos[ef], "xml; txt");

                // This method never zeroes arquivosHoje; the EDIWEB variant zeroes it at its
                // start, so here it keeps adding across calls.
                var dataArquivoEhRecente = cTelveTro.dataArquivoEhRecente(this.arquivos[ef]);
                if (dataArquivoEhRecente == "hoje")
                {
                    arquivosHoje++;
                }


                // A file is processed when ValidadeDoArquivo accepts it or when its name contains
                // WSINT.TXT. The second test lets such files through whatever the first one
                // returns.
                if (
                        cTelveTro.ValidadeDoArquivo(this.nome_arquivo, 15)
                        || (this.nome_arquivo.ToUpper().Contains("WSINT.TXT"))

                    )
                {

                    // Files that fail to open are skipped silently: no error counter changes and
                    // nothing is deleted.
                    if (this.abrirArquivo(this.nome_arquivo))
                    {

                        try
                        {
                            // Per-file counters filled during the proposal loop and summed into
                            // the run totals after it.
                            indiceProposta = 0;
                            tot_arq_avisos_ja_importadas = 0;
                            tot_arq_antigos = 0;
                            _NaoSaoPropostasAuto = 0;
                            _NaoSaoArquivosImportacao = 0;
                            _PropostasImportadas = 0;

                            if (!UmaPropostaPorArquivo)
                            {
                                contArqErro = 0;
                            }

                            // One pass per proposal. Any exception inside a pass is logged by the
                            // catch below and the loop goes on to the next proposal.
                            for (int k = 0; k < totalPropostas; k++)
                            {
                                FlagPropostaJaExiste = false;

                                try
                                {

                                    // indiceProposta is incremented in the finally block on every pass. In
                                    // one-proposal-per-file mode, this stops the loop after the
                                    // first pass even if totalPropostas is larger.
                                    if ((this.UmaPropostaPorArquivo == true) && (indiceProposta == 1))
                                    {
                                        break;
                                    }

                                    // Each proposal gets fresh variables and a new connection. The
                                    // connection is disposed in the finally block only when
                                    // lerArquivo returns true.
                                    InicializarVariaveis();
                                    conn = new SqlConnection(_ConenctionString);

                                    // A failed read counts as a file error and no database work is
                                    // done for that proposal.
                                    if (this.lerArquivo(nome_arquivo))
                                    {

                                        try
                                        {

                                            if ((conn.State != ConnectionState.Open))
                                            {
                                                conn.Open();
                                            }


                                            // The client is saved and committed in its own
                                            // transaction. It stays saved even if the later policy
                                            // step rolls back.
                                            transacao = conn.BeginTransaction(IsolationLevel.ReadCommitted);
                                            #region "Processa transacao"
                                            try
                                            {

                                                Salvar_Cliente_BD();

                                                // The reader is closed before Commit so nothing is
                                                // still reading on this connection when the
                                                // transaction ends.
                                                if (!drConsultaCampos.IsClosed) { drConsultaCampos.Close(); }

                                                transacao.Commit();
                                            }
                                            catch (Exception err)
                                            {
                                                // Rolls back the client save, counts the error and
                                                // rethrows to the outer catch, which logs it. The
                                                // existence check and policy save are skipped for
                                                // this proposal.
                                                transacao.Rollback();
                                                contArqErro++;
                                                throw err;
                                            }
                                            finally
                                            {
                                                // The connection is closed between the two
                                                // transactions and reopened below, so the existence
                                                // check runs with no transaction open here.
                                                if (conn.State == ConnectionState.Open)
                                                    conn.Close();
                                            }
                                            #endregion



                                            // Policy and proposal are saved only when no matching
                                            // proposal or chassis is already stored. Otherwise
                                            // this pass ends after the client save.
                                            if (!ExistePropostaOuChassiCadastrado())
                                            {
                                                if ((conn.State != ConnectionState.Open))
                                                {
                                                    conn.Open();
                                                }
                                                // Second transaction, on the same connection object,
                                                // for the policy and proposal writes.
                                                transacao = conn.BeginTransaction(IsolationLevel.ReadCommitted);
                                                #region "Processa transacao"
                                                try
                                                {
                                                    // When VerificaVigencia fails, nothing is committed;
                                                    // closing the connection in finally rolls the
                                                    // pending transaction back, and the proposal counts
                                                    // as old.
                                                    if (VerificaVigencia())
                                                    {
                                                        // Short-circuit: if Salvar_Apolice_BD returns false,
                                                        // Atualizar_Proposta_BD is not called. Either false
                                                        // result rolls everything back through the catch.
                                                        if (!Salvar_Apolice_BD() || !Atualizar_Proposta_BD())
                                                        {
                                                            throw new Exception("Não foi possível gravar a proposta.");
                                                        }
                                                        transacao.Commit();
                                                        _PropostasImportadas++;
                                                    }
                                                    else
                                                    {
                                                        tot_arq_antigos++;
                                                    }

                                                }
                                                catch (Exception err)
                                                {
                                                    // Rollback and an error count. The exception goes on
                                                    // to be logged only in one-proposal-per-file mode
                                                    // outside TEx import; otherwise the failure is
                                                    // recorded only in contArqErro.
                                                    transacao.Rollback();
                                                    contArqErro++;
                                                    if ((this.UmaPropostaPorArquivo == true) && !this.EhImportacaoTEx)
                                                    {
                                                        throw err;
                                                    }

                                                }
                                                finally
                                                {
                                                    if (conn.State == ConnectionState.Open)
                                                        conn.Close();
                                                }
                                                #endregion

                                            }
                                        }
                                        finally
                                        {
                                            // Runs whether the transactions succeeded or not, so
                                            // each proposal's connection is released before the
                                            // next one is created.
                                            conn.Dispose();
                                        }
                                        // Counts proposals that were read, whatever happened to
                                        // their database writes.
                                        qtd_arquivos++;

                                    }
                                    else
                                    {
                                        contArqErro++;
                                    }

                                }
                                catch (Exception err)
                                {
                                    // Logs the failure and lets the loop continue with the next
                                    // proposal in the same file.
                                    registrarErro(dsDataset, "Não foi possível importar a proposta.", err.Message);
                                }
                                finally
                                {
                                    // Always runs, so the one-per-file break sees indiceProposta
                                    // == 1 after the first pass, and the dataset is emptied before
                                    // the next read.
                                    indiceProposta++;
                                    Esvazia_Dataset(dsDataset);
                                }

                            }
                            // Example: 10 proposals, 2 not auto, 5 imported, 1 already present, 1
                            // old. Read grows by 8 and not imported by 10-2-5-1-1 = 1.
                            _QtdPropostasLidas += totalPropostas - _NaoSaoPropostasAuto;
                            _QtdPropostasImportadas += _PropostasImportadas;
                            _QtdPropostasJaExiste += tot_arq_avisos_ja_importadas;
                            QtdPropostasAntiga += tot_arq_antigos;
                            _QtdPropostasNaoImportadas += totalPropostas - _NaoSaoPropostasAuto - _PropostasImportadas - tot_arq_avisos_ja_importadas - tot_arq_antigos;
                            // Assigned, not added: holds the current _SaoEndossos value rather
                            // than a sum over files.
                            _QtdEndossos = _SaoEndossos;
                            // In one-proposal-per-file mode, file errors are not added to the run
                            // total.
                            if (!UmaPropostaPorArquivo)
                            {
                                contArqErroTotal += contArqErro;
                            }

                            contProg++;
                        }
                        finally
                        {
                            // The file is always closed, even when an exception escapes. It is
                            // closed a second time right before deletion.
                            fecharArquivo();
                            // Deleted only when deletion is enabled and this file had no counted
                            // errors. In multi-proposal mode one failed proposal keeps the whole
                            // file.
                            if (this.ExcluirArquivo && contArqErro == 0)
                            {
                                fecharArquivo();

                                try
                                {
                                    // A failed delete is logged and does not stop the loop over
                                    // the remaining files.
                                    File.Delete(nome_arquivo);
                                }

                                catch (Exception ex)
                                {
                                    registrarErro(dsDataset, "Não foi possível excluir o Arquivo. Erro: ", ex.Message);
                                }
                            }
                        }
                    }
                }



            } // end for

        }


        /// <summary>
        /// Returns true for every name when the extension list is empty. Names without an extension
        /// return false. All others are checked by the overridable comparison.
        /// </summary>
        private bool arquivoEhDaExtensao(List<String> listaDeArquivos, String argNomeDoArquivo)
        {
            try
            {
                if (listaDeArquivos.Count > 0)
                {
                    // Path.GetExtension includes the dot, so "C:\in\A.xml" gives ".XML" after
                    // upper-casing. An empty result means the name has no extension.
                    if (!System.IO.Path.GetExtension((argNomeDoArquivo.ToUpper())).Equals(""))
                    {
                        return testarCriterioCompracaoExtensaoDoArquivoImportacaoProposta(listaDeArquivos, argNomeDoArquivo);
                    }
                    else return false;
                }
                else return true;
            }
            catch
            {
                // Any failure, such as a null name, is replaced by this message naming the file.
                throw new Exception("Não foi possível validar a extensão do arquivo '" + argNomeDoArquivo + "'.");
            }
        }


        /// <summary>
        /// Default comparison: exact, case-sensitive List.Contains on the upper-cased extension
        /// with its dot. List entries must look like ".XML" to match. Subclasses can replace the
        /// rule.
        /// </summary>
        protected virtual bool testarCriterioCompracaoExtensaoDoArquivoImportacaoProposta(List<String> listaDeArquivos, string argNomeDoArquivo)
        {
            if (!listaDeArquivos.Contains(System.IO.Path.GetExtension((argNomeDoArquivo.ToUpper()))))
            {
                return false;
            }
            else return true;
        }


        /// <summary>
        /// Collects files from the insurer's own settings and imports them like ProcuraArquivos,
        /// but also resolves broker/branch from EDIWEB codes and hands successful files to a
        /// move-or-delete helper instead of deleting them. The path and mask parameters play no
        /// part in the search.
        /// </summary>
        private void ProcuraArquivos_MULTICODIGOS_EDIWEB(CSeguradora seguradora, String PathArquivos, String MascaraArquivos, String PathArquivos2 = "", String MascaraArquivos2 = "")
        {
            // Zeroed once per call. Incremented for each file dated "hoje" and copied to
            // _ArquivosHoje after each processed file.
            arquivosHoje = 0;

            // Like qtd_arquivos above: first the number of files found, then, after being zeroed,
            // the number of proposals read.
            int erroQtd = 0;

            List<String> files = new List<string>();


            try
            {

                // Every configured mask is searched. A file matched by more than one mask is added
                // once per match.
                foreach (string item in seguradora.ListaMascarasArquivosImportacaoProposta)
                {
                    if (EhCloudMELDAREL == false)
                    {

                        // Non-cloud mode searches only CaminhoImportacaoProposta. Each path must
                        // pass the extension filter, and for the insurer matching the AZUL
                        // constant, VerificaMascaraArqSuspeito must return false for it.
                        foreach (var arquivo in Directory.GetFiles(seguradora.CaminhoImportacaoProposta, item, SearchOption.TopDirectoryOnly))
                        {
                            if (arquivoEhDaExtensao(seguradora.ListaExtensoesArquivosImportacaoProposta, arquivo.ToUpper()))
                            {
                                if (seguradora.Susep == Constantes.CWB.imp_SEG_COD_SUSEP_AZUL)
                                {
                                    if (cTelveTro.VerificaMascaraArqSuspeito(arquivo, item))
                                    {
                                        continue;
                                    }
                                }

                                files.Add(arquivo);
                            }
                        }
                    }
                    else
                    {
                        #region Caminho_cloud 

                        // Cloud mode searches the cloud folder with the same filters, then the
                        // EDIWEB folders below.
                        foreach (var arquivo in Directory.GetFiles(seguradora.PathImportacaoCloudMELDAREL_Nuvem, item, SearchOption.TopDirectoryOnly))
                        {
                            if (arquivoEhDaExtensao(seguradora.ListaExtensoesArquivosImportacaoProposta, arquivo.ToUpper()))
                            {
                                if (seguradora.Susep == Constantes.CWB.imp_SEG_COD_SUSEP_AZUL)
                                {
                                    if (cTelveTro.VerificaMascaraArqSuspeito(arquivo, item))
                                    {
                                        continue;
                                    }
                                }

                                files.Add(arquivo);
                            }
                        }


                        // Each EDIWEB code is combined with each EDIWEB folder and each mask, so
                        // files are searched for codes × folders × masks.
                        if (codigoEDIWEB.Count > 0)
                        {
                            foreach (String ediWebItem in codigoEDIWEB)
                            {
                                foreach (var caminho in seguradora.PathImportacaoEDIWEB_CloudMeldarel_Nuvem)
                                {
                                    // Pattern is code, "_", then the mask, with a doubled star
                                    // collapsed. Code "123456" and mask "*.XML" give
                                    // "123456_**.XML", then "123456_*.XML".
                                    foreach (var arquivo in Directory.GetFiles(caminho, (ediWebItem + "_*" + item).Replace("**", "*"), SearchOption.TopDirectoryOnly))
                                    {
                                        if (arquivoEhDaExtensao(seguradora.ListaExtensoesArquivosImportacaoProposta, arquivo.ToUpper()))
                                        {
                                            if (seguradora.Susep == Constantes.CWB.imp_SEG_COD_SUSEP_AZUL)
                                            {
                                                if (cTelveTro.VerificaMascaraArqSuspeito(arquivo, item))
                                                {
                                                    continue;
                                                }
                                            }

                                            files.Add(arquivo);
                                        }
                                    }



                                }


                            }
                        }
                        #endregion
                    }

                } // Fim loop foreach

                // Copies the gathered list into this.arquivos in the order found: mask by mask,
                // main folder before EDIWEB folders.
                int i = 0;
                this.arquivos = new String[files.Count];
                foreach (String arquivo in files)
                {
                    this.arquivos[i] = arquivo;
                    i++;
                }

                erroQtd = this.arquivos.Length;


            }
            catch
            {
                // Any listing or filtering failure is replaced by this message naming the insurer.
                throw new Exception("Erro ao ler os arquivos de importação de propostas da seguradora " + seguradora.Fantasia + ". Contate a Exemplo Sistemas para maiores informações.");

            }
            // Reset before the early return, as in ProcuraArquivos.
            this.contProg = 1;
            this.contArqErroTotal = 0;

            // Returns early only when no files were found and
            // ContArquivosDePropostaBaixadosAutomaticamente is zero. Otherwise the counters below
            // are zeroed even if the loop has no files to walk.
            if (erroQtd == 0)
            {
                if (seguradora.ContArquivosDePropostaBaixadosAutomaticamente == 0)
                    return;
            }

            erroQtd = 0;


            _QtdPropostasLidas = 0;
            _QtdPropostasNaoImportadas = 0;
            _QtdPropostasJaExiste = 0;
            _QtdPropostasImportadas = 0;
            // Unlike ProcuraArquivos, the endorsement count is also zeroed here, so _QtdEndossos
            // reflects only this call.
            _SaoEndossos = 0;

            // Called before the loop; the validity check reads NumeroDiasApagarArquivosImportacao
            // from the same settings object instead of the fixed 15 used in ProcuraArquivos.
            _configuracoesWinBonus.getNumeroDiasApagarArquivosImportacao();

            for (int ef = 0; ef < this.arquivos.Length; ef++)
            {

                this.totalPropostas = 0;
                this.contArqErro = 0;

                this.nome_arquivo = cTelveTro.protegerSqlInjection(this.arquivos[ef], "xml; txt");

                var dataArquivoEhRecente = cTelveTro.dataArquivoEhRecente(this.arquivos[ef]);
                if (dataArquivoEhRecente == "hoje")
                {
                    arquivosHoje++;
                }

                // Same acceptance rule as in ProcuraArquivos: either the validity check passes or
                // the name contains WSINT.TXT.
                if (cTelveTro.ValidadeDoArquivo(this.nome_arquivo, _configuracoesWinBonus.NumeroDiasApagarArquivosImportacao) || (this.nome_arquivo.ToUpper().Contains("WSINT.TXT")))
                {
                    // Both producer type fields are cleared for each file so values from the
                    // previous file don't carry over.
                    this.produtorTipoCorretorAssessoria = 0;
                    this.produtorTipoGerenteAssessoria = 0;
                    if (this.abrirArquivo(this.nome_arquivo))
                    {
                        #region Caso nao encontre os pares de EDIWEB [Corretor - Filial]
                        if (codigoEDIWEB != null)
                        {
                            if (codigoEDIWEB.Count > 0)
                            {
                                // Broker and branch are set from EDIWEB codes only under the
                                // one-branch-for-many-brokers setting and when the insurer code
                                // differs from the excluded SUSEP constant. Otherwise the current
                                // values stay.
                                if (_configuracoesWinBonus.ImportarAsPropostasApartirDoCadastroDe.Equals(Constantes.CWB.ImportarPropostasApartirDoCadastroDe.COD_UMA_FILIAL_PARA_VARIOS_CORRETORES))

                                {
                                    if (_seguradora.Susep != Constantes.CWB.imp_SEG_COD_SUSEP_SULAMERICA)
                                    {
                                        // With a single code, the first entry of the pair
                                        // dictionary gives broker and branch for every file.
                                        if (codigoEDIWEB.Count == 1)
                                        {
                                            _corretor = _dicCodigoEdiweb_ParCorretorFilial.First().Value.Corretor;

                                            corretor = _corretor.CodigoInterno;
                                            _filial = _dicCodigoEdiweb_ParCorretorFilial.First().Value.Filial;
                                            filial = _filial.CodigoInterno;


                                        }
                                        else
                                        {
                                            int codigoEDI = 0;
                                            // With several codes, the file name must start with a
                                            // six-digit code and "_". "123456_PROP.XML" gives
                                            // "123456_" and the key "123456". "12345_A.XML" fails
                                            // because its seventh character is "A".
                                            string codigoEDIWEBAux = System.IO.Path.GetFileName(nome_arquivo);
                                            if (codigoEDIWEBAux.Length >= 7) codigoEDIWEBAux = codigoEDIWEBAux.Substring(0, 7);

                                            if (codigoEDIWEBAux.Length == 7 && codigoEDIWEBAux.Substring(6, 1).Equals("_") && Int32.TryParse(codigoEDIWEBAux.Substring(0, 6), out codigoEDI))
                                            {
                                                try
                                                {
                                                    codigoEDIWEBAux = codigoEDIWEBAux.Substring(0, 6);
                                                    // A code missing from the dictionary throws here.
                                                    // The catch logs it and skips the file without
                                                    // processing it.
                                                    _corretor = _dicCodigoEdiweb_ParCorretorFilial[codigoEDIWEBAux].Corretor;

                                                    corretor = _corretor.CodigoInterno;
                                                    _filial = _dicCodigoEdiweb_ParCorretorFilial[codigoEDIWEBAux].Filial;
                                                    filial = _filial.CodigoInterno;
                                                }
                                                catch
                                                {
                                                    registrarErro(dsDataset, "Não foi possível determinar corretor/filial a partir do código ediweb '" + codigoEDIWEBAux + "' (prefixo nome do arquivo).", "");
                                                    continue;
                                                }
                                            }
                                            else
                                            {
                                                // Names shorter than 7 characters or without the
                                                // digits-and-underscore prefix are logged and
                                                // skipped the same way.
                                                registrarErro(dsDataset, "Não foi possível determinar corretor/filial a partir do código ediweb '" + codigoEDIWEBAux + "' (prefixo nome do arquivo).", "");
                                                continue;
                                            }



                                        }


                                    }
                                }
                            }
                        }
                        #endregion


                        #region Processamento
                        try
                        {
                            indiceProposta = 0;
                            tot_arq_avisos_ja_importadas = 0;
                            tot_arq_antigos = 0;
                            _NaoSaoPropostasAuto = 0;
                            _NaoSaoArquivosImportacao = 0;
                            _PropostasImportadas = 0;

                            if (!UmaPropostaPorArquivo)
                            {
                                contArqErro = 0;
                            }

                            // Same per-proposal flow as in ProcuraArquivos: read, client
                            // transaction, existence check, then the policy transaction gated by
                            // VerificaVigencia.
                            for (int k = 0; k < totalPropostas; k++)
                            {
                                FlagPropostaJaExiste = false;

                                try
                                {

                                    // indiceProposta goes up in the finally of every pass, so
                                    // one-per-file mode stops after the first pass.
                                    if (UmaPropostaPorArquivo == true && indiceProposta == 1)
                                    {
                                        break;
                                    }

                                    InicializarVariaveis();
                                    conn = new SqlConnection(_ConenctionString);

                                    if (this.lerArquivo(nome_arquivo)) // aqui é onde lê, extrai arquivo
                                    {
                                        try
                                        {
                                            // When the insurer has neither code nor name, a
                                            // warning is added and the proposal is still imported.
                                            // Since Nome is null here, the name comes from
                                            // getNomeSeguradoraBySusep.
                                            if (
                                                _seguradora.Codigo == null
                                                && _seguradora.Nome == null
                                            )
                                            {
                                                String key = "Seguradora Genérica";
                                                String nomeSeguradora;

                                                if (_seguradora.Nome == null || _seguradora.Nome == String.Empty)
                                                {
                                                    nomeSeguradora = this.getNomeSeguradoraBySusep(_seguradora.Susep);
                                                }
                                                else
                                                {
                                                    nomeSeguradora = _seguradora.Nome;
                                                }

                                                String value = "Seguradora " + nomeSeguradora + " (" + _seguradora.Susep + ") não cadastrada no sistema Winbônus. " +
                                                                        "Proposta importada como seguradora genérica.";
                                                alertas.Add(key: key, value: value);
                                            }
                                            if ((conn.State != ConnectionState.Open))
                                            {
                                                conn.Open();
                                            }
                                            transacao = conn.BeginTransaction(IsolationLevel.ReadCommitted);
                                            try
                                            {
                                                Salvar_Cliente_BD();

                                                // The reader is closed before Commit, as in
                                                // ProcuraArquivos.
                                                if (!drConsultaCampos.IsClosed) { drConsultaCampos.Close(); }

                                                transacao.Commit();
                                            }
                                            catch (Exception err)
                                            {
                                                transacao.Rollback();
                                                contArqErro++;
                                                throw err;
                                            }
                                            finally
                                            {
                                                if (conn.State == ConnectionState.Open)
                                                    conn.Close();
                                            }

                                            // Skipped when a matching proposal or chassis exists.
                                            // The client commit above stays in place.
                                            if (!ExistePropostaOuChassiCadastrado())
                                            {
                                                if ((conn.State != ConnectionState.Open))
                                                {
                                                    conn.Open();
                                                }
                                                transacao = conn.BeginTransaction(IsolationLevel.ReadCommitted);
                                                try
                                                {
                                                    // An old proposal is counted and its pending
                                                    // transaction is rolled back when the connection
                                                    // closes in finally.
                                                    if (VerificaVigencia())
                                                    {
                                                        if (!Salvar_Apolice_BD() || !Atualizar_Proposta_BD())
                                                        {
                                                            throw new Exception("Não foi possível gravar a proposta.");
                                                        }
                                                        transacao.Commit();
                                                        _PropostasImportadas++;
                                                    }
                                                    else
                                                    {
                                                        tot_arq_antigos++;
                                                    }

                                                }
                                                catch (Exception err)
                                                {
                                                    transacao.Rollback();
                                                    contArqErro++;
                                                    // Rethrown only in one-proposal-per-file mode
                                                    // outside TEx import. Otherwise the failure stays
                                                    // only in contArqErro.
                                                    if (UmaPropostaPorArquivo == true && !EhImportacaoTEx)
                                                    {
                                                        throw err;
                                                    }

                                                }
                                                finally
                                                {
                                                    if (conn.State == ConnectionState.Open)
                                                        conn.Close();
                                                }
                                            }
                                        }
                                        finally
                                        {
                                            // Releases each proposal's connection whether or not
                                            // the writes succeeded.
                                            conn.Dispose();
                                        }

                                        // Counts proposals read, whatever the outcome of the
                                        // writes.
                                        erroQtd++;

                                    }
                                    else
                                    {
                                        contArqErro++;
                                    }

                                }
                                catch (Exception err)
                                {
                                    // Logs and continues with the next proposal of the same file.
                                    registrarErro(dsDataset, "Não foi possível importar a proposta.", err.Message);
                                }
                                finally
                                {
                                    // Increments the index the one-per-file break relies on, and
                                    // empties the dataset before the next read.
                                    indiceProposta++;
                                    Esvazia_Dataset(dsDataset);
                                }

                            }
                            _QtdPropostasLidas += totalPropostas - _NaoSaoPropostasAuto;
                            _QtdPropostasImportadas += _PropostasImportadas;
                            _QtdPropostasJaExiste += tot_arq_avisos_ja_importadas;

                            // Same value as the single formula in ProcuraArquivos; the zero checks
                            // don't change it. With 10, 2, 5, 1 and 1, aux goes 10→8→3→2→1.
                            var aux = totalPropostas;

                            if (_NaoSaoPropostasAuto != 0)
                                aux -= _NaoSaoPropostasAuto;

                            if (_PropostasImportadas != 0)
                                aux -= _PropostasImportadas;

                            if (tot_arq_avisos_ja_importadas != 0)
                                aux -= tot_arq_avisos_ja_importadas;

                            if (tot_arq_antigos != 0)
                                aux -= tot_arq_antigos;

                            QtdPropostasAntiga += tot_arq_antigos;
                            _QtdPropostasNaoImportadas += aux;

                            // Assigned, not added, as in ProcuraArquivos; here _SaoEndossos was
                            // zeroed at the start of the call.
                            _QtdEndossos = _SaoEndossos;
                            if (!UmaPropostaPorArquivo)
                            {
                                contArqErroTotal += contArqErro;
                            }

                            // Copied after each processed file, so the public count is current
                            // even if a later file is skipped.
                            _ArquivosHoje = arquivosHoje;
                            contProg++;

                        }
                        finally
                        {
                            fecharArquivo();
                            // Runs only when the option is enabled and the file had no counted
                            // errors. The file is closed twice, as in ProcuraArquivos.
                            if (this.ExcluirArquivo && contArqErro == 0)
                            {
                                fecharArquivo();

                                try
                                {
                                    // Handles the file through the library helper rather than
                                    // File.Delete.
                                    Meldarel.Lib.cTelveTro.moverOuExcluirArquivoDeImportacaoParaSubpastaIMPORTADAS(nome_arquivo);
                                }

                                catch (Exception ex)
                                {
                                    // A failure is logged and the loop continues with the
                                    // remaining files.
                                    registrarErro(dsDataset, "Não foi possível mover o Arquivo. Erro: ", ex.Message);
                                }
                            }
                        }
                        #endregion
                    }
                }

            }
        }

        #region Demais métodos
        /// <summary>
        /// Turns a SUSEP code into the name used in the generic-insurer warning. The first equal
        /// constant wins, using string value equality.
        /// </summary>
        private string getNomeSeguradoraBySusep(String susep)
        {
            if (susep == Constantes.CWB.imp_SEG_COD_SUSEP_ALFA) return "Alfa";
            if (susep == Constantes.CWB.imp_SEG_COD_SUSEP_ALIRO) return "Aliro";
            if (susep == Constantes.CWB.imp_SEG_COD_SUSEP_ALLIANZ) return "Allianz";
            if (susep == Constantes.CWB.imp_SEG_COD_SUSEP_AZUL) return "Azul";
            if (susep == Constantes.CWB.imp_SEG_COD_SUSEP_BRADESCO) return "Bradesco";
            if (susep == Constantes.CWB.imp_SEG_COD_SUSEP_HDI) return "HDI";
            if (susep == Constantes.CWB.imp_SEG_COD_SUSEP_INDIANA) return "Indiana";
            if (susep == Constantes.CWB.imp_SEG_COD_SUSEP_ITAU) return "Itaú";
            if (susep == Constantes.CWB.imp_SEG_COD_SUSEP_LIBERTY) return "Liberty";
            if (susep == Constantes.CWB.imp_SEG_COD_SUSEP_MAPFRE) return "Mapfre";
            if (susep == Constantes.CWB.imp_SEG_COD_SUSEP_MARITIMA) return "Marítima";
            if (susep == Constantes.CWB.imp_SEG_COD_SUSEP_VELBEREL) return "VelbeRel";
            if (susep == Constantes.CWB.imp_SEG_COD_SUSEP_ROYAL) return "Royal";
            if (susep == Constantes.CWB.imp_SEG_COD_SUSEP_ALVAVIK) return "Alvavik";
            if (susep == Constantes.CWB.imp_SEG_COD_SUSEP_SULAMERICA) return "Sul América";
            if (susep == Constantes.CWB.imp_SEG_COD_SUSEP_TOKIOMARINE) return "Tokio Marine";
            if (susep == Constantes.CWB.imp_SEG_COD_SUSEP_UNIBANCO) return "Unibanco";
            // Unknown or null codes give "Indefinida", so the warning text is always complete.
            return "Indefinida";
        }
        #endregion
    }
}
