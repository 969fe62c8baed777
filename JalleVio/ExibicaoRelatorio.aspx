<%@ Page Language="C#" AutoEventWireup="true" Inherits="ExibicaoRelatorio" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>JalleVio - Relatório</title>
</head>
<body>
    <form id="form1" runat="server">
        <CR:CrystalReportViewer ID="CrystalReportViewer1" runat="server" OnNavigate="CrystalReportViewer1_Navigate" />
    </form>
</body>
</html>
