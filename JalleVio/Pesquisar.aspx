<%@ Page Language="C#" AutoEventWireup="true" Inherits="Pesquisar" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Pesquisar</title></head>
<body>
    <form id="form1" runat="server" defaultbutton="PesquisarBotao">
        <asp:TextBox ID="PesquisarCaixaTexto" runat="server" />
        <asp:Button ID="PesquisarBotao" runat="server" Text="Pesquisar" OnClick="BtSearch_Click" />
    </form>
</body>
</html>
