// Tables of the report data set; LogEnvioSMS.aspx fills Log_sms through a DataAdapter, which adds the columns of its query (cliente, cli_fantasia, les_cel_cliente, les_data_envio, les_texto_sms, les_resposta_envio, les_tipo_envio, les_erro).
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
[global::System.Serializable()]
[global::System.ComponentModel.DesignerCategoryAttribute("code")]
public partial class dsLogEnvioSMS : global::System.Data.DataSet {
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    public dsLogEnvioSMS() {
        this.BeginInit();
        this.InitClass();
        this.EndInit();
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    private void InitClass() {
        this.DataSetName = "dsLogEnvioSMS";
        base.Tables.Add(new global::System.Data.DataTable("Log_sms"));
    }
}
