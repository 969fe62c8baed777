<%@ Page Language="C#" AutoEventWireup="true" Inherits="recuperarsenha" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>JalleVio - Esqueci minha senha</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:PasswordRecovery ID="PasswordRecovery1" runat="server" OnVerifyingUser="PasswordRecovery1_VerifyingUser"
            OnSendingMail="PasswordRecovery1_SendingMail" OnSendMailError="PasswordRecovery1_SendMailError"
            UserNameTitleText="Esqueci minha senha" UserNameInstructionText="Informe seu usuário:" UserNameLabelText="Usuário:"
            UserNameFailureText="Usuário não encontrado." SubmitButtonText="Enviar">
            <MailDefinition From="winbonusweb@fornecedor.example" Subject="[WinBônus WEB] Recuperação de senha" />
        </asp:PasswordRecovery>
    </form>
</body>
</html>
