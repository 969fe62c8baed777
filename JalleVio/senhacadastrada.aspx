<%@ Page Language="C#" AutoEventWireup="true" Inherits="senhacadastrada" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>JalleVio - Senha cadastrada</title>
</head>
<body>
    Sua nova senha foi cadastrada. <a href="Login.aspx">Entrar</a>
</body>
</html>
