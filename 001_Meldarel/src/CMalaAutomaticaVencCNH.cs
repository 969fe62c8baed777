/*
 * Holds the one configuration row of the mala_venccnh table, which drives email and SMS notices
 * warning clients that their driving licence is about to expire. Callers load the row into the
 * private fields with buscaConfiguracao, read or change the fields through the properties, and
 * save them with inserirConfiguracao. inserirConfiguracao picks update or insert by asking
 * verificaSeExisteLinhaTabelaDeConfiguracao whether any row exists. Every method opens and closes
 * its own connection from the application-level "CS" connection string, so no connection is shared
 * between calls.
 */
using System;
using System.Web;
using System.Data.SqlClient;

using Meldarel.Lib;

public class CMalaAutomaticaVencCNH
{
    /// <summary>
    /// Bound as an int on save and parsed from the row's text on load.
    /// </summary>
    private int _mala_dias_antec;

    /// <summary>
    /// All other columns are kept as text, including the send totals and last-send columns; a NULL
    /// column loads as an empty string through ToString.
    /// </summary>
    private string _mala_assunto_email, _mala_status_cli, _mala_caminho_doc,
                   _mala_ultimo_envio, _mala_envio, _mala_total_envio,
                   _mala_enviar_sms, _mala_texto_sms, _mala_ultimo_envio_sms,
                   _mala_total_envio_sms;

    public CMalaAutomaticaVencCNH()
	{
	}

    /// <summary>
    /// Opens its own connection. Unlike buscaConfiguracao, it lets database errors reach the
    /// caller.
    /// </summary>
    public bool verificaSeExisteLinhaTabelaDeConfiguracao()
    {
        // Variáveis
        SqlConnection cn = new SqlConnection(HttpContext.Current.Application["CS"].ToString());

        try
        {
            // Abre a Base de Dados
            cn.Open();

            using (SqlCommand cmd = new SqlCommand("select count(*) from mala_venccnh", cn))
            {
                // count(*) returns an int, so the cast holds: 0 rows gives false, and 1 or more
                // rows gives true.
                int qtd = (int)cmd.ExecuteScalar();

                if (qtd == 0) return false;
                else return true;
            }
        }
        finally
        {
            // Fecha a Conexão
            cn.Close();
            cn.Dispose();
        }
    }

    public void inserirConfiguracao()
    {
        SqlConnection cn = new SqlConnection(HttpContext.Current.Application["CS"].ToString());

        try
        {
            // The converted text is written back into the fields, so the properties also return it
            // after saving.
            _mala_assunto_email = cTelveTro.protegerSqlInjection(_mala_assunto_email, "");
            _mala_caminho_doc = cTelveTro.protegerSqlInjection(_mala_caminho_doc, "");

            cn.Open();

            using (SqlCommand cmd = new SqlCommand("", cn))
            {
                // The existence check runs on a second connection while cn is still open. Any row
                // means update, and no row means insert.
                if (verificaSeExisteLinhaTabelaDeConfiguracao())
                {
                    // The update has no where clause, so it rewrites every row; with inserts fixed
                    // at mala_codigo 1, the table serves as a single settings row. mala_texto_sms
                    // and the send totals are left untouched.
                    cmd.CommandText = "update mala_venccnh set " +
                        "mala_dias_antec = " + Constantes.CWB.strPARAM_WB_MALA_VENCCNH_MALA_DIAS_ANTEC + ", " +
                        "mala_assunto_email = " + Constantes.CWB.strPARAM_WB_MALA_VENCCNH_MALA_ASSUNTO_EMAIL + ", " +
                        "mala_status_cli = @status_cli, " +
                        "mala_caminho_doc = " + Constantes.CWB.strPARAM_WB_MALA_VENCCNH_MALA_CAMINHO_DOC + ", " +
                        "mala_envio = @mala_habilitado, " +
                        "mala_enviar_sms = @enviar_sms ";
                }
                else
                {
                    // A first save writes mala_codigo 1 and the default SMS template bound below.
                    // The send totals and last-send columns are not set here.
                    cmd.CommandText = "insert into mala_venccnh " +
                        "(mala_codigo, mala_assunto_email, mala_status_cli, mala_caminho_doc, mala_envio, " +
                         "mala_dias_antec, mala_enviar_sms, mala_texto_sms) " +
                        "VALUES (1, " + Constantes.CWB.strPARAM_WB_MALA_VENCCNH_MALA_ASSUNTO_EMAIL + ", @status_cli, " + Constantes.CWB.strPARAM_WB_MALA_VENCCNH_MALA_CAMINHO_DOC + ", " +
                        "@mala_habilitado, " + Constantes.CWB.strPARAM_WB_MALA_VENCCNH_MALA_DIAS_ANTEC + ", @enviar_sms, @texto_sms)";
                }


                cmd.Parameters.Clear();
                try
                {
                    // Preenchimento dos Parametros
                    cmd.Parameters.Add(Constantes.CWB.paramWB_MALA_VENCCNH_MALA_ASSUNTO_EMAIL).Value = _mala_assunto_email;
                    cmd.Parameters.AddWithValue("@status_cli", _mala_status_cli);
                    cmd.Parameters.Add(Constantes.CWB.paramWB_MALA_VENCCNH_MALA_CAMINHO_DOC).Value = _mala_caminho_doc;
                    cmd.Parameters.AddWithValue("@mala_habilitado", _mala_envio);
                    // The number of days before expiry is bound as an int. Null string fields
                    // make the command fail, and the error is passed on to the caller, so nothing
                    // is saved.
                    cmd.Parameters.Add(Constantes.CWB.paramWB_MALA_VENCCNH_MALA_DIAS_ANTEC).Value = _mala_dias_antec;
                    cmd.Parameters.AddWithValue("@enviar_sms", _mala_enviar_sms);
                    // Bound for both statements but referenced only by the insert, so an SMS text
                    // changed later survives every update.
                    cmd.Parameters.AddWithValue("@texto_sms", "Cliente #Nome Fantasia da Corretora#, atencao! Sua carteira de habilitacao vence dia #DD/MM#. Evite transtornos e renove com antecedencia.");

                    // Executa o comando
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
            // Fecha a Conexão
            cn.Close();
            cn.Dispose();
        }
    }

    public void buscaConfiguracao()
    {
        SqlConnection cn = new SqlConnection(HttpContext.Current.Application["CS"].ToString());

        try
        {
            // Abre a Base de Dados
            cn.Open();

            using (SqlCommand cmd = new SqlCommand("select * from mala_venccnh", cn))
            {
                SqlDataReader dr = cmd.ExecuteReader();

                if (dr.HasRows)
                {
                    // Only the first row is read. If the table is empty, the fields keep whatever
                    // values they held before.
                    dr.Read();

                    // A NULL mala_dias_antec becomes an empty string, which Convert.ToInt32
                    // rejects with a FormatException; the empty catch below swallows it, and none
                    // of the fields after this line get loaded.
                    _mala_dias_antec = Convert.ToInt32(dr["mala_dias_antec"].ToString());

                    _mala_assunto_email = dr["mala_assunto_email"].ToString();
                    _mala_status_cli = dr["mala_status_cli"].ToString();
                    _mala_caminho_doc = dr["mala_caminho_doc"].ToString();
                    _mala_ultimo_envio = dr["mala_ultimo_envio"].ToString();
                    _mala_envio = dr["mala_envio"].ToString();
                    _mala_total_envio = dr["mala_total_envio"].ToString();
                    _mala_enviar_sms = dr["mala_enviar_sms"].ToString();
                    _mala_texto_sms = dr["mala_texto_sms"].ToString();
                    _mala_ultimo_envio_sms = dr["mala_ultimo_envio_sms"].ToString();
                    _mala_total_envio_sms = dr["mala_total_envio_sms"].ToString();
                }

                dr.Close();
                dr.Dispose();
            }
        }
        catch
        {
        }
        finally
        {
            // Fecha a Conexão
            cn.Close();
            cn.Dispose();
        }
    }
    /// <summary>
    /// Plain accessors: set the values before inserirConfiguracao, and read them after
    /// buscaConfiguracao.
    /// </summary>
    public int Mala_dias_antec { get { return _mala_dias_antec; } set { _mala_dias_antec = value; } }
    public string Mala_assunto_email { get { return _mala_assunto_email; } set { _mala_assunto_email = value; } }
    public string Mala_status_cli { get { return _mala_status_cli; } set { _mala_status_cli = value; } }
    public string Mala_caminho_doc { get { return _mala_caminho_doc; } set { _mala_caminho_doc = value; } }
    public string Mala_ultimo_envio { get { return _mala_ultimo_envio; } set { _mala_ultimo_envio = value; } }
    public string Mala_envio { get { return _mala_envio; } set { _mala_envio = value; } }
    public string Mala_total_envio { get { return _mala_total_envio; } set { _mala_total_envio = value; } }
    public string Mala_enviar_sms { get { return _mala_enviar_sms; } set { _mala_enviar_sms = value; } }
    public string Mala_texto_sms { get { return _mala_texto_sms; } set { _mala_texto_sms = value; } }
    public string Mala_ultimo_envio_sms { get { return _mala_ultimo_envio_sms; } set { _mala_ultimo_envio_sms = value; } }
    public string Mala_total_envio_sms { get { return _mala_total_envio_sms; } set { _mala_total_envio_sms = value; } }
}
