// Tables of the report data set; CResumoApolice fills them through DataAdapters, which add the columns of its queries.
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
[global::System.Serializable()]
[global::System.ComponentModel.DesignerCategoryAttribute("code")]
public partial class dsCarteiraVigenteCorrPlan : global::System.Data.DataSet {
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    public dsCarteiraVigenteCorrPlan() {
        this.BeginInit();
        this.InitClass();
        this.EndInit();
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    private void InitClass() {
        this.DataSetName = "dsCarteiraVigenteCorrPlan";
        base.Tables.Add(new global::System.Data.DataTable("CarteiraVigentePorCorretorAnalitico"));
        base.Tables.Add(new global::System.Data.DataTable("Coberturas"));
        base.Tables.Add(new global::System.Data.DataTable("Sinistros"));
        base.Tables.Add(new global::System.Data.DataTable("Sinistros_CNC"));
    }
}
