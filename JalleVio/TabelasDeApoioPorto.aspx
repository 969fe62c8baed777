<%@ Page Language="C#" AutoEventWireup="true" Inherits="TabelasDeApoioPorto" MasterPageFile="~/Site.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="LblInformarErro" runat="server" ForeColor="Red" Visible="false" /><asp:Label ID="LblPularLinha" runat="server" Visible="false"><br /></asp:Label>
    <asp:Label ID="LblInformarSucessoImportacao" runat="server" Visible="false" /><br />
    <asp:CheckBox ID="ChkBaixaAutomaticaCADAUT" runat="server" Text="Baixar automaticamente" AutoPostBack="true" OnCheckedChanged="ChkBaixaAutomaticaCADAUT_CheckedChanged" /><br />
    <asp:Label ID="LblArquivoTabelaApoioPorto" runat="server" /> <asp:FileUpload ID="FuArquivoPorto" runat="server" />
    <asp:Button ID="BtUpload" runat="server" Text="Upload" OnClick="BtUpload_Click" />
    <asp:Button ID="BtExecutarAtualizacao" runat="server" Text="Executar atualização" OnClick="BtExecutarAtualizacao_Click" />
</asp:Content>
