<%@ Page Language="C#" AutoEventWireup="true" Inherits="RelatorioLogErrosIntMultiCalculo" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Relatório</title></head>
<body>
    <form id="form1" runat="server">
        <CR:CrystalReportViewer ID="CrystalReportViewer1" runat="server" />
    </form>
</body>
</html>
