<%@ Page Language="C#" AutoEventWireup="true" Inherits="menuRelatorioLogErrosIntMultiCalculo" MasterPageFile="~/Site.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:ImageButton ID="ImgBtPDF" runat="server" AlternateText="PDF" OnClick="ImgBtPDF_Click" />
<asp:ImageButton ID="ImgBtWORD" runat="server" AlternateText="Word" OnClick="ImgBtWORD_Click" />
<asp:ImageButton ID="ImgBtBtExcel" runat="server" AlternateText="Excel" OnClick="ImgBtBtExcel_Click" />
<asp:ImageButton ID="ImgRelatorio" runat="server" AlternateText="Relatório" OnClick="ImgRelatorio_Click" />
</asp:Content>
