using Meldarel.Lib.Constantes;


namespace ImportacaoProposta {
    
    /// <summary>
    /// Typed DataSet of the import: only the tables and columns that the importers and the error report use.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    [global::System.Serializable()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlRootAttribute("dsImportaProposta")]
    public partial class dsImportaProposta : global::System.Data.DataSet {
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public dsImportaProposta() {
            this.InitClass();
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private void InitClass() {
            this.DataSetName = "dsImportaProposta";
            base.Tables.Add(new dtClientesDataTable());
            base.Tables.Add(new dtCliContatosDataTable());
            base.Tables.Add(new dtCapaApoliceDataTable());
            base.Tables.Add(new dtItemDataTable());
            base.Tables.Add(new dtTemplateDataTable());
            base.Tables.Add(new dtComplementoDataTable());
            base.Tables.Add(new dtCoberturasDataTable());
            base.Tables.Add(new dtParcelasDataTable());
            base.Tables.Add(new dtProdutoresDataTable());
            base.Tables.Add(new dtTExDataTable());
            base.Tables.Add(new dtAnexosTExDataTable());
            base.Tables.Add(new dtErrosDataTable());
        }
        
        [global::System.Serializable()]
        public partial class dtClientesDataTable : global::System.Data.DataTable {
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public dtClientesDataTable() {
                this.TableName = "dtClientes";
                this.InitClass();
            }
            
            private void InitClass() {
                base.Columns.Add("cpf_cnpj", typeof(string));
                base.Columns.Add("nome", typeof(string));
                base.Columns.Add("tipopessoa", typeof(string));
                base.Columns.Add("endereco", typeof(string));
                base.Columns.Add("bairro", typeof(string));
                base.Columns.Add("cidade", typeof(string));
                base.Columns.Add("uf", typeof(string));
                base.Columns.Add("cep", typeof(string));
                base.Columns.Add("sexo", typeof(string));
                base.Columns.Add("estadocivil", typeof(string));
                base.Columns.Add("dtnascimento", typeof(string));
                base.Columns.Add("rg_num", typeof(string));
                base.Columns.Add("rg_dt_expedicao", typeof(global::System.DateTime));
                base.Columns.Add("rg_orgao_expedidor", typeof(string));
                base.Columns.Add("rg_uf", typeof(string));
                base.Columns.Add("obs", typeof(string));
                base.Columns.Add("cli_fis_num_habilit", typeof(string));
                base.Columns.Add("cli_fis_num_registro", typeof(string));
                base.Columns.Add("cli_fis_categoria_habilit", typeof(string));
                base.Columns.Add("cli_fis_dt_prim_habilit", typeof(string));
                base.Columns.Add("cli_fis_validade_habilit", typeof(string));
            }
        }
        
        [global::System.Serializable()]
        public partial class dtCliContatosDataTable : global::System.Data.DataTable {
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public dtCliContatosDataTable() {
                this.TableName = "dtCliContatos";
                this.InitClass();
            }
            
            private void InitClass() {
                base.Columns.Add("tipo", typeof(string));
                base.Columns.Add("Descricao", typeof(string));
                base.Columns.Add("Contato", typeof(string));
            }
        }
        
        [global::System.Serializable()]
        public partial class dtCapaApoliceDataTable : global::System.Data.DataTable {
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public dtCapaApoliceDataTable() {
                this.TableName = "dtCapaApolice";
                this.InitClass();
            }
            
            private void InitClass() {
                base.Columns.Add("seguradora", typeof(int));
                base.Columns.Add("apoe_num_seg", typeof(string));
                base.Columns.Add("apoe_premio_liquido_orig", typeof(double));
                base.Columns.Add("apoe_premio_total_orig", typeof(double));
                base.Columns.Add("apoe_custo_apolice_orig", typeof(double));
                base.Columns.Add("apoe_adicfrac_valor_orig", typeof(double));
                base.Columns.Add("apoe_vigencia_desde", typeof(global::System.DateTime));
                base.Columns.Add("apoe_vigencia_ate", typeof(global::System.DateTime));
                base.Columns.Add("apoe_dt_envio", typeof(global::System.DateTime));
                base.Columns.Add("apoe_renovacao", typeof(string));
                base.Columns.Add("apoe_forma_pagto", typeof(string));
                base.Columns.Add("perc_iof", typeof(double));
                base.Columns.Add("tot_itens", typeof(string));
                base.Columns.Add("tparc", typeof(int));
                base.Columns.Add("apoe_desconto_comissao", typeof(double));
                base.Columns.Add("apoe_num_boleta", typeof(string));
                base.Columns.Add("apoe_data_boleta", typeof(string));
                base.Columns.Add("apoepar_valor_primeira", typeof(double));
                base.Columns.Add("apoepar_dt_venc", typeof(string));
                base.Columns.Add("apoepar_valor_segunda", typeof(double));
                base.Columns.Add("apoepar_dt_segunda", typeof(string));
                base.Columns.Add("apoe_prim_parc_antec", typeof(string));
                base.Columns.Add("apoe_prim_parc_antec_banco", typeof(string));
                base.Columns.Add("apoe_prim_parc_antec_agencia", typeof(string));
                base.Columns.Add("apoe_prim_parc_antec_cheque", typeof(string));
                base.Columns.Add("apoe_obs", typeof(string));
                base.Columns.Add("nome_arquivo_importacao", typeof(string));
            }
        }
        
        [global::System.Serializable()]
        public partial class dtItemDataTable : global::System.Data.DataTable {
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public dtItemDataTable() {
                this.TableName = "dtItem";
                this.InitClass();
            }
            
            private void InitClass() {
                base.Columns.Add("num_item", typeof(int));
                base.Columns.Add("apoeit_proprietario", typeof(string));
                base.Columns.Add("apoeit_cod_identificacao", typeof(string));
                base.Columns.Add("apoeit_idx_is", typeof(double));
                base.Columns.Add("apoeit_idx_premio", typeof(double));
                base.Columns.Add("apoeit_idx_franquia", typeof(double));
                base.Columns.Add("apoeit_obs", typeof(string));
            }
        }
        
        [global::System.Serializable()]
        public partial class dtTemplateDataTable : global::System.Data.DataTable {
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public dtTemplateDataTable() {
                this.TableName = "dtTemplate";
                this.InitClass();
            }
            
            private void InitClass() {
                base.Columns.Add("num_item", typeof(int));
                base.Columns.Add("marca", typeof(string));
                base.Columns.Add("modelo", typeof(string));
                base.Columns.Add("campo1", typeof(string));
                base.Columns.Add("campo2", typeof(string));
                base.Columns.Add("campo3", typeof(string));
                base.Columns.Add("campo4", typeof(int));
                base.Columns.Add("campo5", typeof(string));
                base.Columns.Add("campo6", typeof(string));
                base.Columns.Add("campo7", typeof(string));
                base.Columns.Add("campo8", typeof(string));
                base.Columns.Add("campo9", typeof(string));
                base.Columns.Add("campo10", typeof(string));
                base.Columns.Add("campo11", typeof(string));
                base.Columns.Add("campo12", typeof(string));
                base.Columns.Add("campo13", typeof(string));
                base.Columns.Add("campo14", typeof(double));
                base.Columns.Add("campo15", typeof(string));
                base.Columns.Add("campo16", typeof(string));
                base.Columns.Add("campo17", typeof(string));
                base.Columns.Add("numero_chassi", typeof(string));
                base.Columns.Add("beneficiario", typeof(string));
            }
        }
        
        [global::System.Serializable()]
        public partial class dtComplementoDataTable : global::System.Data.DataTable {
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public dtComplementoDataTable() {
                this.TableName = "dtComplemento";
                this.InitClass();
            }
            
            private void InitClass() {
                base.Columns.Add("num_item", typeof(int));
                base.Columns.Add("apoeitcom_seguradora_ant", typeof(string));
                base.Columns.Add("apoeitcom_num_apolice_ant", typeof(string));
                base.Columns.Add("apoeitcom_dt_vencimento_ant", typeof(global::System.DateTime));
                base.Columns.Add("apoeitcom_vistoria", typeof(string));
                base.Columns.Add("apoeitcom_vistoria_data", typeof(string));
                base.Columns.Add("apoeitcom_vistoria_num", typeof(string));
                base.Columns.Add("apoeitcom_vistoria_obs", typeof(string));
            }
        }
        
        [global::System.Serializable()]
        public partial class dtCoberturasDataTable : global::System.Data.DataTable {
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public dtCoberturasDataTable() {
                this.TableName = "dtCoberturas";
                this.InitClass();
            }
            
            private void InitClass() {
                base.Columns.Add("num_item", typeof(int));
                base.Columns.Add("CobSeq", typeof(int));
                base.Columns.Add("Descricao", typeof(string));
                base.Columns.Add("CobTipo", typeof(string));
                base.Columns.Add("SubRamo", typeof(string));
                base.Columns.Add("IS", typeof(double));
                base.Columns.Add("Premio", typeof(double));
                base.Columns.Add("Franquia", typeof(double));
                base.Columns.Add("CobObs", typeof(string));
                base.Columns.Add("BonusPerc", typeof(double));
                base.Columns.Add("BonusAnos", typeof(int));
            }
        }
        
        [global::System.Serializable()]
        public partial class dtParcelasDataTable : global::System.Data.DataTable {
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public dtParcelasDataTable() {
                this.TableName = "dtParcelas";
                this.InitClass();
            }
            
            private void InitClass() {
                base.Columns.Add("apoepar_num_parcela", typeof(int));
                base.Columns.Add("apoepar_dt_vencimento", typeof(string));
                base.Columns.Add("apoepar_valor", typeof(double));
            }
        }
        
        [global::System.Serializable()]
        public partial class dtProdutoresDataTable : global::System.Data.DataTable {
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public dtProdutoresDataTable() {
                this.TableName = "dtProdutores";
                this.InitClass();
            }
            
            private void InitClass() {
                base.Columns.Add("prod_codigo", typeof(string));
                base.Columns.Add("prod_fantasia", typeof(string));
            }
        }
        
        [global::System.Serializable()]
        public partial class dtTExDataTable : global::System.Data.DataTable {
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public dtTExDataTable() {
                this.TableName = "dtTEx";
                this.InitClass();
            }
            
            private void InitClass() {
                base.Columns.Add("apoe_id_cotacao_tex", typeof(string));
                base.Columns.Add("apoe_xml_tex", typeof(string));
            }
        }
        
        [global::System.Serializable()]
        public partial class dtAnexosTExDataTable : global::System.Data.DataTable {
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public dtAnexosTExDataTable() {
                this.TableName = "dtAnexosTEx";
                this.InitClass();
            }
            
            private void InitClass() {
                base.Columns.Add("apoeat_nome", typeof(string));
                base.Columns.Add("apoeat_tipo", typeof(string));
                base.Columns.Add("apoeat_url_ftp", typeof(string));
            }
        }
        
        [global::System.Serializable()]
        public partial class dtErrosDataTable : global::System.Data.DataTable {
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public dtErrosDataTable() {
                this.TableName = "dtErros";
                this.InitClass();
            }
            
            private void InitClass() {
                base.Columns.Add(CWB.fldEhCloud, typeof(string));
                base.Columns.Add(CWB.fldNome_arq, typeof(string));
                base.Columns.Add(CWB.fldCPF_CGC, typeof(string));
                base.Columns.Add(CWB.fldPropostaSeg, typeof(string));
                base.Columns.Add(CWB.fldnome_cliente, typeof(string));
                base.Columns.Add(CWB.fldParcelas, typeof(string));
                base.Columns.Add(CWB.fldPremioLiquido, typeof(string));
                base.Columns.Add(CWB.fldPremioTotal, typeof(string));
                base.Columns.Add(CWB.fldRamo, typeof(string));
                base.Columns.Add(CWB.fldErro, typeof(string));
                base.Columns.Add(CWB.fldErroTecnico, typeof(string));
                base.Columns.Add(CWB.fldUrl, typeof(string));
                base.Columns.Add(CWB.fldData_Vigencia_Ini, typeof(string));
                base.Columns.Add(CWB.fldData_arq, typeof(string));
            }
        }
    }
}
