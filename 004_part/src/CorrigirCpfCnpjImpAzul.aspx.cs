/*
 * Runs the CPF/CNPJ correction for clients of the Azul proposal import and reports the outcome:
 * green text on success, or the corrector's Erro message in red otherwise.
 */
using System;
using System.Web.UI.WebControls;
using AzulSeguros;
using System.Drawing;

public partial class CorrigirCpfCnpjImpAzul : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            Label lbTitulo = (Label)this.Page.Master.FindControl("LblTituloPagina");
            lbTitulo.Text = "Correção de CPF e CNPJ dos Clientes que fizeram Importação Proposta Azul";
            lbTitulo.Visible = true;

        }
    }

    protected void BiCorrigirImpAzul_Click(object sender, EventArgs e)
    {
        // The corrector gets the connection string kept in Application["CS"]. Its result is
        // converted to bool to choose which message is shown.
        ConsertoCpfCnpjImportacaoPropostaAzul AzulSeguros = new ConsertoCpfCnpjImportacaoPropostaAzul(Application["CS"].ToString());

        if (Convert.ToBoolean(AzulSeguros.consertarCPFeCNPJ()))
        {
            LblInformar.Text = "Correção efetuada com sucesso!!";
            LblInformar.ForeColor = Color.Green;
        }
        else
        {
            LblInformar.Text = AzulSeguros.Erro;
            LblInformar.ForeColor = Color.Red;
        }
    }
}
