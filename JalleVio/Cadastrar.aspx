<%@ Page Language="C#" AutoEventWireup="true" Inherits="Cadastrar" MasterPageFile="~/Site.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:CreateUserWizard ID="CreateUserWizard1" runat="server" LoginCreatedUser="false"
        OnCreatedUser="CreateUserWizard1_CreatedUser1" OnContinueButtonClick="ContinueButton_Click1">
        <WizardSteps>
            <asp:CreateUserWizardStep ID="CreateUserWizardStep1" runat="server">
                <ContentTemplate>
                    Usuário: <asp:TextBox ID="UserName" runat="server" /><br />
                    Senha: <asp:TextBox ID="Password" runat="server" TextMode="Password" /><br />
                    Confirme a senha: <asp:TextBox ID="ConfirmPassword" runat="server" TextMode="Password" /><br />
                    E-mail: <asp:TextBox ID="Email" runat="server" /><br />
                    Regra: <asp:DropDownList ID="DropDownList1" runat="server" /><br />
                    <asp:Literal ID="ErrorMessage" runat="server" EnableViewState="false" />
                </ContentTemplate>
            </asp:CreateUserWizardStep>
            <asp:CompleteWizardStep ID="CompleteWizardStep1" runat="server" />
        </WizardSteps>
    </asp:CreateUserWizard>
</asp:Content>
