<%@ Page Language="C#" AutoEventWireup="true" Inherits="menuRelatorioClientes" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Relatório</title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:ImageButton ID="ImgBtPDF" runat="server" AlternateText="PDF" OnClick="ImgBtPDF_Click" />
        <asp:ImageButton ID="ImgBtWORD" runat="server" AlternateText="Word" OnClick="ImgBtWORD_Click" />
        <asp:ImageButton ID="ImgBtBtExcel" runat="server" AlternateText="Excel" OnClick="ImgBtBtExcel_Click" />
        <asp:ImageButton ID="ImgRelatorio" runat="server" AlternateText="Relatório" OnClick="ImgRelatorio_Click" />
    </form>
</body>
</html>
