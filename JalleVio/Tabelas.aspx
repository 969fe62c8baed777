<%@ Page Language="C#" AutoEventWireup="true" Inherits="tabelas" MasterPageFile="~/Site.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
</asp:Content>
