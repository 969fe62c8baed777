<%@ Page Language="C#" AutoEventWireup="true" Inherits="alterarsenha" MasterPageFile="~/Site.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    Senha atual: <asp:TextBox ID="TxtSenhaAntiga" runat="server" TextMode="Password" /><br />
    Nova senha: <asp:TextBox ID="TxtSenhaNova" runat="server" TextMode="Password" /><br />
    Confirme a nova senha: <asp:TextBox ID="TxtConSenhaNova" runat="server" TextMode="Password" /><br />
    <asp:Button ID="BtOk" runat="server" Text="OK" OnClick="BtOk_Click" />
    <asp:Panel ID="PlInforma" runat="server" Visible="false">
        <asp:Label ID="LblErro" runat="server" ForeColor="Red" Visible="false" />
        <asp:Label ID="LblInforma" runat="server" Visible="false" />
    </asp:Panel>
</asp:Content>
