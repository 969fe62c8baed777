/*
 * Holds the single configuration row of an automatic e-mail and SMS mailing, in a table chosen by
 * the constructor. The public constructor uses mala_renovacao, and the protected one lets
 * subclasses pick another table and default SMS text. buscaConfiguracao fills the fields, the
 * properties let the page change them, and inserirConfiguracao writes them back. It updates when
 * the table has any row and inserts code 1 otherwise. Each method opens its own connection from
 * Application["CS"].
 */
using System;
using System.Web;
using System.Data.SqlClient;

using Meldarel.Lib;

/// <summary>
/// Configuração (uma linha) da mala automática por e-mail e SMS antes da renovação das apólices, na tabela mala_renovacao; como CMalaAutomaticaVencCNH.
/// CMalaAutomaticaVencParcelas guarda a mesma configuração em outra tabela.
/// </summary>
public class CMalaAutomaticaRenovacao
{
    /// <summary>
    /// _tabela is concatenated into every SQL text and is set only by the constructors.
    /// _texto_sms_padrao is written only when the row is first inserted.
    /// </summary>
    private readonly string _tabela, _texto_sms_padrao;

    private int _mala_dias_antec;

    /// <summary>
    /// inserirConfiguracao writes only dias_antec, assunto, caminho, envio and enviar_sms. The send
    /// dates, totals and stored SMS text are only read here.
    /// </summary>
    private string _mala_assunto_email, _mala_caminho_doc, _mala_ultimo_envio, _mala_envio, _mala_total_envio,
                   _mala_enviar_sms, _mala_texto_sms, _mala_ultimo_envio_sms, _mala_total_envio_sms;

    public CMalaAutomaticaRenovacao()
        : this("mala_renovacao", "Cliente #Nome Fantasia da Corretora#, a apolice #numero da apolice# de #Ramo Fantasia# vence dia #DD/MM#. Entre em contato para renovar.")
    {
    }

    protected CMalaAutomaticaRenovacao(string tabela, string texto_sms_padrao)
    {
        _tabela = tabela;
        _texto_sms_padrao = texto_sms_padrao;
    }

    public bool verificaSeExisteLinhaTabelaDeConfiguracao()
    {
        SqlConnection cn = new SqlConnection(HttpContext.Current.Application["CS"].ToString());

        try
        {
            cn.Open();

            // Counts every row, so the result is true for one row or more.
            using (SqlCommand cmd = new SqlCommand("select count(*) from " + _tabela, cn))
            {
                return (int)cmd.ExecuteScalar() > 0;
            }
        }
        finally
        {
            cn.Close();
            cn.Dispose();
        }
    }

    public void inserirConfiguracao()
    {
        SqlConnection cn = new SqlConnection(HttpContext.Current.Application["CS"].ToString());

        try
        {
            // The processed values are stored back in the fields, so the properties return them
            // after the call.
            _mala_assunto_email = cTelveTro.protegerSqlInjection(_mala_assunto_email, "");
            _mala_caminho_doc = cTelveTro.protegerSqlInjection(_mala_caminho_doc, "");

            cn.Open();

            using (SqlCommand cmd = new SqlCommand("", cn))
            {
                // Opens a second connection of its own while cn is already open.
                if (verificaSeExisteLinhaTabelaDeConfiguracao())
                {
                    // With no where clause the update applies to every row, which here is the
                    // single configuration row. mala_texto_sms is left unchanged.
                    cmd.CommandText = "update " + _tabela + " set mala_dias_antec = @dias_antec, mala_assunto_email = @assunto_email, " +
                        "mala_caminho_doc = @caminho_doc, mala_envio = @mala_habilitado, mala_enviar_sms = @enviar_sms";
                }
                else
                {
                    // The first row always gets code 1 and the default SMS text given to the
                    // constructor.
                    cmd.CommandText = "insert into " + _tabela + " (mala_codigo, mala_assunto_email, mala_caminho_doc, mala_envio, " +
                        "mala_dias_antec, mala_enviar_sms, mala_texto_sms) " +
                        "VALUES (1, @assunto_email, @caminho_doc, @mala_habilitado, @dias_antec, @enviar_sms, @texto_sms)";
                }

                cmd.Parameters.AddWithValue("@assunto_email", _mala_assunto_email);
                cmd.Parameters.AddWithValue("@caminho_doc", _mala_caminho_doc);
                cmd.Parameters.AddWithValue("@mala_habilitado", _mala_envio);
                cmd.Parameters.AddWithValue("@dias_antec", _mala_dias_antec);
                cmd.Parameters.AddWithValue("@enviar_sms", _mala_enviar_sms);
                // The parameter is added in both branches, but only the insert text refers to it.
                cmd.Parameters.AddWithValue("@texto_sms", _texto_sms_padrao);

                cmd.ExecuteNonQuery();
            }
        }
        catch
        {
            throw;
        }
        finally
        {
            cn.Close();
            cn.Dispose();
        }
    }

    public void buscaConfiguracao()
    {
        SqlConnection cn = new SqlConnection(HttpContext.Current.Application["CS"].ToString());

        try
        {
            cn.Open();

            using (SqlCommand cmd = new SqlCommand("select * from " + _tabela, cn))
            using (SqlDataReader dr = cmd.ExecuteReader())
            {
                // Only the first row read is used. With no row, the fields keep their current
                // values.
                if (dr.Read())
                {
                    _mala_dias_antec = Convert.ToInt32(dr["mala_dias_antec"].ToString());
                    _mala_assunto_email = dr["mala_assunto_email"].ToString();
                    _mala_caminho_doc = dr["mala_caminho_doc"].ToString();
                    _mala_ultimo_envio = dr["mala_ultimo_envio"].ToString();
                    _mala_envio = dr["mala_envio"].ToString();
                    _mala_total_envio = dr["mala_total_envio"].ToString();
                    _mala_enviar_sms = dr["mala_enviar_sms"].ToString();
                    _mala_texto_sms = dr["mala_texto_sms"].ToString();
                    _mala_ultimo_envio_sms = dr["mala_ultimo_envio_sms"].ToString();
                    _mala_total_envio_sms = dr["mala_total_envio_sms"].ToString();
                }
            }
        }
        catch
        {
        }
        finally
        {
            cn.Close();
            cn.Dispose();
        }
    }

    public int Mala_dias_antec { get { return _mala_dias_antec; } set { _mala_dias_antec = value; } }
    public string Mala_assunto_email { get { return _mala_assunto_email; } set { _mala_assunto_email = value; } }
    public string Mala_caminho_doc { get { return _mala_caminho_doc; } set { _mala_caminho_doc = value; } }
    public string Mala_ultimo_envio { get { return _mala_ultimo_envio; } set { _mala_ultimo_envio = value; } }
    public string Mala_envio { get { return _mala_envio; } set { _mala_envio = value; } }
    public string Mala_total_envio { get { return _mala_total_envio; } set { _mala_total_envio = value; } }
    public string Mala_enviar_sms { get { return _mala_enviar_sms; } set { _mala_enviar_sms = value; } }
    public string Mala_texto_sms { get { return _mala_texto_sms; } set { _mala_texto_sms = value; } }
    public string Mala_ultimo_envio_sms { get { return _mala_ultimo_envio_sms; } set { _mala_ultimo_envio_sms = value; } }
    public string Mala_total_envio_sms { get { return _mala_total_envio_sms; } set { _mala_total_envio_sms = value; } }
}
