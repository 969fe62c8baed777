<%@ Page Language="C#" AutoEventWireup="true" Inherits="CorrigirCpfCnpjImpAzul" MasterPageFile="~/Site.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Button ID="BiCorrigirImpAzul" runat="server" Text="Corrigir" OnClick="BiCorrigirImpAzul_Click" />
    <asp:Label ID="LblInformar" runat="server" />
</asp:Content>
