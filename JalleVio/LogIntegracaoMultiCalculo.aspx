<%@ Page Language="C#" AutoEventWireup="true" Inherits="LogIntegracaoMultiCalculo" MasterPageFile="~/Site.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<ajaxToolkit:Accordion ID="Accordion1" runat="server"><Panes>
    <ajaxToolkit:AccordionPane ID="PaneFiltro" runat="server"><Header>Filtro</Header><Content>
        <asp:Panel ID="PlFiltrar1" runat="server" DefaultButton="BtFiltrar">
            Data de integração: <asp:TextBox ID="TxtDataIntegracaoDesde" runat="server" /> a <asp:TextBox ID="TxtDataIntegracaoAte" runat="server" /><br />
            Id da cotação: <asp:TextBox ID="TxtIdCotacao" runat="server" />
            Tentativas: <asp:TextBox ID="TxtTentativas" runat="server" />
            Nome: <asp:TextBox ID="TxtNome" runat="server" /><br />
            Erro: <asp:TextBox ID="TxtErro" runat="server" />
            <asp:Label ID="Label5" runat="server" Text="Erro técnico:" /> <asp:TextBox ID="TxtErroTecnico" runat="server" /><br />
            Tipo: <asp:CheckBox ID="CheckTipoAviso" runat="server" Text="Aviso" />
            <asp:CheckBox ID="CheckTipoErro" runat="server" Text="Erro" />
            <asp:CheckBox ID="CheckTipoTecnico" runat="server" Text="Técnico" AutoPostBack="true" OnCheckedChanged="CheckTipoTecnico_CheckedChanged" />
            <asp:Button ID="BtFiltrar" runat="server" Text="Filtrar" OnClick="BtFiltrar_Click" />
            <asp:ImageButton ID="ImgBtLimparFiltroRapido" runat="server" AlternateText="Limpar" OnClick="ImgBtLimparFiltroRapido_Click" />
        </asp:Panel>
    </Content></ajaxToolkit:AccordionPane>
</Panes></ajaxToolkit:Accordion>
<asp:Label ID="LblTotalRegistros" runat="server" />
<asp:Panel ID="PlOrdenarGridCliente" runat="server">
    <asp:Label ID="LblOrdenarGrid" runat="server" Text="Ordenar por:" />
    <asp:DropDownList ID="DropOrdenarGrid" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropOrdenarGrid_Click">
        <asp:ListItem Value="apoe_id_cotacao_tex">Id da cotação</asp:ListItem>
        <asp:ListItem Value="nome">Nome</asp:ListItem>
        <asp:ListItem Value="apoetni_data">Data</asp:ListItem>
        <asp:ListItem Value="apoetni_tipo">Tipo</asp:ListItem>
        <asp:ListItem Value="apoetni_num_tentativas">Tentativas</asp:ListItem>
        <asp:ListItem Value="apoetni_erro">Erro</asp:ListItem>
        <asp:ListItem Value="apoetni_erro_tecnico">Erro técnico</asp:ListItem>
    </asp:DropDownList>
    <asp:ImageButton ID="ImgSetaCima" runat="server" AlternateText="Decrescente" OnClick="ImgSetaCima_Click" />
    <asp:ImageButton ID="ImgSetaBaixo" runat="server" AlternateText="Crescente" OnClick="ImgSetaBaixo_Click" />
    <asp:ImageButton ID="ImgBtVisualizar" runat="server" AlternateText="Visualizar" OnClick="ImgBtVisualizar_Click" />
</asp:Panel>
<asp:GridView ID="GridLogErrosTEx" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10" OnPageIndexChanging="trocaPagina">
    <Columns>
        <asp:BoundField DataField="apoe_id_cotacao_tex" HeaderText="Id da cotação" />
        <asp:BoundField DataField="nome" HeaderText="Nome" />
        <asp:BoundField DataField="apoetni_data" HeaderText="Data" />
        <asp:BoundField DataField="apoetni_tipo" HeaderText="Tipo" />
        <asp:BoundField DataField="apoetni_num_tentativas" HeaderText="Tentativas" />
        <asp:BoundField DataField="apoetni_erro" HeaderText="Erro" />
        <asp:BoundField DataField="apoetni_erro_tecnico" HeaderText="Erro técnico" />
    </Columns>
</asp:GridView>
</asp:Content>
