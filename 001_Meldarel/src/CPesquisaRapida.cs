/*
 * Searches one text across clients, client producers, insurance documents, vehicle item data,
 * insured objects and document producers, and collects every hit into one six-column DataTable for
 * a grid. pesquisar strips separator characters from the text, builds the table through
 * inicializaDataTable, and then runs six SQL queries in turn. All six use the same connection and
 * the same command, which share one @texto LIKE parameter. Each query narrows the records in SQL.
 * Most of the loops then re-check the columns in memory and add a grid row for each matching
 * column group, labelled with where the hit was and what matched. The fields drReader and
 * dtPesquisa hold the current reader and the growing result between these steps.
 */
using System;
using System.Linq;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using Meldarel.Lib;

/// <summary>
/// Descrição resumida de CPesquisaRapida
/// </summary>
public class CPesquisaRapida
{
    #region Atributos da Classe
    /// <summary>
    /// Holds the reader of whichever query is running. Each reader is closed before the next
    /// ExecuteReader on the same command, because ADO.NET allows only one open reader per
    /// connection unless multiple active result sets are enabled.
    /// </summary>
    private SqlDataReader drReader;
    /// <summary>
    /// Result table for the current search. It is replaced by a new instance at the start of every
    /// pesquisar call, so a table returned by an earlier call keeps its rows when the same object
    /// searches again.
    /// </summary>
    private DataTable dtPesquisa;
    #endregion

    /// <summary>
    /// Nothing is set up here. The result table is built for each search by inicializaDataTable and
    /// the connection is opened inside pesquisar.
    /// </summary>
    public CPesquisaRapida()
    {
        
    }

    #region Métodos da Classe
    /*
     * Descrição: Método responsável por realizar a busca de acordo com o 
     * texto pesquisado pelo usuário.
     */
    public DataTable pesquisar(string argTextoPesquisa, out int totalLinhas)
    {
        // The connection string is read from ASP.NET application state under the key "CS". This
        // only works inside a web request whose application has that entry set, because
        // HttpContext.Current is null outside a request.
        SqlConnection SqlCn = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
        SqlCommand SqlCm = new SqlCommand();

        SqlCm.Connection = SqlCn;
        // The command object is reused for all six queries, and CommandTimeout applies to each
        // execution on its own. A slow search can therefore take up to six times this limit in
        // total.
        SqlCm.CommandTimeout = 60;

        // Extra filter appended to most document queries. It keeps only documents whose
        // apoe_vigencia_ate is not earlier than the server's current date and time from getDate(),
        // and whose apoe_cancelada is 'N'. The text starts with " and", so it must follow a
        // complete WHERE condition.
        string s = " and apoe_vigencia_ate >= getDate() and apoe_cancelada = 'N'";

        //verifica se o texto contém alguma notação
        string[] caracteresParaRemocao = { "/", ".", "-", "\\" };
        // Separators are removed so formatted and unformatted identifiers compare alike; for
        // example "123.456.789-00" becomes "12345678900". The same array is passed to
        // cTelveTro.UIC_Tira_Separadores for every SQL column, and every in-memory check below
        // compares against this stripped text. A null search text fails here, before the try
        // block, so its exception reaches the caller without the wrapping done in the catch.
        argTextoPesquisa = this.formataTextoPesquisa(argTextoPesquisa, caracteresParaRemocao);

        //cria a datatable que conterá o resultado da pesquisa
        //os campos desta data table serão a grid
        this.inicializaDataTable();

        // Supplies the extra WHERE text that is appended after each query's own conditions through
        // getCriticaCliente and getCriticaApolice. The strings passed to these methods are the
        // table aliases used in the query they are appended to.
        CCritica classeCritica = new CCritica();

        SqlCm.Parameters.Clear();
        // The text is wrapped in % wildcards so that each LIKE finds it anywhere in a column;
        // "12345678900" is sent as "%12345678900%". The parameter is added once and every
        // CommandText below refers to @texto, so the user's text is never spliced into the SQL
        // strings.
        SqlCm.Parameters.Add(new SqlParameter("@texto",
            SqlDbType.VarChar,
            60)).Value =
            "%" +
            argTextoPesquisa +
            "%";
        // All database work sits in this try block. Any failure is rewrapped by the catch below,
        // and the finally block releases the connection and command either way.
        try
        {
            SqlCn.Open();

            //========================================================
            //CHAVE SEGURANÇA:  CADASTRO CLIENTES
            //========================================================
            SqlCm.CommandText = "select " +
                                    "cliente" + "," +
                                    "cli_fantasia" + "," +
                                    "cli_nome" + "," +
                                    "cli_fis_cpf" + "," +
                                    "cli_jur_cgc" + "," +
                                    "cor_nome" + "," +
                                    "cor_fantasia" + "," +
                                    "cli_fis_rg_num" + "," +
                                    "cli_codigo" + "," +
                                    "c.grupo_cliente" + "," +
                                    "grucli_descricao" +
                                " from clientes c " +
                                "inner join corretores co " +
                                    "on c.corretor = co.corretor " + 
                                "inner join grupos_clientes gp " +
                                    "on c.grupo_cliente = gp.grupo_cliente " + 
                                "where (" + 
                                    cTelveTro.UIC_Tira_Separadores("cli_nome", caracteresParaRemocao) + " like @texto" + 
                                    " or " + 
                                    cTelveTro.UIC_Tira_Separadores("cli_fantasia", caracteresParaRemocao) + " like @texto" + 
                                    " or " +
                                    cTelveTro.UIC_Tira_Separadores("cli_fis_cpf", caracteresParaRemocao) + " like @texto" +
                                    " or " +
                                    cTelveTro.UIC_Tira_Separadores("cli_jur_cgc", caracteresParaRemocao) + " like @texto" +
                                    " or " +
                                    cTelveTro.UIC_Tira_Separadores("cor_nome", caracteresParaRemocao) + " like @texto" +
                                    " or " +
                                    cTelveTro.UIC_Tira_Separadores("cor_fantasia", caracteresParaRemocao) + " like @texto" +
                                    " or " +
                                    cTelveTro.UIC_Tira_Separadores("grucli_descricao", caracteresParaRemocao) + " like @texto" +
                                    " or " +
                                    cTelveTro.UIC_Tira_Separadores("c.grupo_cliente", caracteresParaRemocao) + " like @texto" +
                                    " or " +
                                    cTelveTro.UIC_Tira_Separadores("cli_fis_rg_num", caracteresParaRemocao) + " like @texto" +
                                    ") " +
                                classeCritica.getCriticaCliente("co", "c", "c", "c");

            //os campos da grid serão:
            //      código do campo
            //      tabela
            //      campo chave
            //      código do campo chave
            //      fantasia do campo
            drReader = SqlCm.ExecuteReader();
            // One client record may add several rows, one for each matching column group. For
            // example, with the text "SILVA", a client named "JOAO SILVA" whose broker is "SILVA
            // CORRETORA" adds a "Nome do Cliente" row and a "Nome do Corretor" row, as long as
            // neither fantasia column contains the text. Both rows point to the same client.
            while (drReader.Read())
            {
                // The SQL WHERE only decides which records come back. These in-memory checks
                // decide which grid rows each record adds and with which label. They compare in
                // upper case and remove only the CPF/CNPJ separators, so a record the query matched
                // can still add no row here.
                if (drReader["cli_fantasia"].ToString().ToUpper().Contains(argTextoPesquisa.ToUpper()))
                {
                    // Row layout: found text, location, internal key (cliente), client code,
                    // client fantasia for display, and a label for the matched column. In each
                    // if/else pair the fantasia column is checked first, so a record matching both
                    // its fantasia and its name adds only the fantasia row.
                    dtPesquisa.Rows.Add(new string[] {
                        drReader["cli_fantasia"].ToString(),
                        "Cadastro Clientes",
                        drReader["cliente"].ToString(),
                        drReader["cli_codigo"].ToString(),
                        drReader["cli_fantasia"].ToString(),
                        "Fantasia do Cliente"
                    });
                }
                else if (drReader["cli_nome"].ToString().ToUpper().Contains(argTextoPesquisa.ToUpper()))
                {
                    dtPesquisa.Rows.Add(new string[] {
                        drReader["cli_nome"].ToString(),
                        "Cadastro Clientes",
                        drReader["cliente"].ToString(),
                        drReader["cli_codigo"].ToString(),
                        drReader["cli_fantasia"].ToString(),
                        "Nome do Cliente"
                    });
                }

                // Hyphens and dots are removed from the CPF before comparing, so a stored CPF with
                // punctuation matches the separator-free search text as on the SQL side.
                if (drReader["cli_fis_cpf"].ToString().Replace("-", "").Replace(".", "").ToUpper()
                    .Contains(argTextoPesquisa.ToUpper()))
                {
                    // CPF is tried before CNPJ. A record whose CPF and CNPJ both contain the text
                    // adds only the CPF row. The CNPJ check below also strips slashes before
                    // comparing.
                    dtPesquisa.Rows.Add(new string[] {
                        drReader["cli_fis_cpf"].ToString(),
                        "Cadastro Clientes",
                        drReader["cliente"].ToString(),
                        drReader["cli_codigo"].ToString(),
                        drReader["cli_fantasia"].ToString(),
                        "CPF do Cliente"
                    });
                }
                else if (drReader["cli_jur_cgc"].ToString().Replace("-", "").Replace("/", "").Replace(".", "").ToUpper()
                    .Contains(argTextoPesquisa.ToUpper()))
                {
                    dtPesquisa.Rows.Add(new string[] {
                        drReader["cli_jur_cgc"].ToString(),
                        "Cadastro Clientes",
                        drReader["cliente"].ToString(),
                        drReader["cli_codigo"].ToString(),
                        drReader["cli_fantasia"].ToString(),
                        "CNPJ do Cliente"
                    });
                }

                // The broker columns come from the corretores join, so every client record carries
                // its broker's name and fantasia. A broker match still lists the client's key and
                // code, so the grid row leads to the client record and not to the broker.
                if (drReader["cor_fantasia"].ToString().ToUpper()
                    .Contains(argTextoPesquisa.ToUpper()))
                {
                    dtPesquisa.Rows.Add(new string[] {
                        drReader["cor_fantasia"].ToString(),
                        "Cadastro Clientes",
                        drReader["cliente"].ToString(),
                        drReader["cli_codigo"].ToString(),
                        drReader["cli_fantasia"].ToString(),
                        "Fantasia do Corretor"
                    });
                }
                else if (drReader["cor_nome"].ToString().ToUpper().Contains(argTextoPesquisa.ToUpper()))
                {
                    dtPesquisa.Rows.Add(new string[] {
                        drReader["cor_nome"].ToString(),
                        "Cadastro Clientes",
                        drReader["cliente"].ToString(),
                        drReader["cli_codigo"].ToString(),
                        drReader["cli_fantasia"].ToString(),
                        "Nome do Corretor"
                    });
                }

                // The group code is compared as its string form. Searching "1" therefore matches
                // any code whose text contains that digit, such as "10" or "21", and each match
                // adds a "Código Grupo Cliente" row.
                if (drReader["grupo_cliente"].ToString().ToUpper()
                    .Contains(argTextoPesquisa.ToUpper()))
                {
                    dtPesquisa.Rows.Add(new string[] {
                        drReader["grupo_cliente"].ToString(),
                        "Cadastro Clientes",
                        drReader["cliente"].ToString(),
                        drReader["cli_codigo"].ToString(),
                        drReader["cli_fantasia"].ToString(),
                        "Código Grupo Cliente"
                    });
                }
                
                // The group description is checked separately from the group code. A record whose
                // code and description both contain the text adds two rows.
                if (drReader["grucli_descricao"].ToString().ToUpper()
                    .Contains(argTextoPesquisa.ToUpper()))
                {
                    dtPesquisa.Rows.Add(new string[] {
                        drReader["grucli_descricao"].ToString(),
                        "Cadastro Clientes",
                        drReader["cliente"].ToString(),
                        drReader["cli_codigo"].ToString(),
                        drReader["cli_fantasia"].ToString(),
                        "Descrição Grupo Cliente"
                    });
                }

                // Hyphens and dots are also dropped from the RG before comparing, so a stored
                // "12.345.678-9" is compared as "123456789".
                if (drReader["cli_fis_rg_num"].ToString().Replace("-", "").Replace(".", "")
                    .ToUpper().Contains(argTextoPesquisa.ToUpper()))
                {
                    dtPesquisa.Rows.Add(new string[] {
                        drReader["cli_fis_rg_num"].ToString(),
                        "Cadastro Clientes",
                        drReader["cliente"].ToString(),
                        drReader["cli_codigo"].ToString(),
                        drReader["cli_fantasia"].ToString(),
                        "RG do Cliente"
                    });
                }
            }
            // Must be closed before CommandText is replaced and ExecuteReader runs again on the
            // same connection.
            drReader.Close();

            //========================================================
            //CHAVE SEGURANÇA:  CADASTRO CLIENTES (PRODUTORES)
            //========================================================
            SqlCm.CommandText = "select " +
                                    "c.cliente" + "," +
                                    "cli_fantasia" + "," +
                                    "prod_nome" + "," +
                                    "prod_fantasia" + "," +
                                    "cli_codigo" +
                                " from clientes c " +
                                "inner join clientes_produtores cp " +
                                    "ON c.cliente = cp.cliente " + 
                                "inner join produtores p " +
                                    "ON cp.produtor = p.produtor " + 
                                "where ( " +
                                    cTelveTro.UIC_Tira_Separadores("prod_nome", caracteresParaRemocao) + " like @texto" +
                                    " or " +
                                    cTelveTro.UIC_Tira_Separadores("prod_fantasia", caracteresParaRemocao) + " like @texto" +
                                    ") " +
                                classeCritica.getCriticaCliente("c", "c", "c", "c");

            // Clients are joined to their producers through clientes_produtores. A client linked
            // to several matching producers returns one record per link, so the same client can
            // appear in several rows.
            drReader = SqlCm.ExecuteReader();
            while (drReader.Read())
            {
                // The fantasia is again preferred over the name. The row keeps the client's key
                // and code, so the grid opens the client even though the match was on the
                // producer.
                if (drReader["prod_fantasia"].ToString().ToUpper().Contains(argTextoPesquisa.ToUpper()))
                {
                    dtPesquisa.Rows.Add(new string[] {
                        drReader["prod_fantasia"].ToString(),
                        "Cadastro Clientes",
                        drReader["cliente"].ToString(),
                        drReader["cli_codigo"].ToString(),
                        drReader["cli_fantasia"].ToString(),
                        "Fantasia do Produtor"
                    });
                }
                else if (drReader["prod_nome"].ToString().ToUpper()
                    .Contains(argTextoPesquisa.ToUpper()))
                {
                    dtPesquisa.Rows.Add(new string[] {
                        drReader["prod_nome"].ToString(),
                        "Cadastro Clientes",
                        drReader["cliente"].ToString(),
                        drReader["cli_codigo"].ToString(),
                        drReader["cli_fantasia"].ToString(),
                        "Nome do Produtor"
                    });
                }
            }
            drReader.Close();

            //========================================================
            //CHAVE SEGURANÇA:  CADASTRO DOCUMENTOS E CADASTRO ENDOSSOS
            //========================================================
            SqlCm.CommandText = "select " +
                                    "apoe_num_proposta" + "," +
                                    "cli_nome" + "," +
                                    "cli_fantasia" + "," +
                                    "apoe_num_seg" + "," +
                                    "seg_nome" + "," +
                                    "seg_fantasia" + "," +
                                    "ram_descricao" + "," +
                                    "ram_fantasia" + "," +
                                    "cor_nome" + "," +
                                    "cor_fantasia" + "," +
                                    "apoe_tipo_documento" + "," +
                                    "apoe_num_apolice" +
                                " from apolices_elem ae " +
                                "inner join clientes c " +
                                    "on ae.cliente = c.cliente " + 
                                "inner join seguradoras s " +
                                    "on ae.seguradora = s.seguradora " +
                                "inner join ramos r " +
                                    "on ae.ramo = r.ramo " +
                                "inner join corretores co " +
                                    "on ae.corretor = co.corretor " +
                                "where ( " + 
                                    cTelveTro.UIC_Tira_Separadores("apoe_num_proposta", caracteresParaRemocao) + " like @texto" +
                                    " or " +
                                    cTelveTro.UIC_Tira_Separadores("apoe_num_seg", caracteresParaRemocao) + " like @texto" +
                                    " or " +
                                    cTelveTro.UIC_Tira_Separadores("seg_nome", caracteresParaRemocao) + " like @texto" +
                                    " or " +
                                    cTelveTro.UIC_Tira_Separadores("seg_fantasia", caracteresParaRemocao) + " like @texto" +
                                    " or " +
                                    cTelveTro.UIC_Tira_Separadores("ram_descricao", caracteresParaRemocao) + " like @texto" +
                                    " or " +
                                    cTelveTro.UIC_Tira_Separadores("ram_fantasia", caracteresParaRemocao) + " like @texto" +
                                    " or " +
                                    cTelveTro.UIC_Tira_Separadores("cor_nome", caracteresParaRemocao) + " like @texto" +
                                    " or " +
                                    cTelveTro.UIC_Tira_Separadores("cor_fantasia", caracteresParaRemocao) + " like @texto" +
                                    " or " +
                                    cTelveTro.UIC_Tira_Separadores("cli_nome", caracteresParaRemocao) + " like @texto" +
                                    " or " +
                                    cTelveTro.UIC_Tira_Separadores("cli_fantasia", caracteresParaRemocao) + " like @texto" +
                                ") " +
                                    classeCritica.getCriticaApolice("ae", "ae", "ae", "ae", "ae", "ae") + s;
            // Holds the location text for the current record. The loops below set it from the
            // document type at the start of every iteration, so no value carries over from one
            // record to the next.
            string local = "";

            //os campos da grid serão:
            //      código do campo
            //      tabela
            //      campo chave (proposta ou apólice se estiver emitida)
            //      código do campo chave (proposta ou apólice se estiver emitida)
            //      fantasia do campo
            //      o que foi encontrado
            drReader = SqlCm.ExecuteReader();
            // From here on the key columns hold document numbers: CodigoInterno gets
            // apoe_num_proposta and Codigo gets apoe_num_apolice. A database null in either column
            // becomes an empty string through ToString.
            while (drReader.Read())
            {
                // A type equal to Constantes.CWB.TIPO_DOC_APOLICE sends the row to the documents
                // location constant. Any other value sends it to the endorsements location
                // constant.
                if (drReader["apoe_tipo_documento"].ToString().Equals(Constantes.CWB.TIPO_DOC_APOLICE))
                {
                    local = Constantes.CWB.PESQUISA_RAPIDA_LOCAL_CADASTRO_DOCUMENTOS;
                }
                else
                {
                    local = Constantes.CWB.PESQUISA_RAPIDA_LOCAL_CADASTRO_ENDOSSOS;
                }

                // One document can add up to six rows: one each for client, proposal number,
                // insurer proposal number, insurer, ramo and broker. The apólice number is
                // returned for display only and is not searched, either here or in the SQL.
                if (drReader["cli_fantasia"].ToString().ToUpper().Contains(argTextoPesquisa.ToUpper()))
                {
                    dtPesquisa.Rows.Add(new string[] {
                        drReader["cli_fantasia"].ToString(),
                        local,
                        drReader["apoe_num_proposta"].ToString(),
                        drReader["apoe_num_apolice"].ToString(),
                        drReader["cli_fantasia"].ToString(),
                        "Fantasia do Cliente"
                    });
                }
                else if (drReader["cli_nome"].ToString().ToUpper().Contains(argTextoPesquisa.ToUpper()))
                {
                    dtPesquisa.Rows.Add(new string[] {
                        drReader["cli_nome"].ToString(),
                        local,
                        drReader["apoe_num_proposta"].ToString(),
                        drReader["apoe_num_apolice"].ToString(),
                        drReader["cli_fantasia"].ToString(),
                        "Nome do Cliente"
                    });
                }

                if (drReader["apoe_num_proposta"].ToString().ToUpper()
                    .Contains(argTextoPesquisa.ToUpper()))
                {
                    dtPesquisa.Rows.Add(new string[] {
                        drReader["apoe_num_proposta"].ToString(),
                        local,
                        drReader["apoe_num_proposta"].ToString(),
                        drReader["apoe_num_apolice"].ToString(),
                        drReader["cli_fantasia"].ToString(),
                        "Número da Proposta"
                    });
                }

                // apoe_num_seg gets its own label, separate from the internal proposal number. A
                // document whose two numbers both contain the text adds two rows.
                if (drReader["apoe_num_seg"].ToString().ToUpper()
                    .Contains(argTextoPesquisa.ToUpper()))
                {
                    dtPesquisa.Rows.Add(new string[] {
                        drReader["apoe_num_seg"].ToString(),
                        local,
                        drReader["apoe_num_proposta"].ToString(),
                        drReader["apoe_num_apolice"].ToString(),
                        drReader["cli_fantasia"].ToString(),
                        "Número da Proposta Seguradora"
                    });
                }

                // The insurer, ramo and broker checks each add at most one row, preferring the
                // fantasia over the full name or description.
                if (drReader["seg_fantasia"].ToString().ToUpper().Contains(argTextoPesquisa.ToUpper()))
                {
                    dtPesquisa.Rows.Add(new string[] {
                        drReader["seg_fantasia"].ToString(),
                        local,
                        drReader["apoe_num_proposta"].ToString(),
                        drReader["apoe_num_apolice"].ToString(),
                        drReader["cli_fantasia"].ToString(),
                        "Fantasia da Seguradora"
                    });
                }
                else if (drReader["seg_nome"].ToString().ToUpper().Contains(argTextoPesquisa.ToUpper()))
                {
                    dtPesquisa.Rows.Add(new string[] {
                        drReader["seg_nome"].ToString(),
                        local,
                        drReader["apoe_num_proposta"].ToString(),
                        drReader["apoe_num_apolice"].ToString(),
                        drReader["cli_fantasia"].ToString(),
                        "Nome da Seguradora"
                    });
                }

                if (drReader["ram_fantasia"].ToString().ToUpper().Contains(argTextoPesquisa.ToUpper()))
                {
                    dtPesquisa.Rows.Add(new string[] {
                        drReader["ram_fantasia"].ToString(),
                        local,
                        drReader["apoe_num_proposta"].ToString(),
                        drReader["apoe_num_apolice"].ToString(),
                        drReader["cli_fantasia"].ToString(),
                        "Fantasia do Ramo"
                    });
                }
                else if (drReader["ram_descricao"].ToString().ToUpper().Contains(argTextoPesquisa.ToUpper()))
                {
                    dtPesquisa.Rows.Add(new string[] {
                        drReader["ram_descricao"].ToString(),
                        local,
                        drReader["apoe_num_proposta"].ToString(),
                        drReader["apoe_num_apolice"].ToString(),
                        drReader["cli_fantasia"].ToString(),
                        "Descrição do Ramo"
                    });
                }

                if (drReader["cor_fantasia"].ToString().ToUpper().Contains(argTextoPesquisa.ToUpper()))
                {
                    dtPesquisa.Rows.Add(new string[] {
                        drReader["cor_fantasia"].ToString(),
                        local,
                        drReader["apoe_num_proposta"].ToString(),
                        drReader["apoe_num_apolice"].ToString(),
                        drReader["cli_fantasia"].ToString(),
                        "Fantasia do Corretor"
                    });
                }
                else if (drReader["cor_nome"].ToString().ToUpper().Contains(argTextoPesquisa.ToUpper()))
                {
                    dtPesquisa.Rows.Add(new string[] {
                        drReader["cor_nome"].ToString(),
                        local,
                        drReader["apoe_num_proposta"].ToString(),
                        drReader["apoe_num_apolice"].ToString(),
                        drReader["cli_fantasia"].ToString(),
                        "Nome do Corretor"
                    });
                }
            }
            drReader.Close();

            //========================================================
            //CHAVE SEGURANÇA:  CADASTRO DOCUMENTOS E CADASTRO ENDOSSOS (SEÇÃO 1)
            //========================================================
            local = "";
            // Vehicle search over tpl_1 items, built as a UNION ALL of two branches. The first
            // branch takes items stored on a non-cancelling endorsement ('E', status 'P') of an
            // 'A' document and reports them under that original document's numbers. The second
            // branch takes items stored on the 'A' document itself whose apoeit_sequencial does
            // not reappear on such an endorsement. An item replaced by an endorsement is therefore
            // found through the endorsement's copy. UNION ALL keeps duplicates, so an item found
            // through two endorsements returns twice.
            SqlCm.CommandText = "SELECT ae.apoe_num_proposta, ae.apoe_num_apolice, ae.apoe_tipo_documento, cli_fantasia, campo_00010, campo_00015 " + 
                                    "FROM apolices_elem ae, " + 
                                        "apolices_elem ae1, " +
                                        "tpl_1 t, " +
                                        "clientes cli " +
                                    "WHERE ae1.apoe_num_proposta_orig = ae.apoe_num_proposta " + 
                                    "AND ae1.apoe_num_proposta = t.apoe_num_proposta " +
                                    "AND ae.cliente = cli.cliente " + 
                                    "AND ae1.apoe_end_cancelamento = 'N' " +
                                    "AND ae1.apoe_tipo_documento = 'E' " +
                                    "AND ae1.apoe_status = 'P' " +
                                    "AND ae1.apoe_num_proposta_orig in " +
                                        "(select apoe_num_proposta from apolices_elem ae where ae.apoe_tipo_documento = 'A') " +
                                    "AND ae.apoe_cancelada = 'N' " +
                                    "AND ( " + 
                                        cTelveTro.UIC_Tira_Separadores("campo_00010", caracteresParaRemocao) + " like @texto" +
                                        " or " +
                                        cTelveTro.UIC_Tira_Separadores("campo_00015", caracteresParaRemocao) + " like @texto" +
                                    ") " +
                                    classeCritica.getCriticaApolice("ae", "ae", "ae", "ae", "ae", "ae") +
                                    " and ae.apoe_vigencia_ate >= getDate() " +
                                    "UNION ALL " +
                                    "SELECT ae.apoe_num_proposta, ae.apoe_num_apolice, ae.apoe_tipo_documento, cli_fantasia, campo_00010, campo_00015 " +
                                    "FROM clientes cli INNER JOIN " +
                                    "apolices_elem ae ON cli.cliente = ae.cliente INNER JOIN " +
                                    "tpl_1 t ON ae.apoe_num_proposta = t.apoe_num_proposta " +
                                    "WHERE t.apoeit_sequencial not in " +
                                    "(SELECT aei2.apoeit_sequencial FROM apolices_elem ae2, apolice_elem_itens aei2 WHERE " +
                                    "ae2.apoe_num_proposta = aei2.apoe_num_proposta AND ae2.apoe_num_proposta_orig = ae.apoe_num_proposta " +
                                    " AND ae2.apoe_tipo_documento = 'E' " +
                                    " AND ae2.apoe_end_cancelamento = 'N' " +
                                    " AND ae2.apoe_status = 'P') " +
                                    "AND ae.apoe_tipo_documento = 'A' " +
                                    "AND ( " +
                                        cTelveTro.UIC_Tira_Separadores("campo_00010", caracteresParaRemocao) + " like @texto" +
                                        " or " +
                                        cTelveTro.UIC_Tira_Separadores("campo_00015", caracteresParaRemocao) + " like @texto" +
                                    ") " +
                                    classeCritica.getCriticaApolice("ae", "ae", "ae", "ae", "ae", "ae") + s;

            // In both branches the location follows the type of the original document ae, not the
            // type of the endorsement that holds the item.
            drReader = SqlCm.ExecuteReader();
            while (drReader.Read())
            {
                if (drReader["apoe_tipo_documento"].ToString().Equals(Constantes.CWB.TIPO_DOC_APOLICE))
                {
                    local = Constantes.CWB.PESQUISA_RAPIDA_LOCAL_CADASTRO_DOCUMENTOS;
                }
                else
                {
                    local = Constantes.CWB.PESQUISA_RAPIDA_LOCAL_CADASTRO_ENDOSSOS;
                }

                // The two vehicle columns are checked independently. An item whose campo_00010 and
                // campo_00015 both contain the text adds one "Chassi" row and one "Renavam" row.
                if (drReader["campo_00010"].ToString().ToUpper().Contains(argTextoPesquisa.ToUpper()))
                {
                    dtPesquisa.Rows.Add(new string[] {
                        drReader["campo_00010"].ToString(),
                        local,
                        drReader["apoe_num_proposta"].ToString(),
                        drReader["apoe_num_apolice"].ToString(),
                        drReader["cli_fantasia"].ToString(),
                        "Chassi do Automóvel"
                    });
                }

                if (drReader["campo_00015"].ToString().ToUpper().Contains(argTextoPesquisa.ToUpper()))
                {
                    dtPesquisa.Rows.Add(new string[] {
                        drReader["campo_00015"].ToString(),
                        local,
                        drReader["apoe_num_proposta"].ToString(),
                        drReader["apoe_num_apolice"].ToString(),
                        drReader["cli_fantasia"].ToString(),
                        "Renavam do Automóvel"
                    });
                }
            }
            drReader.Close();

            //========================================================
            //CHAVE SEGURANÇA:  CADASTRO DOCUMENTOS E CADASTRO ENDOSSOS (SEÇÃO 2)
            //========================================================
            local = "";
            // This follows the same two-branch rule as the vehicle section, applied to the insured
            // object of each item. The trailing validity filter applies only to the second SELECT.
            SqlCm.CommandText = "SELECT ae.apoe_num_proposta, ae.apoe_num_apolice, ae.apoe_tipo_documento, cli_fantasia, aei.apoeit_objeto_seguro " +
                                    "FROM apolices_elem ae, " +
                                        "apolices_elem ae1, " +
                                        "apolice_elem_itens aei, " +
                                        "clientes cli " +
                                    "WHERE ae1.apoe_num_proposta_orig = ae.apoe_num_proposta " +
                                    "AND ae1.apoe_num_proposta = aei.apoe_num_proposta " +
                                    "AND ae.cliente = cli.cliente " +
                                    "AND ae1.apoe_end_cancelamento = 'N' " +
                                    "AND ae1.apoe_tipo_documento = 'E' " + 
                                    "AND ae1.apoe_status = 'P' " +
                                    "AND ae1.apoe_num_proposta_orig in " +
                                        "(select apoe_num_proposta from apolices_elem ae where ae.apoe_tipo_documento = 'A') " +
                                    "AND ae.apoe_cancelada = 'N' " +
                                    "AND " + cTelveTro.UIC_Tira_Separadores("aei.apoeit_objeto_seguro", caracteresParaRemocao) + " like @texto " +
                                    classeCritica.getCriticaApolice("ae", "ae", "ae", "ae", "ae", "ae") + " " +
                                    "UNION ALL " +
                                    "SELECT ae.apoe_num_proposta, ae.apoe_num_apolice, ae.apoe_tipo_documento, cli_fantasia, aei.apoeit_objeto_seguro " +
                                    "FROM clientes cli INNER JOIN " +
                                    "apolices_elem ae ON cli.cliente = ae.cliente INNER JOIN " +
                                    "apolice_elem_itens aei ON ae.apoe_num_proposta = aei.apoe_num_proposta " +
                                    "WHERE aei.apoeit_sequencial not in " +
                                    "(SELECT aei2.apoeit_sequencial FROM apolices_elem ae2, apolice_elem_itens aei2 WHERE " +
                                    "ae2.apoe_num_proposta = aei2.apoe_num_proposta AND ae2.apoe_num_proposta_orig = ae.apoe_num_proposta " +
                                    " AND ae2.apoe_tipo_documento = 'E' " +
                                    " AND ae2.apoe_end_cancelamento = 'N' " +
                                    " AND ae2.apoe_status = 'P') " +
                                    "AND ae.apoe_tipo_documento = 'A' " +
                                    "AND " + cTelveTro.UIC_Tira_Separadores("aei.apoeit_objeto_seguro", caracteresParaRemocao) + " like @texto " +
                                    classeCritica.getCriticaApolice("ae", "ae", "ae", "ae", "ae", "ae") + s;

            drReader = SqlCm.ExecuteReader();
            while (drReader.Read())
            {
                // Every returned record adds exactly one row without an in-memory check. The
                // location is the fixed text "Cadastro de Documentos" and not the type-based value
                // used by the other document sections.
                dtPesquisa.Rows.Add(new string[] {
                    drReader["apoeit_objeto_seguro"].ToString(),
                    "Cadastro de Documentos",
                    drReader["apoe_num_proposta"].ToString(),
                    drReader["apoe_num_apolice"].ToString(),
                    drReader["cli_fantasia"].ToString(),
                    "Objeto do Seguro"
                });
            }
            drReader.Close();

            //========================================================
            //CHAVE SEGURANÇA:  CADASTRO DOCUMENTOS E CADASTRO ENDOSSOS (SEÇÃO 3)
            //========================================================
            local = "";
            // Producers attached to each document through comiss_produtor. A document with several
            // matching producers returns one record for each, and every record is checked on its
            // own below.
            SqlCm.CommandText = "select ae.apoe_num_proposta, ae.apoe_num_apolice, ae.apoe_tipo_documento, cli_fantasia, prod_nome, prod_fantasia " +
                                    "from apolices_elem ae " +
                                    "inner join clientes c " + 
                                        "on ae.cliente = c.cliente " +
                                    "inner join comiss_produtor cp " +
                                        "on ae.apoe_num_proposta = cp.apoe_num_proposta " +
                                    "inner join produtores p " +
                                        "on cp.produtor = p.produtor " +
                                    "where ( " +
                                        cTelveTro.UIC_Tira_Separadores("prod_nome", caracteresParaRemocao) + " like @texto" +
                                        " or " +
                                        cTelveTro.UIC_Tira_Separadores("prod_fantasia", caracteresParaRemocao) + " like @texto" +
                                    ") " +
                                    classeCritica.getCriticaApolice("ae", "ae", "ae", "ae", "ae", "ae") + s;

            drReader = SqlCm.ExecuteReader();
            while (drReader.Read())
            {
                if (drReader["apoe_tipo_documento"].ToString().Equals(Constantes.CWB.TIPO_DOC_APOLICE))
                {
                    local = Constantes.CWB.PESQUISA_RAPIDA_LOCAL_CADASTRO_DOCUMENTOS;
                }
                else
                {
                    local = Constantes.CWB.PESQUISA_RAPIDA_LOCAL_CADASTRO_ENDOSSOS;
                }

                // As in the other sections, the fantasia wins over the name. The row points to the
                // document by its proposal and apólice numbers, not to the producer.
                if (drReader["prod_fantasia"].ToString().ToUpper().Contains(argTextoPesquisa.ToUpper()))
                {
                    dtPesquisa.Rows.Add(new string[] {
                        drReader["prod_fantasia"].ToString(),
                        local,
                        drReader["apoe_num_proposta"].ToString(),
                        drReader["apoe_num_apolice"].ToString(),
                        drReader["cli_fantasia"].ToString(),
                        "Fantasia do Produtor"
                    });
                }
                else if (drReader["prod_nome"].ToString().ToUpper().Contains(argTextoPesquisa.ToUpper()))
                {
                    dtPesquisa.Rows.Add(new string[] {
                        drReader["prod_nome"].ToString(),
                        local,
                        drReader["apoe_num_proposta"].ToString(),
                        drReader["apoe_num_apolice"].ToString(),
                        drReader["cli_fantasia"].ToString(),
                        "Nome do Produtor"
                    });
                }
            }
            drReader.Close();

            // The sort is set on DefaultView only, so Rows keep insertion order: clients,
            // producers, documents, vehicles, objects and then document producers. Binding the
            // table to a grid goes through its DefaultView, so the grid shows this order.
            dtPesquisa.DefaultView.Sort = Constantes.CWB.ORDENACAO_GRID_PESQUISA_RAPIDA_FANTASIA_CRESCENTE;
            // Counts every row added, and one record can add several rows. The value is assigned
            // only on success, because the catch always throws.
            totalLinhas = dtPesquisa.Rows.Count;
        }
        catch (Exception excecao)
        {
            // Only the message of the original error is carried over, inside a new Exception that
            // has no inner exception.
            throw new Exception("Não foi realizar a Pesquisa Rápida. Erro: " + excecao.Message);
        }
        finally
        {
            // Runs on success and on failure, so the connection and command are released even when
            // a query or a read throws.
            SqlCn.Close();
            SqlCn.Dispose();
            SqlCm.Parameters.Clear();
            SqlCm.Dispose();
        }

        return this.dtPesquisa;
    }
    #endregion

    #region Métodos Auxiliares
    //--------------
    //codigo interno são os códigos primários de cada tabela
    //--------------
    private void inicializaDataTable()
    {
        // The columns are created without a type, so they hold strings. They take the string
        // arrays from pesquisar by position: found text, location, internal key, code, fantasia
        // and label.
        this.dtPesquisa = new DataTable();
        this.dtPesquisa.Columns.Add("PesquisaEncontrada");
        this.dtPesquisa.Columns.Add("Local");
        this.dtPesquisa.Columns.Add("CodigoInterno");
        this.dtPesquisa.Columns.Add("Codigo");
        this.dtPesquisa.Columns.Add("Fantasia");
        this.dtPesquisa.Columns.Add("OqueFoiEncontrado");
    }

    private String formataTextoPesquisa(String texto)
    {
        return texto.Replace("/", "").Replace(".", "").Replace("-", "").Replace("\\", "");
    }

    /// <summary>
    /// Removes every occurrence of each listed string, in array order, and returns the result. An
    /// empty array returns the text unchanged, and a null text throws when Replace is called.
    /// </summary>
    private string formataTextoPesquisa(string texto, string[] caracteresParaRemocao)
    {
        try
        {
            foreach (string w in caracteresParaRemocao)
            {
                texto = texto.Replace(w, "");
            }

            return texto;
        }
        catch (Exception excecao)
        {
            throw excecao;
        }
    }
    #endregion
}
