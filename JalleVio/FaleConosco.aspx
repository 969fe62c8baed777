<%@ Page Language="C#" AutoEventWireup="true" Inherits="FaleConosco" MasterPageFile="~/Site.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
Mensagem:<br />
<asp:TextBox ID="txtMensagem" runat="server" TextMode="MultiLine" Rows="8" Columns="60" /><br />
<asp:Button ID="btnEnviarFaleConosco" runat="server" Text="Enviar" OnClick="btnEnviarFaleConosco_Click" />
</asp:Content>
