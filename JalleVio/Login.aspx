<%@ Page Language="C#" AutoEventWireup="true" Inherits="Login" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>JalleVio - Login</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true" />
        <div>
            <asp:Image ID="ImgCorretora" runat="server" />
            <div>
                <b><asp:Label ID="LblNomeFantasia" runat="server" /></b><br />
                <asp:Label ID="LblLogradouro" runat="server" /> - <asp:Label ID="LblBairro" runat="server" /><br />
                <asp:Label ID="LblCidade" runat="server" /> / <asp:Label ID="LblUf" runat="server" /> - CEP <asp:Label ID="LblCep" runat="server" /><br />
                Telefone: <asp:Label ID="LblTelComercial" runat="server" /> Fax: <asp:Label ID="LblFax" runat="server" /><br />
                <asp:Label ID="LblEmail" runat="server" /><br />
                <asp:Label ID="LblHomePage" runat="server" />
            </div>
        </div>
        <asp:Login ID="Login1" runat="server" OnAuthenticate="Login1_Authenticate" DestinationPageUrl="~/Default.aspx" FailureText="Login ou senha incorreto.">
            <LayoutTemplate>
                <table>
                    <tr>
                        <td>Usuário:</td>
                        <td>
                            <asp:TextBox ID="UserName" runat="server" />
                            <asp:RequiredFieldValidator ID="UserNameRequired" runat="server" ControlToValidate="UserName" ErrorMessage="Informe o usuário." ValidationGroup="Login1" />
                        </td>
                    </tr>
                    <tr>
                        <td>Senha:</td>
                        <td>
                            <asp:TextBox ID="Password" runat="server" TextMode="Password" />
                            <asp:ImageButton ID="showPassword" runat="server" ImageUrl="~/imagens/nao-olho.png" AlternateText="Mostrar" CausesValidation="false" OnClick="showPassword_Click1" />
                        </td>
                    </tr>
                    <tr>
                        <td colspan="2"><asp:Literal ID="FailureText" runat="server" EnableViewState="false" /></td>
                    </tr>
                    <tr>
                        <td colspan="2"><asp:Button ID="LoginButton" runat="server" CommandName="Login" Text="Entrar" ValidationGroup="Login1" /></td>
                    </tr>
                </table>
            </LayoutTemplate>
        </asp:Login>
        <div>
            <asp:LinkButton ID="LkEsqueciSenha" runat="server" CausesValidation="false" OnClick="LkEsqueciSenha_Click">Esqueci minha senha</asp:LinkButton> |
            <asp:LinkButton ID="lnkHelpWB" runat="server" CausesValidation="false" OnClick="lnkHelpWB_OnClick">Ajuda</asp:LinkButton> |
            <asp:LinkButton ID="lnkSuporteRemotoAnyDesk" runat="server" CausesValidation="false" OnClick="lnkSuporteRemotoAnyDesk_OnClick">Suporte remoto</asp:LinkButton>
        </div>
        <div>
            <asp:Label ID="LblVersao" runat="server" />
        </div>

        <asp:Panel ID="PlAlert" runat="server">
            <asp:Label ID="LblTextoAlert" runat="server" /><br />
            <asp:Button ID="BtOkAlert" runat="server" Text="OK" />
        </asp:Panel>
        <asp:Button ID="BtAlvoAlert" runat="server" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="ModalAlert" runat="server" TargetControlID="BtAlvoAlert" PopupControlID="PlAlert" OkControlID="BtOkAlert" />

        <asp:Panel ID="PlCadastrarSenha" runat="server">
            <asp:Panel ID="PlNotificacao" runat="server">
                <asp:Label ID="LblMsgCadastrarSenha" runat="server" /><br />
                <asp:Button ID="BtContinuar" runat="server" Text="Continuar" OnClick="BtContinuar_Click" />
            </asp:Panel>
            <asp:Panel ID="PlCadastraSenha" runat="server" Visible="false">
                Nova senha: <asp:TextBox ID="TxtSenha" runat="server" TextMode="Password" /><br />
                Confirme a senha: <asp:TextBox ID="TxtConfirmaSenha" runat="server" TextMode="Password" /><br />
                <asp:Label ID="LblInformaErroSenha" runat="server" Visible="false" />
                <asp:Label ID="LblPulaLinhaErroSenha" runat="server" Visible="false"><br /></asp:Label>
                <asp:Button ID="BtCadastrarNovaSenha" runat="server" Text="Cadastrar" OnClick="BtCadastrarNovaSenha_Click" />
            </asp:Panel>
        </asp:Panel>
        <asp:Button ID="BtAlvoCadastrarSenha" runat="server" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="ModalCadastrarSenha" runat="server" TargetControlID="BtAlvoCadastrarSenha" PopupControlID="PlCadastrarSenha" />

        <asp:Panel ID="PlAtualizaJalleVio" runat="server">
            <asp:Label ID="LblTextoInformativo" runat="server" /><br />
            <asp:Button ID="ButtonAtualizarJalleVio" runat="server" Text="Atualizar" OnClick="ButtonAtualizarJalleVio_Click" />
        </asp:Panel>
        <asp:Button ID="BtAlvoAtualizaJalleVio" runat="server" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="ModalAtualizaJalleVio" runat="server" TargetControlID="BtAlvoAtualizaJalleVio" PopupControlID="PlAtualizaJalleVio" />
    </form>
</body>
</html>
