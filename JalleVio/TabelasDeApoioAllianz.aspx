<%@ Page Language="C#" AutoEventWireup="true" Inherits="TabelasDeApoioAllianz" MasterPageFile="~/Site.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="LblInformarErro" runat="server" ForeColor="Red" Visible="false" /><asp:Label ID="LblPularLinha" runat="server" Visible="false"><br /></asp:Label>
    <asp:Label ID="LblInformarSucessoImportacao" runat="server" Visible="false" /><br />
    <asp:Label ID="LblArquivoTabelaApoioAllianz" runat="server" /> <asp:FileUpload ID="FuArquivoAllianz" runat="server" />
    <asp:Button ID="BtExecutarAtualizacao" runat="server" Text="Executar atualização" OnClick="BtExecutarAtualizacao_Click" />
</asp:Content>
