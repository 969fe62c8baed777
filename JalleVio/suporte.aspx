<%@ Page Language="C#" AutoEventWireup="true" Inherits="suporte" MasterPageFile="~/Site.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
</asp:Content>
