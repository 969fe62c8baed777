<%@ Page Language="C#" AutoEventWireup="true" Inherits="configuracao" MasterPageFile="~/Site.Master" %>
<%@ Register Src="~/AlertaModal.ascx" TagPrefix="uc" TagName="AlertaModal" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:Literal ID="ErrorMessage" runat="server" Visible="false" />
<table>
    <tr><td>Nome fantasia:</td><td><asp:TextBox ID="TxtNomeFantasia" runat="server" /></td></tr>
    <tr><td>Código EDIWEB:</td><td><asp:TextBox ID="TxtCodigoWeb" runat="server" /></td></tr>
    <tr><td>Página web:</td><td><asp:TextBox ID="TxtWebPage" runat="server" /></td></tr>
    <tr><td>Telefone comercial:</td><td><asp:TextBox ID="TxtTelComercial" runat="server" /></td></tr>
    <tr><td>Fax:</td><td><asp:TextBox ID="TxtFax" runat="server" /></td></tr>
    <tr><td>E-mail comercial:</td><td><asp:TextBox ID="TxtEmailComercial" runat="server" /></td></tr>
    <tr><td>Logradouro:</td><td><asp:TextBox ID="TxtLogadouro" runat="server" /></td></tr>
    <tr><td>Bairro:</td><td><asp:TextBox ID="TxtBairro" runat="server" /></td></tr>
    <tr><td>Cidade:</td><td><asp:TextBox ID="TxtCidade" runat="server" /></td></tr>
    <tr><td>CEP:</td><td><asp:TextBox ID="TxtCep" runat="server" /></td></tr>
    <tr><td>UF:</td><td><asp:TextBox ID="TxtUf" runat="server" MaxLength="2" /></td></tr>
    <tr><td>Dashboard inicial:</td><td><asp:DropDownList ID="ddlDashboardEntidadeDefaultInicial" runat="server">
        <asp:ListItem Value="C">Corretor</asp:ListItem>
        <asp:ListItem Value="S">Seguradora</asp:ListItem>
        <asp:ListItem Value="G">Grupo de ramos</asp:ListItem>
        <asp:ListItem Value="R">Ramo</asp:ListItem>
    </asp:DropDownList></td></tr>
    <tr><td>Logo da página principal:</td><td><asp:FileUpload ID="FuPaginaPrincipal" runat="server" />
        <asp:Image ID="ImgLogoPrincipal" runat="server" />
        <asp:ImageButton ID="ImgBtExcluirLogoPrincipal" runat="server" AlternateText="Excluir logo" OnClick="ImgBtExcluirLogoPrincipal_Click" /></td></tr>
    <tr><td>Logo dos relatórios:</td><td><asp:FileUpload ID="FuRelatorios" runat="server" />
        <asp:Image ID="ImgLogoRelatorio" runat="server" />
        <asp:ImageButton ID="ImgBtExcluirLogoRelatorio" runat="server" AlternateText="Excluir logo" OnClick="ImgBtExcluirLogoRelatorio_Click" /></td></tr>
</table>
<asp:Button ID="BtSalvar" runat="server" Text="Salvar" OnClick="BtSalvar_Click" />
<asp:Button ID="BtDesfazer" runat="server" Text="Desfazer" OnClick="BtDesfazer_Click" />
<asp:Button ID="btnExecutarWebEmiAuto" runat="server" Text="Executar WebEmiAuto" OnClick="btnExecutarWebEmiAuto_Click" />
<asp:Button ID="btnExecutarWebPropAuto" runat="server" Text="Executar WebPropAuto" OnClick="btnExecutarWebPropAuto_Click" />
<asp:Button ID="btnExecutarWebMalaDireta" runat="server" Text="Executar Web_MalaDireta" OnClick="btnExecutarWebMalaDireta_Click" />
<uc:AlertaModal ID="AlertaModalUtilitarioDeAgendamentoExecutado" runat="server" />
</asp:Content>
