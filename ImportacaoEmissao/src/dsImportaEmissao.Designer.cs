using Meldarel.Lib.Constantes;


namespace ImportacaoEmissao {
    
    /// <summary>
    /// Typed DataSet of the import: only the tables and columns that the importers and the error report use.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    [global::System.Serializable()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlRootAttribute("dsImportaEmissao")]
    public partial class dsImportaEmissao : global::System.Data.DataSet {
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public dsImportaEmissao() {
            this.InitClass();
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private void InitClass() {
            this.DataSetName = "dsImportaEmissao";
            base.Tables.Add(new dtApolicesDataTable());
            base.Tables.Add(new dtParcelasDataTable());
            base.Tables.Add(new dtErrosDataTable());
        }
        
        [global::System.Serializable()]
        public partial class dtApolicesDataTable : global::System.Data.DataTable {
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public dtApolicesDataTable() {
                this.TableName = "dtApolices";
                this.InitClass();
            }
            
            private void InitClass() {
                base.Columns.Add("nome_arquivo", typeof(string));
                base.Columns.Add("proposta_porto_codigo_interno", typeof(string));
                base.Columns.Add("apoe_vigencia_desde", typeof(string));
                base.Columns.Add("apoe_vigencia_ate", typeof(string));
                base.Columns.Add("proposta_porto", typeof(string));
                base.Columns.Add("apoe_dt_emissao", typeof(string));
                base.Columns.Add("apoe_dt_efetivacao", typeof(string));
                base.Columns.Add("apoe_num_apolice", typeof(string));
                base.Columns.Add("tparc", typeof(int));
                base.Columns.Add("apoe_num_seg", typeof(string));
                base.Columns.Add("apoe_num_seg_old", typeof(string));
                base.Columns.Add("cpf_cnpj", typeof(string));
                base.Columns.Add("apoe_idx_is", typeof(double));
                base.Columns.Add("apoe_idx_premio", typeof(double));
                base.Columns.Add("apoe_idx_franquia", typeof(double));
                base.Columns.Add("chassi", typeof(string));
                base.Columns.Add("cli_nome", typeof(string));
                base.Columns.Add("apoe_desconto_comissao", typeof(double));
                base.Columns.Add("comcorperc_perc_comissao", typeof(double));
                base.Columns.Add("apoe_forma_pagto_cc_porto", typeof(bool));
                base.Columns.Add("apoe_adicfrac_orig", typeof(double));
                base.Columns.Add("apoe_custo_apolice_orig", typeof(double));
                base.Columns.Add("apoe_premio_total_orig", typeof(double));
                base.Columns.Add("perc_iof", typeof(double));
                base.Columns.Add("ramo_auto", typeof(bool));
                base.Columns.Add("ramo", typeof(string));
                base.Columns.Add("apoe_valor_nc_porto", typeof(double));
                base.Columns.Add("flag_nc_porto", typeof(bool));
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
                base.Columns.Add("nome_arquivo", typeof(string));
                base.Columns.Add("proposta_porto_codigo_interno", typeof(string));
                base.Columns.Add("apoepar_dt_vencimento", typeof(global::System.DateTime));
                base.Columns.Add("apoepar_num_parcela", typeof(int));
                base.Columns.Add("apoepar_valor", typeof(double));
                base.Columns.Add("apoepar_premio_liquido_orig", typeof(double));
                base.Columns.Add("apoepar_custo_apolice_orig", typeof(double));
                base.Columns.Add("apoepar_adicfrac_valor_orig", typeof(double));
                base.Columns.Add("apoepar_valor_iof", typeof(double));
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
                base.Columns.Add(CWB.fldNomeArqRecortado, typeof(string));
            }
        }
    }
}
