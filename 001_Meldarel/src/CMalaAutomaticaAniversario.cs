/*
 * Holds the birthday mailing settings of table mala_aniversario in private fields exposed through
 * properties, and moves them to and from the database using the connection string that must
 * already be in Application["CS"]. buscaConfiguracao fills the fields from the first row read, and
 * inserirConfiguracao writes them back, updating when any row exists and inserting a row with code
 * 1 otherwise. Each method opens and disposes its own SqlConnection. Callers set the properties
 * first and then call inserirConfiguracao.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Web.Configuration;

/// <summary>
/// Descrição resumida de CMalaAutomaticaAniversario
/// </summary>
public class CMalaAutomaticaAniversario
{
    /// <summary>
    /// The only numeric setting: it is read with Convert.ToInt32 and written only when inserting,
    /// since the update statement leaves it out.
    /// </summary>
    private int _mala_dias_antec;
    private string _mala_assunto_email;
    private string _mala_status_cli;
    private string _mala_caminho_doc;
    /// <summary>
    /// This field, the send total and their SMS counterparts are only read here; no statement in
    /// this class writes them.
    /// </summary>
    private string _mala_ultimo_envio;
    private string _mala_tipo_pessoa;
    private string _mala_envio;
    private string _mala_total_envio;
    private string _mala_enviar_sms;
    private string _mala_texto_sms;
    private string _mala_ultimo_envio_sms;
    private string _mala_total_envio_sms;

	public CMalaAutomaticaAniversario()
	{
	}

    //verifica se existe configurado algum registro no banco
    public Boolean verificaSeExisteLinhaTabelaDeConfiguracao()
    {
        SqlConnection con = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
        try
        {
            con.Open();
            using (SqlCommand cmd = new SqlCommand("select count(*) from mala_aniversario", con))
            {
                // ExecuteScalar returns count(*) as a boxed int, so the direct cast holds; any
                // count above zero means a configuration exists.
                int intConta = (int)cmd.ExecuteScalar();
                if (intConta == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        finally
        {
            // Close and Dispose run even when the query throws, and the exception still reaches
            // the caller.
            con.Close();
            con.Dispose();
        }
    }

    //insere configuracao do aniversario
    public void inserirConfiguracao()
    {
        SqlConnection con = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
        try
        {
            // The processed values replace the fields, so the properties return them after this
            // call.
            _mala_assunto_email = Meldarel.Lib.cTelveTro.protegerSqlInjection(_mala_assunto_email);
            _mala_caminho_doc = Meldarel.Lib.cTelveTro.protegerSqlInjection(_mala_caminho_doc);

            con.Open();
            using (SqlCommand cmd = new SqlCommand("", con))
            {
                // The check opens a second connection while con is still open. The insert happens
                // only on an empty table, and the update has no WHERE clause, so it applies to
                // every row; together these make the rows this method writes form a single
                // configuration.
                if (verificaSeExisteLinhaTabelaDeConfiguracao())//se ja existe, entao deve-se atualizar
                {
                    // mala_dias_antec and mala_texto_sms are absent here, so an update keeps their
                    // stored values even though their parameters are still added below.
                    cmd.CommandText = "update mala_aniversario set "
                    + "mala_assunto_email = " + Meldarel.Lib.Constantes.CWB.strPARAM_WB_MALA_ANIVERSARIO_MALA_ASSUNTO_EMAIL + ", "
                    + "mala_status_cli = @status_cli, mala_caminho_doc = " + Meldarel.Lib.Constantes.CWB.strPARAM_WB_MALA_ANIVERSARIO_MALA_CAMINHO_DOC + ", mala_tipo_pessoa = @tipo_pessoa, "
                    + "mala_envio = @mala_habilitado, mala_enviar_sms = @enviar_sms";
                }
                else//se esta configurando pela primeira vez no winbonus, deve-se fazer uma insert 
                {
                    cmd.CommandText = "insert into mala_aniversario ("
                    + "mala_codigo, mala_assunto_email, mala_status_cli, mala_caminho_doc, mala_tipo_pessoa, "
                    + "mala_envio, mala_dias_antec, mala_enviar_sms, mala_texto_sms) VALUES ("
                    + "1, " + Meldarel.Lib.Constantes.CWB.strPARAM_WB_MALA_ANIVERSARIO_MALA_ASSUNTO_EMAIL + ", @status_cli, " + Meldarel.Lib.Constantes.CWB.strPARAM_WB_MALA_ANIVERSARIO_MALA_CAMINHO_DOC + ", @tipo_pessoa, @mala_habilitado, " + Meldarel.Lib.Constantes.CWB.strPARAM_WB_MALA_ANIVERSARIO_MALA_DIAS_ANTEC + ", @enviar_sms, @texto_sms)";
                }
                cmd.Parameters.Clear();
                try
                {
                    // These three SqlParameter objects come from Constantes.CWB, and their names
                    // must match the placeholders spliced into the SQL from the matching string
                    // constants. A SqlParameter can belong to only one collection at a time, and
                    // the Clear in finally releases them.
                    cmd.Parameters.Add(Meldarel.Lib.Constantes.CWB.paramWB_MALA_ANIVERSARIO_MALA_ASSUNTO_EMAIL).Value = _mala_assunto_email;
                    cmd.Parameters.AddWithValue("@status_cli", _mala_status_cli);
                    cmd.Parameters.Add(Meldarel.Lib.Constantes.CWB.paramWB_MALA_ANIVERSARIO_MALA_CAMINHO_DOC).Value = _mala_caminho_doc;
                    cmd.Parameters.AddWithValue("@tipo_pessoa", _mala_tipo_pessoa);
                    cmd.Parameters.AddWithValue("@mala_habilitado", _mala_envio);
                    cmd.Parameters.Add(Meldarel.Lib.Constantes.CWB.paramWB_MALA_ANIVERSARIO_MALA_DIAS_ANTEC).Value = _mala_dias_antec;
                    cmd.Parameters.AddWithValue("@enviar_sms", _mala_enviar_sms);
                    // This fixed text is stored only by the insert, so it becomes the SMS text of
                    // a newly created row.
                    cmd.Parameters.AddWithValue("@texto_sms", "Cliente #Nome Fantasia da Corretora#, parabens pelo seu aniversario! Que seja um ano de grandes realizacoes.");
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    cmd.Parameters.Clear();
                }
            }
        }
        catch
        {
            throw;
        }
        finally
        {
            con.Close();
            con.Dispose();
        }
    }

    //busca configuracao sql
    public void buscaConfiguracao()
    {
        SqlConnection con = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
        try
        {
            // Any failure, including the Open, is swallowed by the empty catch, so a caller cannot
            // tell a failed load from an empty table; the fields then keep their earlier values.
            con.Open();
            using (SqlCommand cmd = new SqlCommand("select * from mala_aniversario", con))
            {
                SqlDataReader reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    reader.Read();
                    // A NULL here becomes "" and makes Convert.ToInt32 throw; since this is the
                    // first assignment, no field is updated in that case.
                    _mala_dias_antec = Convert.ToInt32(reader["mala_dias_antec"].ToString());
                    _mala_assunto_email = reader["mala_assunto_email"].ToString();
                    _mala_status_cli = reader["mala_status_cli"].ToString();
                    _mala_caminho_doc = reader["mala_caminho_doc"].ToString();
                    _mala_ultimo_envio = reader["mala_ultimo_envio"].ToString();
                    _mala_tipo_pessoa = reader["mala_tipo_pessoa"].ToString();
                    _mala_envio = reader["mala_envio"].ToString();
                    _mala_total_envio = reader["mala_total_envio"].ToString();

                    _mala_enviar_sms = reader["mala_enviar_sms"].ToString();
                    _mala_texto_sms = reader["mala_texto_sms"].ToString();
                    _mala_ultimo_envio_sms = reader["mala_ultimo_envio_sms"].ToString();
                    _mala_total_envio_sms = reader["mala_total_envio_sms"].ToString();
                }
                reader.Close();
                reader.Dispose();
            }
        }
        catch
        {
        }
        finally
        {
            con.Close();
            con.Dispose();
        }
    }

    //getters(properties) e setters da class
    public string Mala_total_envio
    {
        get { return _mala_total_envio; }
        set { _mala_total_envio = value; }
    }
    public string Mala_envio
    {
        get { return _mala_envio; }
        set { _mala_envio = value; }
    }
    public string Mala_tipo_pessoa
    {
        get { return _mala_tipo_pessoa; }
        set { _mala_tipo_pessoa = value; }
    }
    public string Mala_ultimo_envio
    {
        get { return _mala_ultimo_envio; }
        set { _mala_ultimo_envio = value; }
    }
    public string Mala_caminho_doc
    {
        get { return _mala_caminho_doc; }
        set { _mala_caminho_doc = value; }
    }
    public string Mala_status_cli
    {
        get { return _mala_status_cli; }
        set { _mala_status_cli = value; }
    }

    public string Mala_assunto_email
    { 
        get { return _mala_assunto_email; }
        set { _mala_assunto_email = value; } 
    }
    
    /// <summary>
    /// Setting this changes what inserirConfiguracao stores only when it inserts a row.
    /// </summary>
    public int Mala_dias_antec
    {
        get { return _mala_dias_antec; }
        set { _mala_dias_antec = value; }
    }

    public string Mala_enviar_sms
    {
        get { return _mala_enviar_sms; }
        set { _mala_enviar_sms = value; }
    }
    /// <summary>
    /// Loaded from the table, but inserirConfiguracao ignores it and inserts its fixed text
    /// instead.
    /// </summary>
    public string Mala_texto_sms
    {
        get { return _mala_texto_sms; }
        set { _mala_texto_sms = value; }
    }
    public string Mala_ultimo_envio_sms
    {
        get { return _mala_ultimo_envio_sms; }
        set { _mala_ultimo_envio_sms = value; }
    }
    public string Mala_total_envio_sms
    {
        get { return _mala_total_envio_sms; }
        set { _mala_total_envio_sms = value; }
    }
}
