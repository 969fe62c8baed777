<%@ Page Language="C#" AutoEventWireup="true" Inherits="DownloadsMELDAREL" MasterPageFile="~/Site.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div><asp:LinkButton ID="lnkDownloadAnyDesk" runat="server" OnClick="lnkDownloadAnyDesk_OnClick">Suporte remoto (AnyDesk)</asp:LinkButton></div>
    <div id="div_ajudawb" runat="server"><asp:LinkButton ID="lnkDownloadAjudaWB" runat="server" OnClick="lnkDownloadAjudaWB_OnClick">Ajuda do WinBônus</asp:LinkButton></div>
    <div id="div_client_cloud" runat="server"><asp:LinkButton ID="lnkDownloadInstalarCloudClient" runat="server" OnClick="lnkDownloadInstalarCloudClient_OnClick">Instalar o Cloud Client</asp:LinkButton></div>
    <div id="div_winbonus" runat="server"><asp:LinkButton ID="lnkDownloadInstalarWinBonus" runat="server" OnClick="lnkDownloadInstalarWinBonus_OnClick">Instalar o WinBônus</asp:LinkButton></div>
    <div><asp:LinkButton ID="LnkAtualizarJalleVio" runat="server" OnClick="LnkAtualizarJalleVio_Click">Atualizar o WinBônus WEB</asp:LinkButton></div>
    <div id="div_agendamento" runat="server">
        <asp:LinkButton ID="lnkDownloadUtilitariosDeAgendamento" runat="server" OnClick="lnkDownloadUtilitariosDeAgendamento_OnClick">Utilitários de agendamento</asp:LinkButton>
        <asp:LinkButton ID="LnkAtualizacaoAutomaticaUtilitariosDeAgendamento" runat="server" OnClick="LnkAtualizacaoAutomaticaUtilitariosDeAgendamento_Click">Atualizar os utilitários de agendamento</asp:LinkButton>
    </div>
    <div id="divWebServiceIntegracaoTEx" runat="server">Web service de integração TEx</div>
    <asp:UpdatePanel ID="UpdatePanelAtualizacaoWebServiceIntegracaoTEx" runat="server">
        <ContentTemplate>
            <asp:LinkButton ID="LnkAtualizacaoAutomaticaWebServiceIntegracaoTEx" runat="server" OnClick="LnkAtualizacaoAutomaticaWebServiceIntegracaoTEx_Click">Atualizar o web service de integração TEx</asp:LinkButton>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
