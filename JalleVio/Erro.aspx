<%@ Page Language="C#" AutoEventWireup="true" Inherits="error_Erro" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>JalleVio - Erro</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Image ID="ImgErro500" runat="server" Visible="false" AlternateText="500 - Erro interno do servidor" />
        <asp:Image ID="ImgErro404" runat="server" Visible="false" AlternateText="404 - Página não encontrada" />
        <asp:Image ID="ImgErro403" runat="server" Visible="false" AlternateText="403 - Acesso negado" />
    </form>
</body>
</html>
