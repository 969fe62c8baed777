<%@ Page Language="C#" AutoEventWireup="true" Inherits="LogEnvioSMS" MasterPageFile="~/Site.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:UpdatePanel ID="painel" runat="server"><ContentTemplate>
<asp:Literal ID="ErrorMessage" runat="server" Visible="false" />
<ajaxToolkit:TabContainer ID="TabRelatorios" runat="server">
    <ajaxToolkit:TabPanel ID="TabPanelFiltro" runat="server" HeaderText="Filtro"><ContentTemplate>
        <asp:Panel ID="PanelDataEnvio" runat="server">
            <asp:Label ID="lblDatanvio" runat="server" Text="Data de envio:" />
            <asp:TextBox ID="txtDataEnvioDesde" runat="server" />
            <ajaxToolkit:CalendarExtender ID="CalendarDataDesde" runat="server" TargetControlID="txtDataEnvioDesde" Format="dd/MM/yyyy" />
            a <asp:TextBox ID="txtDataEnvioAte" runat="server" />
            <ajaxToolkit:CalendarExtender ID="CalendarDataAte" runat="server" TargetControlID="txtDataEnvioAte" Format="dd/MM/yyyy" />
        </asp:Panel>
        <asp:Panel ID="PanelStatusEnvio" runat="server">
            <asp:RadioButtonList ID="rblStatusEnvio" runat="server" RepeatDirection="Horizontal">
                <asp:ListItem Value="OK">Enviados</asp:ListItem>
                <asp:ListItem Value="ERRO">Com erro</asp:ListItem>
            </asp:RadioButtonList>
        </asp:Panel>
        <asp:Panel ID="PanelTipoEnvio" runat="server">
            <asp:CheckBox ID="cbMarcaDesmarcaTodos" runat="server" Text="Todos" AutoPostBack="true" OnCheckedChanged="CbMarcaDesmarcaTodos_CheckedChanged" />
            <asp:CheckBoxList ID="cbTipoEnvio" runat="server" RepeatDirection="Horizontal">
                <asp:ListItem Value="ANIV">Aniversário</asp:ListItem>
                <asp:ListItem Value="EMI">Efetivação</asp:ListItem>
                <asp:ListItem Value="VCNH">Vencimento de CNH</asp:ListItem>
                <asp:ListItem Value="REN">Renovação</asp:ListItem>
            </asp:CheckBoxList>
        </asp:Panel>
        <asp:ImageButton ID="ImgBtVisualizar" runat="server" AlternateText="Visualizar" OnClick="ImgBtVisualizar_Click" />
    </ContentTemplate></ajaxToolkit:TabPanel>
</ajaxToolkit:TabContainer>
</ContentTemplate></asp:UpdatePanel>
</asp:Content>
