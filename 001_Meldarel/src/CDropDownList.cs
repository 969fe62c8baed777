/*
 * Static helpers for DropDownList controls: enabling or disabling one with matching colours,
 * checking whether a selected sort column belongs to a known report page, and filling a list from
 * two columns of a table through a CDAO connection.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Drawing;


/// <summary>
/// Descrição resumida de CDropDownList
/// </summary>
public class CDropDownList
{
	public CDropDownList()
	{
	}

    /// <summary>
    /// Sets a light grey background and dark grey text before disabling; habilitaDropDownList
    /// undoes this with AliceBlue and black.
    /// </summary>
    public static void desabilitaDropDownList(DropDownList _drop)
    {
        System.Drawing.Color _cor_fundo_ativo = ColorTranslator.FromHtml("#f8f8f8");
        System.Drawing.Color _cor_letra_ativo = ColorTranslator.FromHtml("#5f5f5f");
        _drop.BackColor = _cor_fundo_ativo;
        _drop.ForeColor = _cor_letra_ativo;
        _drop.Enabled = false;
    }

    public static void habilitaDropDownList(DropDownList _drop)
    {
        _drop.BackColor = Color.AliceBlue;
        _drop.ForeColor = Color.Black;
        _drop.Enabled = true;
    }

    //Dropdownlist ordenacao filtro relatorio
    public static Boolean ChecaDropDownListOrdenacao(DropDownList drop, String pagina)
    {
        // Page names match case-sensitively and only in the listed spellings, at most one block
        // can run, and an unlisted page keeps false. For example, "Apolices.aspx" with
        // "seg_fantasia" gives true, but with "cli_nome" it gives false, since that column is
        // listed only for the clients page.
        Boolean Mudanca = false;
        //Apolices
        if (pagina == "apolices.aspx" || pagina == "Apolices.aspx")
        {
            if (drop.SelectedValue == "cli_fantasia" || drop.SelectedValue == "apoe_num_apolice" || drop.SelectedValue == "apoe_vigencia_ate" || drop.SelectedValue == "apoe_status" || drop.SelectedValue == "seg_fantasia" || drop.SelectedValue == "ram_codigo" || drop.SelectedValue == "apoeit_objeto_seguro" || drop.SelectedValue == "apoe_premio_liquido_orig")
            {
                Mudanca = true;
            }
            else { Mudanca = false; }
        }
        //Clientes
        if (pagina == "clientes.aspx" || pagina == "Clientes.aspx")
        {
            if (drop.SelectedValue == "cli_nome" || drop.SelectedValue == "cli_tipo" || drop.SelectedValue == "cli_status" || drop.SelectedValue == "cor_codigo" || drop.SelectedValue == "grucli_descricao" || drop.SelectedValue == "cli_dt_nascimento")
            {
                Mudanca = true;
            }
            else { Mudanca = false; }
        }
        //log integracao multicalculo
        if (pagina == "LogIntegracaoMultiCalculo.aspx")
        {
            if (drop.SelectedValue == "apoe_id_cotacao_tex" || drop.SelectedValue == "nome" || drop.SelectedValue == "apoetni_data" || drop.SelectedValue == "apoetni_tipo" || drop.SelectedValue == "apoetni_num_tentativas" || drop.SelectedValue == "apoetni_erro" || drop.SelectedValue == "apoetni_erro_tecnico")
            {
                Mudanca = true;
            }
            else { Mudanca = false; }
        }

        return Mudanca;
    }

    /// <summary>
    /// Adds to the existing items without clearing them, and returns false on any exception while
    /// keeping whatever items were added before it.
    /// </summary>
    public static Boolean preencheDropDownList(CDAO dao, DropDownList drop, String campocod, String camponome, String tabela, Boolean criarRegistroInicialFixo = false, String rotuloDoRegistroInicialFixo = "")
    {
        try
        {
            // Added as a plain string, so this item's Text and Value are both the prefix plus the
            // trimmed label.
            if (criarRegistroInicialFixo == true)
            {
                drop.Items.Add(Meldarel.Lib.Constantes.CWB.PREFIXO_REGISTRO_INICIALIZADOR_COMBOS_FILTROS_REL_INTEGRADOS_WBWEBREL + rotuloDoRegistroInicialFixo.Trim());
            }
            dao.AbrirBanco();
            using (SqlCommand cmdCombo = new SqlCommand())
            {
                cmdCombo.Connection = dao.Conexao();
                cmdCombo.CommandText = "select " + campocod + "," + camponome + " from " + tabela;
                using (SqlDataReader reader = cmdCombo.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        System.Web.UI.WebControls.ListItem li = new System.Web.UI.WebControls.ListItem();
                        // The reader is indexed by the same strings placed in the select list, so
                        // each must be the column's result name; an expression such as "t.nome"
                        // would not match and ends in false.
                        li.Text = reader[camponome].ToString();
                        li.Value = reader[campocod].ToString();
                        drop.Items.Add(li);
                    }
                    reader.Close();
                }
            }
            return true;
        }
        catch
        {
            return false;
        }
        finally
        {
            // Runs on success and failure alike, closing only when the dao's connection reports
            // Open.
            if (dao.Conexao().State == System.Data.ConnectionState.Open)
            {
                dao.FecharBanco();
            }
        }
    }





}
