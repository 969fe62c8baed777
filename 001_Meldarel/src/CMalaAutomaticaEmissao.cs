/*
 * Loads and saves one row of settings held in the mala_emissao table through ADO.NET, using the
 * connection string kept in Application["CS"]. The private fields carry the state:
 * buscaConfiguracao fills them from the first row, the properties let callers read and change
 * them, and inserirConfiguracao writes a subset back. Before writing, inserirConfiguracao asks
 * verificaSeExisteLinhaTabelaDeConfiguracao whether any row exists, then runs an update or an
 * insert with key 1. Each method opens and closes its own connection, so no connection is held
 * between calls.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;


public class CMalaAutomaticaEmissao
{
    /// <summary>
    /// The only numeric field; every other setting is kept as the string form of its column value.
    /// </summary>
    private int _mala_dias_apos;
    private string _mala_assunto_email;
    private string _mala_caminho_doc;
    private string _mala_ultimo_envio;
    private string _mala_envio;
    private string _mala_total_envio;
    private string _mala_enviar_sms;
    private string _mala_texto_sms;
    private string _mala_ultimo_envio_sms;
    private string _mala_total_envio_sms;

    public CMalaAutomaticaEmissao()
    {

    }

    /// <summary>
    /// Returns true when the table has at least one row, whatever its contents.
    /// </summary>
    public bool verificaSeExisteLinhaTabelaDeConfiguracao()
    {
        SqlConnection cn = new SqlConnection(HttpContext.Current.Application["CS"].ToString());

        try
        {
            cn.Open();

            using (SqlCommand cmd = new SqlCommand("select count(*) from mala_emissao", cn))
            {
                // count(*) comes back as a boxed int, so the direct cast works; a table with 5
                // rows returns true.
                if ((int)cmd.ExecuteScalar() == 0)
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
            // Runs on every path, including the early returns inside the try, so the connection is
            // released either way.
            cn.Close(); cn.Dispose();
        }
    }

    /// <summary>
    /// Writes the current field values to the table, so callers set the properties or call
    /// buscaConfiguracao first.
    /// </summary>
    public void inserirConfiguracao()
    {
        SqlConnection cn = new SqlConnection(HttpContext.Current.Application["CS"].ToString());

        try
        {
            // Only the subject and the path pass through protegerSqlInjection; the other values go
            // to the parameters as they are.
            _mala_assunto_email = Meldarel.Lib.cTelveTro.protegerSqlInjection(_mala_assunto_email, "");
            _mala_caminho_doc = Meldarel.Lib.cTelveTro.protegerSqlInjection(_mala_caminho_doc, "");

            cn.Open();

            using (SqlCommand cmd = new SqlCommand("", cn))
            {
                //Se ja existir uma linha insira como update
                if (verificaSeExisteLinhaTabelaDeConfiguracao())
                {
                    // The update has no WHERE clause, so it applies to every row. It does not set
                    // mala_texto_sms, so an existing SMS text stays as stored.
                    cmd.CommandText = "update mala_emissao set " +
                    "mala_dias_apos = " + Meldarel.Lib.Constantes.CWB.strPARAM_WB_MALA_EMISSAO_MALA_DIAS_APOS +
                    ", mala_assunto_email = " + Meldarel.Lib.Constantes.CWB.strPARAM_WB_MALA_EMISSAO_MALA_ASSUNTO_EMAIL +
                    ", mala_caminho_doc = " + Meldarel.Lib.Constantes.CWB.strPARAM_WB_MALA_EMISSAO_MALA_CAMINHO_DOC +
                    ", mala_envio = @mala_habilitado" +
                    ", mala_enviar_sms = @enviar_sms";
                }
                else
                {
                    // The insert always uses mala_codigo 1 and stores the fixed SMS text bound
                    // below.
                    cmd.CommandText =
                    "insert into mala_emissao (mala_codigo, mala_dias_apos, mala_assunto_email, mala_caminho_doc, mala_envio, mala_enviar_sms, mala_texto_sms) " +
                    "VALUES (1, " +
                    Meldarel.Lib.Constantes.CWB.strPARAM_WB_MALA_EMISSAO_MALA_DIAS_APOS + ", " +
                    Meldarel.Lib.Constantes.CWB.strPARAM_WB_MALA_EMISSAO_MALA_ASSUNTO_EMAIL + ", " +
                    Meldarel.Lib.Constantes.CWB.strPARAM_WB_MALA_EMISSAO_MALA_CAMINHO_DOC + ", " +
                    "@mala_habilitado, @enviar_sms, @texto_sms)";
                }

                // The placeholder names taken from the CWB string constants in the SQL text must
                // match the names of the CWB parameter objects added below, or the command fails
                // for a missing parameter.
                cmd.Parameters.Clear();

                try
                {
                    cmd.Parameters.Add(Meldarel.Lib.Constantes.CWB.paramWB_MALA_EMISSAO_MALA_DIAS_APOS).Value = _mala_dias_apos;
                    cmd.Parameters.Add(Meldarel.Lib.Constantes.CWB.paramWB_MALA_EMISSAO_MALA_ASSUNTO_EMAIL).Value = _mala_assunto_email;
                    cmd.Parameters.Add(Meldarel.Lib.Constantes.CWB.paramWB_MALA_EMISSAO_MALA_CAMINHO_DOC).Value = _mala_caminho_doc;
                    cmd.Parameters.AddWithValue("@mala_habilitado", _mala_envio);
                    cmd.Parameters.AddWithValue("@enviar_sms", _mala_enviar_sms);
                    // This value is bound on both branches but is only written by the insert.
                    cmd.Parameters.AddWithValue("@texto_sms", "Cliente #Fantasia Corretora#,a apolice #numero da apolice# de #Ramo Fantasia# foi emitida. Qualquer duvida entre em contato.");
                    cmd.ExecuteNonQuery();
                }
                finally { cmd.Parameters.Clear(); }
            }
        }
        catch
        {
            throw;
        }
        finally
        {
            cn.Close(); cn.Dispose();
        }

    }

    /// <summary>
    /// Copies the first row returned into the fields; with an empty table every field keeps its
    /// earlier value.
    /// </summary>
    public void buscaConfiguracao()
    {
        SqlConnection cn = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
        try
        {
            cn.Open();
            using (SqlCommand cmd = new SqlCommand("select * from mala_emissao", cn))
            {
                SqlDataReader rd = cmd.ExecuteReader();

                if (rd.HasRows)
                {
                    // Only one Read call is made, so any further rows are ignored.
                    rd.Read();
                    _mala_assunto_email = rd["mala_assunto_email"].ToString();
                    _mala_caminho_doc = rd["mala_caminho_doc"].ToString();
                    _mala_ultimo_envio = rd["mala_ultimo_envio"].ToString();
                    _mala_envio = rd["mala_envio"].ToString();
                    _mala_total_envio = rd["mala_total_envio"].ToString();

                    _mala_enviar_sms = rd["mala_enviar_sms"].ToString();
                    _mala_texto_sms = rd["mala_texto_sms"].ToString();
                    _mala_ultimo_envio_sms = rd["mala_ultimo_envio_sms"].ToString();
                    _mala_total_envio_sms = rd["mala_total_envio_sms"].ToString();

                    // A NULL column reads as "" through ToString, so the field keeps its previous
                    // value (0 on a new instance); "7" becomes 7.
                    if (rd["mala_dias_apos"].ToString() != "")
                    {
                        _mala_dias_apos = Convert.ToInt32(rd["mala_dias_apos"].ToString());
                    }
                }
                rd.Close();
                rd.Dispose();
            }
        }
        catch
        {
        }
        finally
        {
            cn.Close(); cn.Dispose();
        }
    }

    /// <summary>
    /// The properties read and write the fields directly, with no checks.
    /// </summary>
    public string Mala_total_envio
    {
        get { return _mala_total_envio; }
        set { _mala_total_envio = value; }
    }

    public string Mala_assunto_email
    {
        get
        {
            return _mala_assunto_email;
        }
        set
        {
            _mala_assunto_email = value;
        }
    }

    public string Mala_envio
    {
        get
        {
            return _mala_envio;
        }
        set
        {
            _mala_envio = value;
        }
    }

    public string Mala_ultimo_envio
    {
        get
        {
            return _mala_ultimo_envio;
        }
        set
        {
            _mala_ultimo_envio = value;
        }
    }

    public string Mala_caminho_doc
    {
        get
        {
            return _mala_caminho_doc;
        }
        set
        {
            _mala_caminho_doc = value;
        }
    }

    /// <summary>
    /// The only setting passed to the database as an int.
    /// </summary>
    public int Mala_dias_apos
    {
        get
        {
            return _mala_dias_apos;
        }
        set
        {
            _mala_dias_apos = value;
        }
    }

    public string Mala_enviar_sms
    {
        get
        {
            return _mala_enviar_sms;
        }
        set
        {
            _mala_enviar_sms = value;
        }
    }

    public string Mala_texto_sms
    {
        get
        {
            return _mala_texto_sms;
        }
        set
        {
            _mala_texto_sms = value;
        }
    }

    /// <summary>
    /// This class reads the last-send and total-send values from the table but never writes them
    /// back.
    /// </summary>
    public string Mala_ultimo_envio_sms
    {
        get
        {
            return _mala_ultimo_envio_sms;
        }
        set
        {
            _mala_ultimo_envio_sms = value;
        }
    }

    public string Mala_total_envio_sms
    {
        get
        {
            return _mala_total_envio_sms;
        }
        set
        {
            _mala_total_envio_sms = value;
        }
    }
}
