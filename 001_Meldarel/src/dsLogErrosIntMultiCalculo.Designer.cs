// Tables of the report data set; LogIntegracaoMultiCalculo.aspx fills apolices_tex_nao_importadas through a DataAdapter, which adds the columns of its query (nome, apoe_id_cotacao_tex, apoetni_data, apoetni_erro, apoetni_erro_tecnico, apoetni_tipo, apoetni_num_tentativas).
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
[global::System.Serializable()]
[global::System.ComponentModel.DesignerCategoryAttribute("code")]
public partial class dsLogErrosIntMultiCalculo : global::System.Data.DataSet {
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    public dsLogErrosIntMultiCalculo() {
        this.BeginInit();
        this.InitClass();
        this.EndInit();
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    private void InitClass() {
        this.DataSetName = "dsLogErrosIntMultiCalculo";
        base.Tables.Add(new global::System.Data.DataTable("apolices_tex_nao_importadas"));
    }
}
