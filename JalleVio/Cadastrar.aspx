<%@ Page Language="C#" AutoEventWireup="true" Inherits="Cadastrar" MasterPageFile="~/Site.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:CreateUserWizard ID="CreateUserWizard1" runat="server" LoginCreatedUser="false"
        OnCreatedUser="CreateUserWizard1_CreatedUser1" OnContinueButtonClick="ContinueButton_Click1">
        <WizardSteps>
            <asp:CreateUserWizardStep ID="CreateUserWizardStep1" runat="server">
                <ContentTemplate>
                    Usuário: <asp:TextBox ID="UserName" runat="server" />
                    <asp:RequiredFieldValidator ID="UserNameRequired" runat="server" ControlToValidate="UserName" ErrorMessage="Informe o usuário." Text="*" ValidationGroup="CreateUserWizard1" /><br />
                    Senha: <asp:TextBox ID="Password" runat="server" TextMode="Password" />
                    <asp:RequiredFieldValidator ID="PasswordRequired" runat="server" ControlToValidate="Password" ErrorMessage="Informe a senha." Text="*" ValidationGroup="CreateUserWizard1" /><br />
                    Confirme a senha: <asp:TextBox ID="ConfirmPassword" runat="server" TextMode="Password" />
                    <asp:RequiredFieldValidator ID="ConfirmPasswordRequired" runat="server" ControlToValidate="ConfirmPassword" ErrorMessage="Confirme a senha." Text="*" ValidationGroup="CreateUserWizard1" /><br />
                    E-mail: <asp:TextBox ID="Email" runat="server" />
                    <asp:RequiredFieldValidator ID="EmailRequired" runat="server" ControlToValidate="Email" ErrorMessage="Informe o e-mail." Text="*" ValidationGroup="CreateUserWizard1" /><br />
                    <asp:CompareValidator ID="PasswordCompare" runat="server" ControlToCompare="Password" ControlToValidate="ConfirmPassword" Display="Dynamic"
                        ErrorMessage="A senha e a confirmação devem ser iguais." ValidationGroup="CreateUserWizard1" /><br />
                    Regra: <asp:DropDownList ID="DropDownList1" runat="server" /><br />
                    <asp:Literal ID="ErrorMessage" runat="server" EnableViewState="false" />
                </ContentTemplate>
            </asp:CreateUserWizardStep>
            <asp:CompleteWizardStep ID="CompleteWizardStep1" runat="server" />
        </WizardSteps>
    </asp:CreateUserWizard>
</asp:Content>
