/*
 * Validates the header ("capa") and item data of an imported proposal, stages them as rows of the
 * in-memory dataset dsDataset, and checks the database for duplicates by insurer proposal number,
 * vehicle chassis and plate. Insere_Apolice_Dataset normalizes the insurer proposal number and can
 * call Existe_Proposta_Seg_Cadastrada to reject a proposal that is already stored. It then
 * reconciles the net premium with the item total, derives the IOF percentage and checks it against
 * the branch's percentage before adding the header row. The duplicate checks share the connection
 * conn: they open it when it is closed, close it when they finish, and bracket their work with
 * alterarConfguracoesRegionais and restaurarConfiguracoesRegionais. Atualiza_apolices_Dataset
 * reads row 0 of dtCapaApolice, so it needs Insere_Apolice_Dataset to have added that row first.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

using Meldarel.Lib;
using Meldarel.Lib.Constantes;
using ImportacaoProposta;
	
namespace ImportacaoProposta
{
	public partial class ImportacaoProposta
	{
/// <summary>
/// Returns false after recording the reason through registrarErro, or after an empty client table.
/// It returns true only after exactly one row has been added to dtCapaApolice.
/// </summary>
public bool Insere_Apolice_Dataset()
{
	try
	{
		//NOVO - QUANDO FOR HDI PERMITIR ENTRADA DE PROPOSTA SEM N° DE PROPOSTA DA SEGURADORA
		if ((Seguradora.Susep == Meldarel.Lib.Constantes.CWB.imp_SEG_COD_SUSEP_HDI)  && (apoe_num_seg == ""))
			//para permitir que não seja mais obrigatório informar no csv o Nr Proposta Seg 
		{
			// "0" is a placeholder so that, for the insurer matching this SUSEP constant, the
			// empty-number check below passes.
			apoe_num_seg = "0";
		}

		// For every other insurer an empty number stops the import here.
		if (apoe_num_seg == "")
		{
			registrarErro(dsDataset, "Não existe Número da Proposta Seguradora", "");
			return false;
		}
		
		if (apoe_num_seg.Length > 20)
		{
			// Keeps the last 20 characters. A 25-character number loses its first 5.
			apoe_num_seg = apoe_num_seg.Substring(apoe_num_seg.Length - 20); // Deixa apenas até 20 caracteres
		}
		
		if (_VerificaPropostaApoliceChassiCadastrado == true)
		{ 
            // _Critica_Cliente follows EhImportacaoTEx. It is passed as ArgCriticaCliente, so only
            // TEx imports also restrict the duplicate search by client document.
            if (EhImportacaoTEx == false)
            {
                _Critica_Cliente = false;
            }
            else
            {
                _Critica_Cliente = true;
            }
			
			// With no client row there is no CPF/CNPJ to pass on, so the method stops without
			// recording an error.
			if (dsDataset.Tables["dtClientes"].Rows.Count == 0)
				return false;


			// Searches type "A" documents without excluding a WB proposal. ArgInformaErro is
			// false, so a match comes back as true instead of an exception. Cancelled documents
			// count as duplicates only when CriticaCancelada is false.
			if (Existe_Proposta_Seg_Cadastrada(false, "", "A", ramo, seguradora, apoe_num_seg, apoe_vigencia_desde, 
              								   false, 0, true, dsDataset.Tables["dtClientes"].Rows[0]["cpf_cnpj"].ToString(), 
			                                   false, !CriticaCancelada, _Critica_Cliente))
			{
				string apoe_txt = "Proposta " + _seguradora.Fantasia + " nº " + apoe_num_seg + " já foi importada.";
				
				string apoe_ex  = "";
				// When each file holds one proposal and files are set for removal, the duplicate
				// file is closed and moved out so it is not picked up again. A failure only adds
				// text to the message.
				if (ExcluirArquivo == true && UmaPropostaPorArquivo == true)
				{
					fecharArquivo();
					
					try
					{
						cTelveTro.moverOuExcluirArquivoDeImportacaoParaSubpastaIMPORTADAS(nome_arquivo);
					}    
					catch (Exception x)
					{
						apoe_txt += " Não foi possível Mover/Excluir o Arquivo.";
						apoe_ex  =  x.Message;
					}						
				}
				
				// A TEx import still writes its TEx data for the duplicate, in its own
				// ReadCommitted transaction stored in the shared transacao field. If that write
				// fails, the method returns before the duplicate error is recorded.
				if (EhImportacaoTEx == true)
				{
					if (conn.State == ConnectionState.Closed)
						conn.Open();
					
					transacao = conn.BeginTransaction(IsolationLevel.ReadCommitted);
					
					if (!Insere_Dados_TEx_BD(false))
					{
						transacao.Rollback();
						return false;
					}
					else
						transacao.Commit();
					
					if (conn.State == ConnectionState.Open)
						conn.Close();
				}
				
				// Both markers are set before the error is recorded, as the IOF rejection below
				// also does.
				_Tipo_Erro_TEx = "A";
				registrarErro(dsDataset, apoe_txt, apoe_ex);
				_Auxiliador = "1";
				
				return false;
			}
		}
		
		DataRow dr;
		// The row is filled step by step but added to the table only at the end, so an early
		// return leaves dtCapaApolice unchanged.
		dr = dsDataset.Tables["dtCapaApolice"].NewRow();
		
		dr[CONST_FLD_SEGURADORA] = seguradora;
		dr["apoe_num_seg"] = apoe_num_seg;

		
// Compares the net premium from the XML with the sum of the item net premiums, both rounded to
// cents. The difference becomes an "OUTROS-GENERICO" coverage on item 1. Example: 1000.00 against
// 980.50 gives a coverage of 19.50.
if (Math.Round(xml_apoe_premio_liquido_orig, 2) != Math.Round(tot_premio_liq_itens, 2))
{
	int item_aux = 1;
	double aux = 0;
	aux = (xml_apoe_premio_liquido_orig - tot_premio_liq_itens);
	aux = Math.Round(aux, 2);
	
	if (Inclui_Coberturas_Dataset(item_aux, "OUTROS-GENERICO", "C", sub_ramo_31, 0, aux, 0, "", 0, 0, false, "") == false)
		return false;

	apoe_premio_liquido_orig = xml_apoe_premio_liquido_orig;
	// Total = net + policy cost + installment surcharge + IOF value, using the XML net premium.
	apoe_premio_total_orig = apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig + valor_iof;
	
	// Guards the division. If net + cost + surcharge is not positive, perc_iof keeps the value it
	// already had.
	if ((apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig) > 0)
	{
		// Example: net 1000, cost 50, surcharge 0, IOF 77.49 gives a total of 1127.49. Then
		// 1127.49 / 1050 = 1.07380, so perc_iof = 7.38.
		perc_iof = ((apoe_premio_total_orig / (apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig)) - 1) * 100;
		perc_iof = Math.Round(perc_iof, 2);
	}
}
		

		
		if (apoe_desc_perc > 0)
		{
			// A discount scales the net premium, then IOF and total are recomputed with perc_iof.
			// Example: 10% on 1000 gives 900, and IOF = (900 + 50) × 7.38% = 70.11.
			apoe_premio_liquido_orig *= (100 - apoe_desc_perc) / 100;
			valor_iof = (apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig) * (perc_iof / 100);
            apoe_premio_total_orig = apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig + valor_iof;
		}

		// Only the net premium is rounded here. The total is stored as computed and rounded later
		// by Atualiza_apolices_Dataset.
		dr[CONST_FLD_APOE_PREMIO_LIQUIDO_ORIG] = Math.Round(apoe_premio_liquido_orig, 2);
		dr["apoe_premio_total_orig"]  = apoe_premio_total_orig;
		dr["apoe_custo_apolice_orig"] = apoe_custo_apolice_orig;
		dr["apoe_adicfrac_valor_orig"] = apoe_adicfrac_valor_orig;
		// Convert.ToDateTime throws on an unreadable date. The outer catch turns that into the
		// generic header error.
		dr["apoe_vigencia_desde"] = Convert.ToDateTime(apoe_vigencia_desde);
		dr["apoe_vigencia_ate"] = Convert.ToDateTime(apoe_vigencia_ate);

		// The send date is optional, so the column is left unset when the string is empty.
		if (apoe_dt_envio != "")
			dr["apoe_dt_envio"] = Convert.ToDateTime(apoe_dt_envio);
		dr["apoe_renovacao"] = apoe_renovacao;
		dr["apoe_forma_pagto"] = apoe_forma_pagto;
		
                 
				// The IOF tolerance widens to 20% for the subclass ImportacaoPropostaAzul, or for
				// TEx imports from the insurer with this SUSEP code. Otherwise _MargemIOF keeps
				// whatever value it holds.
				if (this is ImportacaoPropostaAzul ||
                    (EhImportacaoTEx == true && _seguradora.Susep == CWB.imp_SEG_COD_SUSEP_AZUL))
        _MargemIOF = 20;

				   
		// The range is the branch percentage ± _MargemIOF percent of it, rounded to cents.
		// Example: 7.38 with a margin of 20 accepts 5.90 to 8.86, both limits included.
		if (perc_iof < Math.Round((_ramo.PercentualIOF-(_ramo.PercentualIOF*_MargemIOF/100)),2) ||
            perc_iof > Math.Round((_ramo.PercentualIOF+(_ramo.PercentualIOF*_MargemIOF/100)),2))
		{
			_Tipo_Erro_TEx = "A";
			registrarErro(dsDataset, "O percentual de iof calculado a partir dos dados da proposta ( " + perc_iof
			                         + "% ) está fora da margem de mais ou menos " + _MargemIOF + "% do percentual cadastrado "
			                         + "no sistema WinBônus ( " + _ramo.PercentualIOF + "% )."
			              , "");
			_Auxiliador = "1";

			return false;
		}
		
		

		// Only reached when the IOF check passes, so a stored perc_iof is always inside the
		// tolerance.
		dr["perc_iof"] = perc_iof;
		dr["tot_itens"] = tot_itens;
		dr[CONST_FLD_TPARC] = tparc;
		dr[CONST_FLD_APOE_DESCONTO_COMISSAO] = apoe_desconto_comissao;
		dr["apoe_num_boleta"] = apoe_num_boleta;
		dr["apoe_data_boleta"] = apoe_data_boleta;
		dr["apoepar_valor_primeira"] = apoepar_valor_pri;
		dr["apoepar_dt_venc"] = apoepar_dt_venc;				
   		dr["apoe_prim_parc_antec"] = apoe_prim_parc_antec;
   		
   		// Bank, agency and cheque are copied only when the flag string equals "true", ignoring
   		// case. Any other value blanks them.
   		if (apoe_prim_parc_antec.ToLower().Equals("true"))
   		{
   			dr["apoe_prim_parc_antec_banco"] = apoe_prim_parc_antec_banco;
   			dr["apoe_prim_parc_antec_agencia"] = apoe_prim_parc_antec_agencia;
   			dr["apoe_prim_parc_antec_cheque"] = apoe_prim_parc_antec_cheque;
   		}
   		else
   		{
   			dr["apoe_prim_parc_antec_banco"] = "";
   			dr["apoe_prim_parc_antec_agencia"] = "";
   			dr["apoe_prim_parc_antec_cheque"] = "";
   		}
   				     
		dr["apoepar_valor_segunda"] = apoepar_valor_segunda;
		dr["apoe_obs"] = apoe_obs;
		
		string nomeArquivoCortado = "";
		// The helper's return value is what is stored. nomeArquivoCortado is passed by reference.
		dr["nome_arquivo_importacao"] = getNomeArquivoImportacao_TruncadoPorSeguranca(ref nomeArquivoCortado, nome_arquivo, EhCloudMELDAREL);
		
		// Adding the row is the last step. It must run before Atualiza_apolices_Dataset, which
		// reads row 0.
		dsDataset.Tables["dtCapaApolice"].Rows.Add(dr);
		
	}
	catch (Exception x)
	{
		// Covers any exception in the header build, including date conversion and a failed
		// coverage insert, and records its message.
		registrarErro(dsDataset, "Não foi possível gravar temporariamente a capa da apólice.", x.Message);
		return false;
	}
	
	return true;
}

        /// <summary>
        /// Runs a first query on the insurer proposal number. If it finds nothing, it runs a
        /// fallback query on client name, net premium and the campo_00010 value in campo10. Both
        /// queries match documents of the given type, branch and insurer whose start date is within
        /// three months either side of ArgIniVigencia. With ArgInformaErro it throws a message on a
        /// match; without it, it returns true.
        /// </summary>
        public bool Existe_Proposta_Seg_Cadastrada(bool ArgUsaPropostaWB, string ArgPropostaWB, string ArgTipoDoc, int ArgRamo, int ArgSeg, string ArgPropSeg,
          string ArgIniVigencia, bool ArgUsaCliente, int ArgCliente, bool ArgUsaCPF_CNPJ, string ArgCPF_CNPJ, bool ArgInformaErro, bool ArgCriticaCanc = true, bool ArgCriticaCliente = false)
        {
            string txt_status = "", cond_cancelada = "";
            string vigencia_de = "", vigencia_ate = "";
            bool Existe = false;
            SqlCommand cmd2;
            SqlDataReader sdr2;
            string cond_ini_vigencia_de_ate = "";

            // An empty number or the literal "A PREENCHER" is never treated as a duplicate, and no
            // query runs.
            if (ArgPropSeg.Equals("") == true)
                return Existe;
            if (ArgPropSeg.Equals("A PREENCHER") == true)
                return Existe;


            //INÍCIO - Atualizar a proposta da seguradora
            String txt_AtualizaPropostaSeg = "replace";
            // Without ArgCriticaCanc, cancelled documents also count as matches.
            if (ArgCriticaCanc == true)
                cond_cancelada = " and ae.apoe_cancelada = " + cTelveTro.QuotedStr("N") + " ";
            //FIM - Atualizar a proposta da seguradora

            cTelveTro.alterarConfguracoesRegionais("dd/MM/yyyy", ",", "/", ".");

            try
            {

                // DateTime.AddMonths clamps the day to the length of the target month. The bounds
                // are written as yyyy-MM-dd so the SQL comparison does not depend on the regional
                // format.
                DateTime dt1 = DateTime.Parse(ArgIniVigencia);
                DateTime dt2 = dt1.AddMonths(-3);
                vigencia_de = dt2.ToString("yyyy-MM-dd");

                dt1 = DateTime.Parse(ArgIniVigencia);
                dt2 = dt1.AddMonths(3);
                vigencia_ate = dt2.ToString("yyyy-MM-dd");

                cond_ini_vigencia_de_ate = " and ae.apoe_vigencia_desde >= " + cTelveTro.QuotedStr(vigencia_de) +
                    " and ae.apoe_vigencia_desde <= " + cTelveTro.QuotedStr(vigencia_ate) + " ";

                string sql = "";
                string cond = "";
                // Leaves out the caller's own WB proposal so that it does not match itself.
                if (ArgUsaPropostaWB == true && ArgPropostaWB != "")
                    cond += " and ae.apoe_num_proposta <> " + cTelveTro.QuotedStr(ArgPropostaWB);

                string Cond_CPF_CNPJ;
                Cond_CPF_CNPJ = "";
                // With ArgCriticaCliente, the search is limited to clients whose CPF or CNPJ
                // column equals the cpf_cnpj field.
                if (ArgCriticaCliente == true)
                    Cond_CPF_CNPJ = cpf_cnpj;

                if (Cond_CPF_CNPJ != "")
                {
                    sql = ", clientes cli ";

                    String Campo;
                    // A 12-character value is compared with the individual's CPF column. Any other
                    // length uses the company column.
                    if (Cond_CPF_CNPJ.Length == 12)
                        Campo = "cli.cli_fis_cpf";
                    else
                        Campo = "cli.cli_jur_cgc";

                    cond += " and ae.cliente = cli.cliente and " + Campo + " = " + cTelveTro.QuotedStr(Cond_CPF_CNPJ) + " ";
                }

                string sql1, sql2, sql3;
                sql1 = "SELECT apoe_num_apolice, apoe_status, apoe_num_seg from apolices_elem ae, tpl_1 tp " + sql
                       + " where        ae.apoe_tipo_documento = " + cTelveTro.QuotedStr(ArgTipoDoc)
                       + " and        ae.ramo = " + ArgRamo + " and        ae.seguradora = " + ArgSeg
                       + cond_cancelada + cond_ini_vigencia_de_ate + cond;

                // txt_AtualizaPropostaSeg holds the SQL function name. The stored number is
                // compared after its "PAGF " text is removed.
                sql2 = " and " + txt_AtualizaPropostaSeg + " (apoe_num_seg, 'PAGF ', '') = " + cTelveTro.QuotedStr(ArgPropSeg);

                // The fallback needs the same client name, the same net premium and the same
                // campo_00010 as the current import. Commas become dots so the premium is a valid
                // SQL decimal literal.
                sql3 = " and tp.apoe_num_proposta = ae.apoe_num_proposta"
                       + " and ae.cliente in (SELECT cliente from clientes cli where cli_nome = " + cTelveTro.QuotedStr(nome) + ")"
                       + " and ae.apoe_premio_liquido_orig = " + apoe_premio_liquido_orig.ToString().Replace(',', '.')
                       + " and tp.campo_00010 in (SELECT campo_00010 from tpl_1 where campo_00010 = " + cTelveTro.QuotedStr(campo10) + ")";

                bool existeSQL2 = false;
                // This using disposes the first command object. When the first query finds
                // nothing, a new command is assigned to cmd2 and disposed by the next using.
                using (cmd2 = new SqlCommand(sql1 + sql2, conn))
                {
                    if (conn.State == ConnectionState.Closed)
                        conn.Open();
                    sdr2 = cmd2.ExecuteReader();
                    if (sdr2.HasRows == false)
                    {
                        // The connection is closed here and reopened below, so the fallback query
                        // runs on a fresh open.
                        if (conn.State == ConnectionState.Open)
                            conn.Close();
                        cmd2 = new SqlCommand(sql1 + sql3, conn);
                    }
                    else
                    {
                        existeSQL2 = true;
                        Existe = sdr2.HasRows;
                    }
                }

                using (cmd2)
                {
                    // When the first query found rows, its reader sdr2 is reused as it stands and
                    // no second query runs.
                    if (existeSQL2 == false)
                    {
                        if (conn.State == ConnectionState.Closed)
                            conn.Open();
                        sdr2 = cmd2.ExecuteReader();
                    }

                    try
                    {
                        if (sdr2.HasRows)
                        {
                            // Only the first row is reported. The exception goes up to the caller,
                            // and the finally block still closes the reader and the connection.
                            if (ArgInformaErro == true)
                            {
                                sdr2.Read();

                                switch ((string)sdr2["apoe_status"])
                                {
                                    case "P":   //Proposta
                                        txt_status = "Proposta";
                                        break;

                                    case "D":   //Apólice
                                        txt_status = "Apólice";
                                        break;

                                    case "R":   //Rascunho
                                        txt_status = "Rascunho";
                                        break;
                                    default:
                                        txt_status = "???";
                                        break;
                                }

                                // The status letter is shown as a word, and unknown letters become
                                // "???".
                                throw new Exception("Atenção ! Já existe um(a) " + txt_status + " (Nº: "
                                                    + sdr2["apoe_num_apolice"].ToString() + ") para esta Seguradora com o mesmo Nº Proposta Seg. !");
                            }
                            else
                            {
                                Existe = true;
                                return Existe;
                            }
                        }
                    }
                    finally
                    {
                        // Runs on every path (found, thrown or no rows), so the reader, command
                        // and connection are always closed.
                        cTelveTro.fecharDataObjects(sdr2, cmd2);
                        if (conn.State == ConnectionState.Open)
                            conn.Close();
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // Runs after the rethrow too, so regional settings are restored even when the
                // query fails.
                cTelveTro.restaurarConfiguracoesRegionais();
            }
            // False when neither query returned a row.
            return Existe;
        }
/// <summary>
/// Returns true when the chassis (campo_00010) is already on another item of a type "A" document
/// whose start date is within three months either side of ArgIniVigencia. The chassis is either
/// given directly or taken from the WB proposal's own items. The permite_duplicar_chassi flag in
/// controles decides between blocking and asking the user.
/// </summary>
public bool Existe_Chassi_Cadastrado(bool ArgUsaPropostaWB, string ArgPropostaWB, string ArgTipoDoc, string ArgIniVigencia, bool ArgUsaChassi, string ArgNumeroChassi, bool ArgInformaErro, bool ArgCriticaRascunho = false)
{
			if (ArgTipoDoc != "A")
				return false;						   
				
			string txt_status="", txt_ex="";
			
			string cond_cancelada = "";
			// This reads the class field CriticaCancelada; no parameter is involved.
			if (CriticaCancelada == true)
				cond_cancelada = " and apoe_cancelada = " + cTelveTro.QuotedStr("N");
			
			cTelveTro.alterarConfguracoesRegionais("dd/MM/yyyy", ",", "/", ".");
			
			string vigencia_de="", vigencia_ate="";
			try
			{
				string cond_prop_wb  = "";
					if (ArgUsaPropostaWB == true && ArgPropostaWB != "")
					{
						// Stops with false when the WB proposal has no row joined to a template-1
						// branch. The reader is closed, but the connection stays open.
						SqlCommand cmd = new SqlCommand("select r.ramo from ramos r, apolices_elem ae where r.ramo = ae.ramo and " +
								  													      "      template = 1 and " +
								  													      "      ae.apoe_num_proposta = " + cTelveTro.QuotedStr(ArgPropostaWB), conn);
					    if (conn.State == ConnectionState.Closed)
							conn.Open();	
						SqlDataReader sdr = cmd.ExecuteReader();

						try
						{
							if (sdr.HasRows == false)
								return false;
						}
						finally
						{
							cTelveTro.fecharDataObjects(sdr, cmd);
						}
						
						// Leaves the proposal under edit out of the search.
						cond_prop_wb  = " and ae.apoe_num_proposta <> " + cTelveTro.QuotedStr(ArgPropostaWB);
					}


					// Drafts (status "R") are ignored unless ArgCriticaRascunho is set.
					if (ArgCriticaRascunho == false)
					{
						cond_prop_wb  += " and ae.apoe_status <> " + cTelveTro.QuotedStr("R");
					}

					
					
		        	// The flag comes from the first row of controles. Only "N", ignoring case,
		        	// forbids duplicates below.
		        	SqlCommand command = new SqlCommand("select permite_duplicar_chassi from controles", conn);
		        									        
		        	if (conn.State == ConnectionState.Closed)
						conn.Open();
		        	SqlDataReader myReader = command.ExecuteReader();
		        	myReader.Read();
		        	String permite_duplicar_ = myReader["permite_duplicar_chassi"].ToString().ToUpper();
		        	cTelveTro.fecharDataObjects(myReader, command);
		        	
			        DateTime dt1 = DateTime.Parse(ArgIniVigencia);
			        DateTime dt2 = dt1.AddMonths(-3);
			        vigencia_de = dt2.ToString("yyyy-MM-dd");
			        		        
			        dt1 = DateTime.Parse(ArgIniVigencia);
			        dt2 = dt1.AddMonths(3);
			        vigencia_ate = dt2.ToString("yyyy-MM-dd");
					
			        string cond_ini_vigencia_de_ate = " and apoe_vigencia_desde >= " + cTelveTro.QuotedStr(vigencia_de) +
			        	" and apoe_vigencia_desde <= " + cTelveTro.QuotedStr(vigencia_ate);
			        
					
					string sql = "";
					// A given chassis takes priority over a WB proposal. With neither, the method
					// returns false before the main query runs.
					if (ArgUsaChassi == true && ArgNumeroChassi != "")
						sql = "select '' as obj_atual, tab.* from ";
					else if (ArgUsaPropostaWB == true && ArgPropostaWB != "") 
						sql = "select aei.apoeit_objeto_seguro as obj_atual, tab.*  from tpl_1 tpl, apolice_elem_itens aei, ";
					else  		
						return false;

					// Derived table tab: items not of type "E" with a non-empty campo_00010,
					// joined to their document and template row and filtered by the date window
					// and the conditions built above.
					sql +=          		  "(select apoe_num_apolice, apoe_status, apoeit_objeto_seguro, campo_00010 " +                        
			        			  			  " from apolices_elem ae, apolice_elem_itens aei, tpl_1 tp " + 
				            	  			  " where ae.apoe_num_proposta = aei.apoe_num_proposta " +
         	      				  			  " and tp.apoe_num_proposta = aei.apoe_num_proposta " +
	             				  			  " and tp.apoeit_sequencial = aei.apoeit_sequencial " +
			             		  			  " and aei.apoeit_tipo <> " + cTelveTro.QuotedStr("E") + cond_cancelada +
					          	  			  " and apoe_tipo_documento = " + cTelveTro.QuotedStr(ArgTipoDoc) +
					          	  			  cond_ini_vigencia_de_ate +
					          	  			  cond_prop_wb +
					  			  			  " and campo_00010 <> " + cTelveTro.QuotedStr("") +
					          	  			  " and campo_00010 is not null ";

					// Chassis mode compares for equality. WB mode keeps chassis that belong to the
					// proposal's own items still in force (vigencia_ate >= getdate()) and joins
					// back to those items, so obj_atual names the current item's object.
					if (ArgUsaChassi == true && ArgNumeroChassi != "")
						sql += " and campo_00010 = " + cTelveTro.QuotedStr(ArgNumeroChassi) + ") as tab ";
					else if (ArgUsaPropostaWB == true && ArgPropostaWB != "") 
						sql +=     " and campo_00010 in " +                      
			             	  	   " (select campo_00010 from apolices_elem ap, apolice_elem_itens it, tpl_1 tpl " +	               	
			             	  	   "   where tpl.apoeit_sequencial = it.apoeit_sequencial " +	
			             	  	   "   and tpl.apoe_num_proposta = it.apoe_num_proposta " +
			             	  	   "   and ap.apoe_num_proposta = it.apoe_num_proposta " +
			             	  	   "   and it.apoeit_tipo <> " + cTelveTro.QuotedStr("E") + cond_cancelada +
			             	  	   "  and apoe_vigencia_ate >= getdate () " +
		             	  		   "   and it.apoe_num_proposta = " + cTelveTro.QuotedStr(ArgPropostaWB) + ")) as tab" +
		             	  		   " where tpl.apoe_num_proposta = aei.apoe_num_proposta and tpl.apoeit_sequencial = aei.apoeit_sequencial" +
		             	  		   " and tpl.apoe_num_proposta = " + cTelveTro.QuotedStr(ArgPropostaWB) + 
		             	  		   " and tab.campo_00010 = tpl.campo_00010";
		             	  		   
		        	SqlCommand cmd2 = new SqlCommand(sql, conn);
		        									        
		        	if (conn.State == ConnectionState.Closed)
						conn.Open();
		        	
					SqlDataReader sdr2 = cmd2.ExecuteReader();
					try
					{
						if (sdr2.HasRows == true)
					    {
							// Only the first matching row is read and reported.
							sdr2.Read();
							
							switch((string)sdr2["apoe_status"])
							{
								case "P":   //Proposta
										txt_status = "Proposta";
										break;

								case "D":   //Apólice
										txt_status = "Apólice";
										break;

								case "R":   //Rascunho
										txt_status = "Rascunho";
										break;
								default:
										txt_status = "???";
										break;
							}
							
							txt_ex = "Atenção ! Nº de Chassi duplicado: " + sdr2["campo_00010"].ToString()
							         + "\nJá existe uma " + txt_status + " Vigente Nº: " + sdr2["apoe_num_apolice"].ToString() + " - Objeto do Seguro: "
							         + sdr2["apoeit_objeto_seguro"].ToString() + "\ncom o Mesmo Nº de Chassi";

			        		if (ArgUsaPropostaWB == true && ArgPropostaWB != "")
			        			txt_ex += " do Objeto do Seguro Atual: " + sdr2["obj_atual"].ToString();
							
							// When duplicates are forbidden, the result is always true. The
							// warning appears only with ArgInformaErro.
							if (permite_duplicar_.ToUpper().Equals("N"))
							{
							
								if (ArgInformaErro == true)
			        				MessageBox.Show(txt_ex, "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Warning);
								
								return true;
							}
							else
							{
								// When duplicates are allowed, the user is asked. The result is
								// true when the answer is No. Without ArgInformaErro, the method
								// falls through to false.
								if (ArgInformaErro == true)
			        				return MessageBox.Show(txt_ex  + "\nDeseja gravar o registro atual mesmo assim ?", "Confirmação", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No;
							}
						}
					}
					finally
					{
						cTelveTro.fecharDataObjects(sdr2, cmd2);
						if (conn.State == ConnectionState.Open)
							conn.Close();
					}
					// Reached when there is no match, or when duplicates are allowed and no prompt
					// was shown.
					return false;
			}
			catch
			{
				throw;
			}
			finally
			{
				cTelveTro.restaurarConfiguracoesRegionais();
			}
			
			return false;
	}
/// <summary>
/// Returns true when a plate equal to ArgPlaca is already stored in campo_00005 for this instance's
/// seguradora, on a type ArgTipoDoc document whose start date is within three months either side of
/// ArgIniVigencia. Each true result increments tot_arq_avisos_ja_importadas. Plates that fail the
/// format check, or that verificaIgualdade flags, return false.
/// </summary>
public bool Existe_Placa_Cadastrada(bool ArgUsaPropostaWB, string ArgPropostaWB, string ArgTipoDoc, string ArgIniVigencia, bool ArgUsaPlaca, string ArgPlaca, bool ArgInformaErro, bool ArgCriticaRascunho = false)
{
			SqlCommand cmd2;
			SqlDataReader sdr2;
			Regex patt = new Regex("^[a-zA-Z]{3}[0-9]{4}$");
			
			cTelveTro.alterarConfguracoesRegionais("dd/MM/yyyy", ",", "/", ".");
			
			try
			{				
				string cond_prop_wb = "";
		        DateTime dt1 = DateTime.Parse(ArgIniVigencia);
		        DateTime dt2 = dt1.AddMonths(-3);
		        string vigencia_de = dt2.ToString("yyyy-MM-dd");
		        
		        dt1 = DateTime.Parse(ArgIniVigencia);
		        dt2 = dt1.AddMonths(3);
		        string vigencia_ate = dt2.ToString("yyyy-MM-dd");
				
		        string cond_ini_vigencia_de_ate = " and apoe_vigencia_desde >= " + cTelveTro.QuotedStr(vigencia_de) +
		        	" and apoe_vigencia_desde <= " + cTelveTro.QuotedStr(vigencia_ate);
		        
		        string sql = "";
				if (ArgUsaPlaca == true && ArgPlaca != "")
				{
				 	// The regex tests ArgPlaca as given, so only a bare three letters and four
				 	// digits pass. "ABC1234" is checked, while "ABC-1234" returns false without a
				 	// query.
				 	if (ArgPlaca.Replace("-","").Replace(".","").Replace("_","").Replace("/","").Length != 7 || (!patt.IsMatch(ArgPlaca)) )
				 		return false;
				 			
					sql =        "select campo_00005, apoe_status, apoe_num_apolice, apoeit_objeto_seguro, seguradora from" +
					    		 "(select '' as obj_atual, tab.* from ";
	
					sql +=          		  "(select apoe_num_apolice, apoe_status, apoeit_objeto_seguro, campo_00005, seguradora " +                        
			        			  			  " from apolices_elem ae, apolice_elem_itens aei, tpl_1 tp " + 
				            	  			  " where ae.apoe_num_proposta = aei.apoe_num_proposta " +
         	      				  			  " and tp.apoe_num_proposta = aei.apoe_num_proposta " +
	             				  			  " and tp.apoeit_sequencial = aei.apoeit_sequencial " +
			             		  			  " and aei.apoeit_tipo <> " + cTelveTro.QuotedStr("E") +
					          	  			  " and apoe_tipo_documento = " + cTelveTro.QuotedStr(ArgTipoDoc) +
					          	  			  cond_ini_vigencia_de_ate +
					          	  			  cond_prop_wb +
					  			  			  " and campo_00005 <> " + cTelveTro.QuotedStr("") +
					          	  			  " and campo_00005 is not null ";

						// The stored plate has '-', '.', '_', '/' and ';' removed before it is
						// compared with ArgPlaca. The outer filter then matches the first three
						// and the next four characters separately.
						sql += " and replace(replace(replace(replace(replace(campo_00005, '-',''),'.',''),'_',''),'/',''),';','') = " + cTelveTro.QuotedStr(ArgPlaca) +
						       " and seguradora = '" + seguradora + "') as tab) as  te"+
						       " where SUBSTRING(replace(replace(replace(replace(replace(campo_00005, '-',''),'.',''),'_',''),'/',''),';',''),1,3) = '" + ArgPlaca.Substring(0,3).ToString() + "'" +
						        " AND SUBSTRING(replace(replace(replace(replace(replace(campo_00005, '-',''),'.',''),'_',''),'/',''),';',''),4,4) = '" + ArgPlaca.Substring(3,4) + "'"; 
		             	  		   
		        	cmd2 = new SqlCommand(sql, conn);
		        									        
		        	if (conn.State == ConnectionState.Closed)
						conn.Open();
		        	
					sdr2 = cmd2.ExecuteReader();
					
					try
					{
						if (sdr2.HasRows == true)
					    {
					    	// A plate that verificaIgualdade flags is never reported as a
					    	// duplicate.
					    	if (verificaIgualdade(ArgPlaca) == true) 
					    		return false;
					    	sdr2.Read();
                            // The warning counter only moves when a duplicate is reported.
                            tot_arq_avisos_ja_importadas++;
                            return true;
					    }
					}
					finally
					{
						cTelveTro.fecharDataObjects(sdr2, cmd2);
						if (conn.State == ConnectionState.Open)
							conn.Close();

					}
				}
			}
			catch
			{
				throw;
			}
			finally
			{
				cTelveTro.restaurarConfiguracoesRegionais();
			}
			
			// Also reached when ArgUsaPlaca is false or the plate is empty, in which case no query
			// runs.
			return false;
	}
/// <summary>
/// Expects three letters followed by digits. It returns true when all three letters are equal, or
/// when the digits from index 3 onward are all equal. A digit that differs from the next one
/// returns false.
/// </summary>
public bool verificaIgualdade(string placa)
{
	char[] v = placa.ToCharArray();
	bool primeiroBloco = true;
	int contadorDeRepeticao = 0;
	
	for (int i=0; i<v.Length; i++)
	{
		primeiroBloco = (i<3) ? true : false;
		// The counter restarts at index 3, so pairs in the letter block and pairs in the digit
		// block are counted separately.
		contadorDeRepeticao = (i==3) ? 0 : contadorDeRepeticao;
		
		if (primeiroBloco == true)
		{
			// Counts equal neighbours among indexes 0–1, 1–2 and 2–3. For "AAA1234", 0–1 and 1–2
			// match and the method returns true.
			if (v[i].Equals(v[i+1]))	//Só vai ficar igual no final se estiverem repetidas duas vezes
			{
				contadorDeRepeticao += 1;
				if (contadorDeRepeticao == 2)
				{
					//informa alerta de que existe duas letras repetidas no primeiro bloco
					return true;
				}
			}
			
		}
		else  
		{
			// Any unequal neighbour in the digit block decides false at once. "XYZ1213" returns
			// false at index 3, while "XYZ1111" reaches three matches at index 5 and returns true.
			if (v[i].Equals(v[i+1]))
			{
				contadorDeRepeticao += 1;
				if (contadorDeRepeticao == 3)
				{
					//-informa alerta de que existe três números repetidas no segundo bloco, ou seja, todos são iguais 
					return true;	
				}
			}
			else
			{
				//- informa alerta de  que existe números no segundo bloco que não repetem
				return false;
			}
		}
	}
	return true; 
}
		/// <summary>
		/// The base implementation always returns true.
		/// </summary>
		public virtual bool Deletar_Existe_Proposta_Seg_Cadastrada()
		{
			return true;
		}

		/// <summary>
		/// Recomputes the total premium on header row 0 from the item premium index plus surcharge
		/// and policy cost, multiplied by 1 + perc_iof/100 and rounded. It then fills the first and
		/// second installment values when they are null or zero. The return value is false on every
		/// path here.
		/// </summary>
		public bool Atualiza_apolices_Dataset()
		{
			Boolean moveu_Arquivo = false;
					
			// Example: idx 1000, surcharge 0, cost 50, perc_iof 7.38 gives 1050 × 1.0738 =
			// 1127.49. The casts require perc_iof to be stored as a double.
			dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_premio_total_orig"]= Math.Round((((apoe_idx_premio) + apoe_adicfrac_valor_orig + apoe_custo_apolice_orig) * (1 + (double) dsDataset.Tables["dtCapaApolice"].Rows[0]["perc_iof"] / 100.0)), 2);
			
			// Missing or zero installments become total / number of installments, rounded. With
			// 1127.49 and 4 installments that is 281.87.
			if (dsDataset.Tables["dtCapaApolice"].Rows[0]["apoepar_valor_primeira"] == DBNull.Value || (double) dsDataset.Tables["dtCapaApolice"].Rows[0]["apoepar_valor_primeira"] == 0)
				dsDataset.Tables["dtCapaApolice"].Rows[0]["apoepar_valor_primeira"] = Math.Round((double) dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_premio_total_orig"] / (int) dsDataset.Tables["dtCapaApolice"].Rows[0][CONST_FLD_TPARC], 2);
			if (dsDataset.Tables["dtCapaApolice"].Rows[0]["apoepar_valor_segunda"] == DBNull.Value || (double) dsDataset.Tables["dtCapaApolice"].Rows[0]["apoepar_valor_segunda"] == 0)
				dsDataset.Tables["dtCapaApolice"].Rows[0]["apoepar_valor_segunda"] = Math.Round((double) dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_premio_total_orig"] / (int) dsDataset.Tables["dtCapaapolice"].Rows[0][CONST_FLD_TPARC], 2);
			
			return moveu_Arquivo;
		}

/// <summary>
/// Adds one dtItem row from the current item fields. Any exception is recorded and returns false.
/// </summary>
public bool Insere_Item_Dataset()
{
	try
	{
		DataRow dr;
		dr = dsDataset.Tables["dtItem"].NewRow();
		
		// The item number is apoeit_sequencial, and the owner is the client name held in nome.
		dr["num_item"] = apoeit_sequencial;
		dr["apoeit_proprietario"] = nome;
		dr["apoeit_cod_identificacao"] = apoeit_cod_identificacao;
		dr["apoeit_idx_is"] = apoe_idx_is;
		dr["apoeit_idx_premio"] = apoe_idx_premio;
		dr["apoeit_idx_franquia"] = apoe_idx_franquia;
		dr["apoeit_obs"] = apoeit_obs;
		
		// The row is added only after every column has been set without error.
		dsDataset.Tables["dtItem"].Rows.Add(dr);
		
	}
	catch (Exception x)
	{
		registrarErro(dsDataset, "Não foi possível gravar temporariamente a Capa do Item.", x.Message);
		return false;
	}
	
	return true;
}

	}
}
