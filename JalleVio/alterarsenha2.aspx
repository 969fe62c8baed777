<%@ Page Language="C#" AutoEventWireup="true" Inherits="alterarsenha2" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>JalleVio - Cadastrar nova senha</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Panel ID="PlNotificacao" runat="server">
            Sua senha foi resetada. Deseja cadastrar uma nova senha?
            <asp:Button ID="BtContinuar" runat="server" Text="Sim" OnClick="BtContinuar_Click" />
        </asp:Panel>
        <asp:Panel ID="PlCadastraSenha" runat="server" Visible="false">
            Nova senha: <asp:TextBox ID="TxtSenha" runat="server" TextMode="Password" /><br />
            Confirme a senha: <asp:TextBox ID="TxtConfirmaSenha" runat="server" TextMode="Password" /><br />
            <asp:Button ID="BtCadastrarNovaSenha" runat="server" Text="Cadastrar" OnClick="BtCadastrarNovaSenha_Click" />
        </asp:Panel>
    </form>
</body>
</html>
