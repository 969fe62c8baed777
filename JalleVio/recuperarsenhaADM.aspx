<%@ Page Language="C#" AutoEventWireup="true" Inherits="recuperarsenhaADM" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>JalleVio - Pedir ao administrador</title>
</head>
<body>
    <form id="form1" runat="server">
        Usuário: <asp:TextBox ID="TxtUsuario" runat="server" /><br />
        Administrador: <asp:DropDownList ID="DropListaAdm" runat="server" /><br />
        <asp:Button ID="BtEnviarNotificacao" runat="server" Text="Enviar" OnClick="BtEnviarNotificacao_Click" /><br />
        <asp:Label ID="LblNotificar" runat="server" Visible="false" Text="O administrador foi notificado." />
        <asp:Label ID="LblErro" runat="server" ForeColor="Red" Visible="false" />
    </form>
</body>
</html>
