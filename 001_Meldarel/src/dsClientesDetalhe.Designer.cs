[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
[global::System.Serializable()]
[global::System.ComponentModel.DesignerCategoryAttribute("code")]
[global::System.ComponentModel.ToolboxItem(true)]
[global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedDataSetSchema")]
[global::System.Xml.Serialization.XmlRootAttribute("dsClientesDetalhe")]
[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.DataSet")]
public partial class dsClientesDetalhe : global::System.Data.DataSet {
    private ClientesDetalheDataTable tableClientesDetalhe;
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    public dsClientesDetalhe() {
        this.BeginInit();
        this.InitClass();
        this.EndInit();
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    private void InitClass() {
        this.DataSetName = "dsClientesDetalhe";
        this.tableClientesDetalhe = new ClientesDetalheDataTable();
        base.Tables.Add(this.tableClientesDetalhe);
        base.Tables.Add(new global::System.Data.DataTable("ProfissaoCliente"));
        foreach (string coluna in new string[] { "profissao", "pro_descricao" })
            base.Tables["ProfissaoCliente"].Columns.Add(coluna);
        base.Tables.Add(new global::System.Data.DataTable("ObservacaoCliente"));
        foreach (string coluna in new string[] { "cliente", "cliobs_obs" })
            base.Tables["ObservacaoCliente"].Columns.Add(coluna);
        base.Tables.Add(new global::System.Data.DataTable("ContatosCliente"));
        foreach (string coluna in new string[] { "cliente", "forma_contato", "clicon_tel", "clicon_contato" })
            base.Tables["ContatosCliente"].Columns.Add(coluna);
        base.Tables.Add(new global::System.Data.DataTable("ProdutoresCliente"));
        foreach (string coluna in new string[] { "cliente", "prod_fantasia", "prod_codigo" })
            base.Tables["ProdutoresCliente"].Columns.Add(coluna);
        base.Tables.Add(new global::System.Data.DataTable("PerfilCliente"));
        foreach (string coluna in new string[] { "cliente", "autxtcli_resposta", "autxt_descricao", "autxtperg_pergunta" })
            base.Tables["PerfilCliente"].Columns.Add(coluna);
        base.Tables.Add(new global::System.Data.DataTable("AgendamentosCliente"));
        foreach (string coluna in new string[] { "cliente", "cliagen_data", "cliagen_motivo" })
            base.Tables["AgendamentosCliente"].Columns.Add(coluna);
        base.Tables.Add(new global::System.Data.DataTable("ApolicesCliente"));
        foreach (string coluna in new string[] { "apoe_num_parcelas", "apoe_num_apolice", "apoe_tipo_apolice", "seg_fantasia", "ram_codigo", "apoe_vigencia_ate", "corretor", "apoe_status", "nprop", "pliq", "ptot", "indeniz", "apoe_cancelada", "tx_sin", "filial", "cliente" })
            base.Tables["ApolicesCliente"].Columns.Add(coluna);
        base.Tables.Add(new global::System.Data.DataTable("Detalhe"));
        foreach (string coluna in new string[] { "profissao", "endereco", "contatos", "observacoes", "produtores", "perfil", "agendamentos", "historico" })
            base.Tables["Detalhe"].Columns.Add(coluna);
    }
    
    [global::System.Serializable()]
    [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedTableSchema")]
    public partial class ClientesDetalheDataTable : global::System.Data.TypedTableBase<ClientesDetalheRow> {
        private global::System.Data.DataColumn columncliente;
        
        private global::System.Data.DataColumn columncli_nome;
        
        private global::System.Data.DataColumn columncli_res_uf;
        
        private global::System.Data.DataColumn columncli_tipo;
        
        private global::System.Data.DataColumn columncli_fantasia;
        
        private global::System.Data.DataColumn columngrupo_cliente;
        
        private global::System.Data.DataColumn columncorretor;
        
        private global::System.Data.DataColumn columncli_status;
        
        private global::System.Data.DataColumn columncli_dt_nascimento;
        
        private global::System.Data.DataColumn columncli_tipo_ender_mala_direta;
        
        private global::System.Data.DataColumn columncli_diames_aniv;
        
        private global::System.Data.DataColumn columncli_fis_cpf;
        
        private global::System.Data.DataColumn columncli_fis_sexo;
        
        private global::System.Data.DataColumn columncli_fis_estado_civil;
        
        private global::System.Data.DataColumn columncli_fis_empresa_trabalha;
        
        private global::System.Data.DataColumn columnprofissao;
        
        private global::System.Data.DataColumn columncli_fis_num_habilit;
        
        private global::System.Data.DataColumn columncli_fis_dt_prim_habilit;
        
        private global::System.Data.DataColumn columncli_fis_validade_habilit;
        
        private global::System.Data.DataColumn columncli_fis_num_registro;
        
        private global::System.Data.DataColumn columncli_jur_cgc;
        
        private global::System.Data.DataColumn columncli_jur_ramo_atuacao;
        
        private global::System.Data.DataColumn columncli_jur_contato;
        
        private global::System.Data.DataColumn columncli_res_endereco;
        
        private global::System.Data.DataColumn columncli_res_bairro;
        
        private global::System.Data.DataColumn columncli_res_cidade;
        
        private global::System.Data.DataColumn columncli_res_cep;
        
        private global::System.Data.DataColumn columncli_com_endereco;
        
        private global::System.Data.DataColumn columncli_com_bairro;
        
        private global::System.Data.DataColumn columncli_com_cidade;
        
        private global::System.Data.DataColumn columncli_com_uf;
        
        private global::System.Data.DataColumn columncli_com_cep;
        
        private global::System.Data.DataColumn columncli_def_user_numeric1;
        
        private global::System.Data.DataColumn columncli_def_user_numeric2;
        
        private global::System.Data.DataColumn columncli_def_user_numeric3;
        
        private global::System.Data.DataColumn columncli_def_user_text1;
        
        private global::System.Data.DataColumn columncli_def_user_text2;
        
        private global::System.Data.DataColumn columncli_def_user_text3;
        
        private global::System.Data.DataColumn columncli_def_user_data1;
        
        private global::System.Data.DataColumn columncli_def_user_data2;
        
        private global::System.Data.DataColumn columncli_def_user_data3;
        
        private global::System.Data.DataColumn columncli_fis_rg_num;
        
        private global::System.Data.DataColumn columncli_fis_rg_emissor;
        
        private global::System.Data.DataColumn columncli_fis_rg_dt_emissao;
        
        private global::System.Data.DataColumn columncli_fis_rg_uf;
        
        private global::System.Data.DataColumn columncli_fis_categoria_habilit;
        
        private global::System.Data.DataColumn columncli_fis_contato;
        
        private global::System.Data.DataColumn columncli_indicacao;
        
        private global::System.Data.DataColumn columncli_fis_num_filho;
        
        private global::System.Data.DataColumn columncli_fis_num_dependente;
        
        private global::System.Data.DataColumn columncli_fis_conjuge_nome;
        
        private global::System.Data.DataColumn columncli_fis_conjuge_dt_nasc;
        
        private global::System.Data.DataColumn columncli_fis_conjuge_sexo;
        
        private global::System.Data.DataColumn columncli_fis_conjuge_cpf;
        
        private global::System.Data.DataColumn columncli_litigio;
        
        private global::System.Data.DataColumn columncli_fis_conjuge_diames_aniv;
        
        private global::System.Data.DataColumn columncli_usu_criacao;
        
        private global::System.Data.DataColumn columncli_dt_criacao;
        
        private global::System.Data.DataColumn columncli_usu_edicao;
        
        private global::System.Data.DataColumn columncli_dt_edicao;
        
        private global::System.Data.DataColumn columncli_out_endereco;
        
        private global::System.Data.DataColumn columncli_out_bairro;
        
        private global::System.Data.DataColumn columncli_out_cidade;
        
        private global::System.Data.DataColumn columncli_out_cep;
        
        private global::System.Data.DataColumn columncli_out_uf;

        private global::System.Data.DataColumn columncli_nome_endereco_1;

        private global::System.Data.DataColumn columncli_nome_endereco_2;

        private global::System.Data.DataColumn columncli_nome_endereco_3;

        private global::System.Data.DataColumn columncli_codigo;
        
        private global::System.Data.DataColumn columncor_codigo;
        
        private global::System.Data.DataColumn columngrucli_descricao;
        
        private global::System.Data.DataColumn columncor_nome;
        
        private global::System.Data.DataColumn columncor_fantasia;
        
        private global::System.Data.DataColumn columncli_enviar_sms;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public event ClientesDetalheRowChangeEventHandler ClientesDetalheRowChanged;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public event ClientesDetalheRowChangeEventHandler ClientesDetalheRowDeleting;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public event ClientesDetalheRowChangeEventHandler ClientesDetalheRowDeleted;
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public void AddClientesDetalheRow(ClientesDetalheRow row) {
            this.Rows.Add(row);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public ClientesDetalheRow AddClientesDetalheRow(
                    int cliente, 
                    string cli_nome, 
                    string cli_res_uf, 
                    string cli_tipo, 
                    string cli_fantasia, 
                    string grupo_cliente, 
                    int corretor, 
                    string cli_status, 
                    System.DateTime cli_dt_nascimento, 
                    string cli_tipo_ender_mala_direta, 
                    string cli_diames_aniv, 
                    string cli_fis_cpf, 
                    string cli_fis_sexo, 
                    string cli_fis_estado_civil, 
                    string cli_fis_empresa_trabalha, 
                    string profissao, 
                    string cli_fis_num_habilit, 
                    System.DateTime cli_fis_dt_prim_habilit, 
                    System.DateTime cli_fis_validade_habilit, 
                    string cli_fis_num_registro, 
                    string cli_jur_cgc, 
                    string cli_jur_ramo_atuacao, 
                    string cli_jur_contato, 
                    string cli_res_endereco, 
                    string cli_res_bairro, 
                    string cli_res_cidade, 
                    string cli_res_cep, 
                    string cli_com_endereco, 
                    string cli_com_bairro, 
                    string cli_com_cidade, 
                    string cli_com_uf, 
                    string cli_com_cep, 
                    decimal cli_def_user_numeric1, 
                    decimal cli_def_user_numeric2, 
                    decimal cli_def_user_numeric3, 
                    string cli_def_user_text1, 
                    string cli_def_user_text2, 
                    string cli_def_user_text3, 
                    System.DateTime cli_def_user_data1, 
                    System.DateTime cli_def_user_data2, 
                    System.DateTime cli_def_user_data3, 
                    string cli_fis_rg_num, 
                    string cli_fis_rg_emissor, 
                    System.DateTime cli_fis_rg_dt_emissao, 
                    string cli_fis_rg_uf, 
                    string cli_fis_categoria_habilit, 
                    string cli_fis_contato, 
                    string cli_indicacao, 
                    int cli_fis_num_filho, 
                    int cli_fis_num_dependente, 
                    string cli_fis_conjuge_nome, 
                    System.DateTime cli_fis_conjuge_dt_nasc, 
                    string cli_fis_conjuge_sexo, 
                    string cli_fis_conjuge_cpf, 
                    string cli_litigio, 
                    string cli_fis_conjuge_diames_aniv, 
                    string cli_usu_criacao, 
                    System.DateTime cli_dt_criacao, 
                    string cli_usu_edicao, 
                    System.DateTime cli_dt_edicao, 
                    string cli_out_endereco, 
                    string cli_out_bairro, 
                    string cli_out_cidade, 
                    string cli_out_cep, 
                    string cli_out_uf, 
                    string cli_nome_endereco_1, 
                    string cli_nome_endereco_2, 
                    string cli_nome_endereco_3, 
                    string cli_codigo, 
                    string cor_codigo, 
                    string grucli_descricao, 
                    string cor_nome, 
                    string cor_fantasia, 
                    string cli_enviar_sms) {
            ClientesDetalheRow rowClientesDetalheRow = ((ClientesDetalheRow)(this.NewRow()));
            object[] columnValuesArray = new object[] {
                    cliente,
                    cli_nome,
                    cli_res_uf,
                    cli_tipo,
                    cli_fantasia,
                    grupo_cliente,
                    corretor,
                    cli_status,
                    cli_dt_nascimento,
                    cli_tipo_ender_mala_direta,
                    cli_diames_aniv,
                    cli_fis_cpf,
                    cli_fis_sexo,
                    cli_fis_estado_civil,
                    cli_fis_empresa_trabalha,
                    profissao,
                    cli_fis_num_habilit,
                    cli_fis_dt_prim_habilit,
                    cli_fis_validade_habilit,
                    cli_fis_num_registro,
                    cli_jur_cgc,
                    cli_jur_ramo_atuacao,
                    cli_jur_contato,
                    cli_res_endereco,
                    cli_res_bairro,
                    cli_res_cidade,
                    cli_res_cep,
                    cli_com_endereco,
                    cli_com_bairro,
                    cli_com_cidade,
                    cli_com_uf,
                    cli_com_cep,
                    cli_def_user_numeric1,
                    cli_def_user_numeric2,
                    cli_def_user_numeric3,
                    cli_def_user_text1,
                    cli_def_user_text2,
                    cli_def_user_text3,
                    cli_def_user_data1,
                    cli_def_user_data2,
                    cli_def_user_data3,
                    cli_fis_rg_num,
                    cli_fis_rg_emissor,
                    cli_fis_rg_dt_emissao,
                    cli_fis_rg_uf,
                    cli_fis_categoria_habilit,
                    cli_fis_contato,
                    cli_indicacao,
                    cli_fis_num_filho,
                    cli_fis_num_dependente,
                    cli_fis_conjuge_nome,
                    cli_fis_conjuge_dt_nasc,
                    cli_fis_conjuge_sexo,
                    cli_fis_conjuge_cpf,
                    cli_litigio,
                    cli_fis_conjuge_diames_aniv,
                    cli_usu_criacao,
                    cli_dt_criacao,
                    cli_usu_edicao,
                    cli_dt_edicao,
                    cli_out_endereco,
                    cli_out_bairro,
                    cli_out_cidade,
                    cli_out_cep,
                    cli_out_uf,
                    cli_nome_endereco_1,
                    cli_nome_endereco_2,
                    cli_nome_endereco_3,
                    cli_codigo,
                    cor_codigo,
                    grucli_descricao,
                    cor_nome,
                    cor_fantasia,
                    cli_enviar_sms};
            rowClientesDetalheRow.ItemArray = columnValuesArray;
            this.Rows.Add(rowClientesDetalheRow);
            return rowClientesDetalheRow;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public override global::System.Data.DataTable Clone() {
            ClientesDetalheDataTable cln = ((ClientesDetalheDataTable)(base.Clone()));
            cln.InitVars();
            return cln;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        protected override global::System.Data.DataTable CreateInstance() {
            return new ClientesDetalheDataTable();
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        internal void InitVars() {
            this.columncliente = base.Columns["cliente"];
            this.columncli_nome = base.Columns["cli_nome"];
            this.columncli_res_uf = base.Columns["cli_res_uf"];
            this.columncli_tipo = base.Columns["cli_tipo"];
            this.columncli_fantasia = base.Columns["cli_fantasia"];
            this.columngrupo_cliente = base.Columns["grupo_cliente"];
            this.columncorretor = base.Columns["corretor"];
            this.columncli_status = base.Columns["cli_status"];
            this.columncli_dt_nascimento = base.Columns["cli_dt_nascimento"];
            this.columncli_tipo_ender_mala_direta = base.Columns["cli_tipo_ender_mala_direta"];
            this.columncli_diames_aniv = base.Columns["cli_diames_aniv"];
            this.columncli_fis_cpf = base.Columns["cli_fis_cpf"];
            this.columncli_fis_sexo = base.Columns["cli_fis_sexo"];
            this.columncli_fis_estado_civil = base.Columns["cli_fis_estado_civil"];
            this.columncli_fis_empresa_trabalha = base.Columns["cli_fis_empresa_trabalha"];
            this.columnprofissao = base.Columns["profissao"];
            this.columncli_fis_num_habilit = base.Columns["cli_fis_num_habilit"];
            this.columncli_fis_dt_prim_habilit = base.Columns["cli_fis_dt_prim_habilit"];
            this.columncli_fis_validade_habilit = base.Columns["cli_fis_validade_habilit"];
            this.columncli_fis_num_registro = base.Columns["cli_fis_num_registro"];
            this.columncli_jur_cgc = base.Columns["cli_jur_cgc"];
            this.columncli_jur_ramo_atuacao = base.Columns["cli_jur_ramo_atuacao"];
            this.columncli_jur_contato = base.Columns["cli_jur_contato"];
            this.columncli_res_endereco = base.Columns["cli_res_endereco"];
            this.columncli_res_bairro = base.Columns["cli_res_bairro"];
            this.columncli_res_cidade = base.Columns["cli_res_cidade"];
            this.columncli_res_cep = base.Columns["cli_res_cep"];
            this.columncli_com_endereco = base.Columns["cli_com_endereco"];
            this.columncli_com_bairro = base.Columns["cli_com_bairro"];
            this.columncli_com_cidade = base.Columns["cli_com_cidade"];
            this.columncli_com_uf = base.Columns["cli_com_uf"];
            this.columncli_com_cep = base.Columns["cli_com_cep"];
            this.columncli_def_user_numeric1 = base.Columns["cli_def_user_numeric1"];
            this.columncli_def_user_numeric2 = base.Columns["cli_def_user_numeric2"];
            this.columncli_def_user_numeric3 = base.Columns["cli_def_user_numeric3"];
            this.columncli_def_user_text1 = base.Columns["cli_def_user_text1"];
            this.columncli_def_user_text2 = base.Columns["cli_def_user_text2"];
            this.columncli_def_user_text3 = base.Columns["cli_def_user_text3"];
            this.columncli_def_user_data1 = base.Columns["cli_def_user_data1"];
            this.columncli_def_user_data2 = base.Columns["cli_def_user_data2"];
            this.columncli_def_user_data3 = base.Columns["cli_def_user_data3"];
            this.columncli_fis_rg_num = base.Columns["cli_fis_rg_num"];
            this.columncli_fis_rg_emissor = base.Columns["cli_fis_rg_emissor"];
            this.columncli_fis_rg_dt_emissao = base.Columns["cli_fis_rg_dt_emissao"];
            this.columncli_fis_rg_uf = base.Columns["cli_fis_rg_uf"];
            this.columncli_fis_categoria_habilit = base.Columns["cli_fis_categoria_habilit"];
            this.columncli_fis_contato = base.Columns["cli_fis_contato"];
            this.columncli_indicacao = base.Columns["cli_indicacao"];
            this.columncli_fis_num_filho = base.Columns["cli_fis_num_filho"];
            this.columncli_fis_num_dependente = base.Columns["cli_fis_num_dependente"];
            this.columncli_fis_conjuge_nome = base.Columns["cli_fis_conjuge_nome"];
            this.columncli_fis_conjuge_dt_nasc = base.Columns["cli_fis_conjuge_dt_nasc"];
            this.columncli_fis_conjuge_sexo = base.Columns["cli_fis_conjuge_sexo"];
            this.columncli_fis_conjuge_cpf = base.Columns["cli_fis_conjuge_cpf"];
            this.columncli_litigio = base.Columns["cli_litigio"];
            this.columncli_fis_conjuge_diames_aniv = base.Columns["cli_fis_conjuge_diames_aniv"];
            this.columncli_usu_criacao = base.Columns["cli_usu_criacao"];
            this.columncli_dt_criacao = base.Columns["cli_dt_criacao"];
            this.columncli_usu_edicao = base.Columns["cli_usu_edicao"];
            this.columncli_dt_edicao = base.Columns["cli_dt_edicao"];
            this.columncli_out_endereco = base.Columns["cli_out_endereco"];
            this.columncli_out_bairro = base.Columns["cli_out_bairro"];
            this.columncli_out_cidade = base.Columns["cli_out_cidade"];
            this.columncli_out_cep = base.Columns["cli_out_cep"];
            this.columncli_out_uf = base.Columns["cli_out_uf"];
            this.columncli_nome_endereco_1 = base.Columns["cli_nome_endereco_1"];
            this.columncli_nome_endereco_2 = base.Columns["cli_nome_endereco_2"];
            this.columncli_nome_endereco_3 = base.Columns["cli_nome_endereco_3"];
            this.columncli_codigo = base.Columns["cli_codigo"];
            this.columncor_codigo = base.Columns["cor_codigo"];
            this.columngrucli_descricao = base.Columns["grucli_descricao"];
            this.columncor_nome = base.Columns["cor_nome"];
            this.columncor_fantasia = base.Columns["cor_fantasia"];
            this.columncli_enviar_sms = base.Columns["cli_enviar_sms"];
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public ClientesDetalheDataTable() {
            this.TableName = "ClientesDetalhe";
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private void InitClass() {
            this.columncliente = new global::System.Data.DataColumn("cliente", typeof(int), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncliente);
            this.columncli_nome = new global::System.Data.DataColumn("cli_nome", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_nome);
            this.columncli_res_uf = new global::System.Data.DataColumn("cli_res_uf", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_res_uf);
            this.columncli_tipo = new global::System.Data.DataColumn("cli_tipo", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_tipo);
            this.columncli_fantasia = new global::System.Data.DataColumn("cli_fantasia", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_fantasia);
            this.columngrupo_cliente = new global::System.Data.DataColumn("grupo_cliente", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columngrupo_cliente);
            this.columncorretor = new global::System.Data.DataColumn("corretor", typeof(int), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncorretor);
            this.columncli_status = new global::System.Data.DataColumn("cli_status", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_status);
            this.columncli_dt_nascimento = new global::System.Data.DataColumn("cli_dt_nascimento", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_dt_nascimento);
            this.columncli_tipo_ender_mala_direta = new global::System.Data.DataColumn("cli_tipo_ender_mala_direta", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_tipo_ender_mala_direta);
            this.columncli_diames_aniv = new global::System.Data.DataColumn("cli_diames_aniv", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_diames_aniv);
            this.columncli_fis_cpf = new global::System.Data.DataColumn("cli_fis_cpf", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_fis_cpf);
            this.columncli_fis_sexo = new global::System.Data.DataColumn("cli_fis_sexo", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_fis_sexo);
            this.columncli_fis_estado_civil = new global::System.Data.DataColumn("cli_fis_estado_civil", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_fis_estado_civil);
            this.columncli_fis_empresa_trabalha = new global::System.Data.DataColumn("cli_fis_empresa_trabalha", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_fis_empresa_trabalha);
            this.columnprofissao = new global::System.Data.DataColumn("profissao", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columnprofissao);
            this.columncli_fis_num_habilit = new global::System.Data.DataColumn("cli_fis_num_habilit", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_fis_num_habilit);
            this.columncli_fis_dt_prim_habilit = new global::System.Data.DataColumn("cli_fis_dt_prim_habilit", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_fis_dt_prim_habilit);
            this.columncli_fis_validade_habilit = new global::System.Data.DataColumn("cli_fis_validade_habilit", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_fis_validade_habilit);
            this.columncli_fis_num_registro = new global::System.Data.DataColumn("cli_fis_num_registro", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_fis_num_registro);
            this.columncli_jur_cgc = new global::System.Data.DataColumn("cli_jur_cgc", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_jur_cgc);
            this.columncli_jur_ramo_atuacao = new global::System.Data.DataColumn("cli_jur_ramo_atuacao", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_jur_ramo_atuacao);
            this.columncli_jur_contato = new global::System.Data.DataColumn("cli_jur_contato", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_jur_contato);
            this.columncli_res_endereco = new global::System.Data.DataColumn("cli_res_endereco", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_res_endereco);
            this.columncli_res_bairro = new global::System.Data.DataColumn("cli_res_bairro", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_res_bairro);
            this.columncli_res_cidade = new global::System.Data.DataColumn("cli_res_cidade", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_res_cidade);
            this.columncli_res_cep = new global::System.Data.DataColumn("cli_res_cep", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_res_cep);
            this.columncli_com_endereco = new global::System.Data.DataColumn("cli_com_endereco", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_com_endereco);
            this.columncli_com_bairro = new global::System.Data.DataColumn("cli_com_bairro", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_com_bairro);
            this.columncli_com_cidade = new global::System.Data.DataColumn("cli_com_cidade", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_com_cidade);
            this.columncli_com_uf = new global::System.Data.DataColumn("cli_com_uf", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_com_uf);
            this.columncli_com_cep = new global::System.Data.DataColumn("cli_com_cep", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_com_cep);
            this.columncli_def_user_numeric1 = new global::System.Data.DataColumn("cli_def_user_numeric1", typeof(decimal), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_def_user_numeric1);
            this.columncli_def_user_numeric2 = new global::System.Data.DataColumn("cli_def_user_numeric2", typeof(decimal), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_def_user_numeric2);
            this.columncli_def_user_numeric3 = new global::System.Data.DataColumn("cli_def_user_numeric3", typeof(decimal), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_def_user_numeric3);
            this.columncli_def_user_text1 = new global::System.Data.DataColumn("cli_def_user_text1", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_def_user_text1);
            this.columncli_def_user_text2 = new global::System.Data.DataColumn("cli_def_user_text2", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_def_user_text2);
            this.columncli_def_user_text3 = new global::System.Data.DataColumn("cli_def_user_text3", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_def_user_text3);
            this.columncli_def_user_data1 = new global::System.Data.DataColumn("cli_def_user_data1", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_def_user_data1);
            this.columncli_def_user_data2 = new global::System.Data.DataColumn("cli_def_user_data2", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_def_user_data2);
            this.columncli_def_user_data3 = new global::System.Data.DataColumn("cli_def_user_data3", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_def_user_data3);
            this.columncli_fis_rg_num = new global::System.Data.DataColumn("cli_fis_rg_num", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_fis_rg_num);
            this.columncli_fis_rg_emissor = new global::System.Data.DataColumn("cli_fis_rg_emissor", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_fis_rg_emissor);
            this.columncli_fis_rg_dt_emissao = new global::System.Data.DataColumn("cli_fis_rg_dt_emissao", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_fis_rg_dt_emissao);
            this.columncli_fis_rg_uf = new global::System.Data.DataColumn("cli_fis_rg_uf", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_fis_rg_uf);
            this.columncli_fis_categoria_habilit = new global::System.Data.DataColumn("cli_fis_categoria_habilit", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_fis_categoria_habilit);
            this.columncli_fis_contato = new global::System.Data.DataColumn("cli_fis_contato", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_fis_contato);
            this.columncli_indicacao = new global::System.Data.DataColumn("cli_indicacao", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_indicacao);
            this.columncli_fis_num_filho = new global::System.Data.DataColumn("cli_fis_num_filho", typeof(int), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_fis_num_filho);
            this.columncli_fis_num_dependente = new global::System.Data.DataColumn("cli_fis_num_dependente", typeof(int), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_fis_num_dependente);
            this.columncli_fis_conjuge_nome = new global::System.Data.DataColumn("cli_fis_conjuge_nome", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_fis_conjuge_nome);
            this.columncli_fis_conjuge_dt_nasc = new global::System.Data.DataColumn("cli_fis_conjuge_dt_nasc", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_fis_conjuge_dt_nasc);
            this.columncli_fis_conjuge_sexo = new global::System.Data.DataColumn("cli_fis_conjuge_sexo", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_fis_conjuge_sexo);
            this.columncli_fis_conjuge_cpf = new global::System.Data.DataColumn("cli_fis_conjuge_cpf", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_fis_conjuge_cpf);
            this.columncli_litigio = new global::System.Data.DataColumn("cli_litigio", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_litigio);
            this.columncli_fis_conjuge_diames_aniv = new global::System.Data.DataColumn("cli_fis_conjuge_diames_aniv", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_fis_conjuge_diames_aniv);
            this.columncli_usu_criacao = new global::System.Data.DataColumn("cli_usu_criacao", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_usu_criacao);
            this.columncli_dt_criacao = new global::System.Data.DataColumn("cli_dt_criacao", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_dt_criacao);
            this.columncli_usu_edicao = new global::System.Data.DataColumn("cli_usu_edicao", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_usu_edicao);
            this.columncli_dt_edicao = new global::System.Data.DataColumn("cli_dt_edicao", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_dt_edicao);
            this.columncli_out_endereco = new global::System.Data.DataColumn("cli_out_endereco", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_out_endereco);
            this.columncli_out_bairro = new global::System.Data.DataColumn("cli_out_bairro", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_out_bairro);
            this.columncli_out_cidade = new global::System.Data.DataColumn("cli_out_cidade", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_out_cidade);
            this.columncli_out_cep = new global::System.Data.DataColumn("cli_out_cep", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_out_cep);
            this.columncli_out_uf = new global::System.Data.DataColumn("cli_out_uf", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_out_uf);
            this.columncli_nome_endereco_1 = new global::System.Data.DataColumn("cli_nome_endereco_1", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_nome_endereco_1);
            this.columncli_nome_endereco_2 = new global::System.Data.DataColumn("cli_nome_endereco_2", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_nome_endereco_2);
            this.columncli_nome_endereco_3 = new global::System.Data.DataColumn("cli_nome_endereco_3", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_nome_endereco_3);
            this.columncli_codigo = new global::System.Data.DataColumn("cli_codigo", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_codigo);
            this.columncor_codigo = new global::System.Data.DataColumn("cor_codigo", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncor_codigo);
            this.columngrucli_descricao = new global::System.Data.DataColumn("grucli_descricao", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columngrucli_descricao);
            this.columncor_nome = new global::System.Data.DataColumn("cor_nome", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncor_nome);
            this.columncor_fantasia = new global::System.Data.DataColumn("cor_fantasia", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncor_fantasia);
            this.columncli_enviar_sms = new global::System.Data.DataColumn("cli_enviar_sms", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncli_enviar_sms);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
            return new ClientesDetalheRow(builder);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        protected override global::System.Type GetRowType() {
            return typeof(ClientesDetalheRow);
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    public delegate void ClientesDetalheRowChangeEventHandler(object sender, ClientesDetalheRowChangeEvent e);
    
    public partial class ClientesDetalheRow : global::System.Data.DataRow {
        
        private ClientesDetalheDataTable tableClientesDetalhe;
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        internal ClientesDetalheRow(global::System.Data.DataRowBuilder rb) : 
                base(rb) {
            this.tableClientesDetalhe = ((ClientesDetalheDataTable)(this.Table));
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
    public class ClientesDetalheRowChangeEvent : global::System.EventArgs {
        
        private ClientesDetalheRow eventRow;
        
        private global::System.Data.DataRowAction eventAction;
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public ClientesDetalheRowChangeEvent(ClientesDetalheRow row, global::System.Data.DataRowAction action) {
            this.eventRow = row;
            this.eventAction = action;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public ClientesDetalheRow Row {
            get {
                return this.eventRow;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public global::System.Data.DataRowAction Action {
            get {
                return this.eventAction;
            }
        }
    }
}
