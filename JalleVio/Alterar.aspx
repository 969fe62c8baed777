<%@ Page Language="C#" AutoEventWireup="true" Inherits="Alterar" MasterPageFile="~/Site.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    Usuário: <asp:DropDownList ID="DropDownList1" runat="server" AutoPostBack="true" OnSelectedIndexChanged="buscaRoleUsuario" /><br />
    Regra: <asp:DropDownList ID="DropDownList2" runat="server" /><br />
    <asp:Button ID="Button1" runat="server" Text="Alterar" OnClick="Button1_Click" />
</asp:Content>
