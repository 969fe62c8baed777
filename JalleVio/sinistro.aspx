<%@ Page Language="C#" AutoEventWireup="true" Inherits="sinistro" MasterPageFile="~/Site.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
</asp:Content>
