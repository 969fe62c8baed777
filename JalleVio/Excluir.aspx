<%@ Page Language="C#" AutoEventWireup="true" Inherits="Excluir" MasterPageFile="~/Site.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
Usuário: <asp:DropDownList ID="DropDownList1" runat="server" />
<asp:Button ID="Button1" runat="server" Text="Excluir" OnClick="Button1_Click" />
<asp:Label ID="Label1" runat="server" />
</asp:Content>
