<%@ Page Language="C#" AutoEventWireup="true" Inherits="clientes" MasterPageFile="~/Site.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<ajaxToolkit:TabContainer ID="TabPesquisa" runat="server">
    <ajaxToolkit:TabPanel ID="TabFiltroRapido" runat="server" HeaderText="Filtro rápido"><ContentTemplate>
        <asp:Panel ID="PlFiltrar1" runat="server" DefaultButton="Button1">
            Nome/Fantasia: <asp:TextBox ID="TxtPesquisaFantasia" runat="server" />
            CPF/CNPJ: <asp:TextBox ID="TxtPesquisaCPFCNPJ" runat="server" />
            <asp:Button ID="Button1" runat="server" Text="Filtrar" OnClick="Button1_Click" />
            <asp:ImageButton ID="ImgBtLimparFiltroRapido" runat="server" AlternateText="Limpar" OnClick="ImgBtLimparFiltroRapido_Click" />
        </asp:Panel>
    </ContentTemplate></ajaxToolkit:TabPanel>
    <ajaxToolkit:TabPanel ID="TabFiltroAvancado" runat="server" HeaderText="Filtro avançado"><ContentTemplate>
        <asp:Panel ID="PlFiltrar2" runat="server" DefaultButton="Button2">
            Nome/Fantasia: <asp:TextBox ID="TxtPesquisaFantasia2" runat="server" />
            CPF/CNPJ: <asp:TextBox ID="TxtPesquisaCPFCNPJ2" runat="server" />
            Corretor: <asp:TextBox ID="TxtPesquisaCorretor" runat="server" />
            Grupo: <asp:DropDownList ID="DropPesquisaGrupo" runat="server" />
            Status: <asp:DropDownList ID="DropPesquisaStatus" runat="server" />
            Tipo: <asp:DropDownList ID="DropPesquisaTipo" runat="server" />
            <asp:Button ID="Button2" runat="server" Text="Filtrar" OnClick="Button2_Click" />
            <asp:ImageButton ID="ImgBtLimparFiltroAvancado" runat="server" AlternateText="Limpar" OnClick="ImgBtLimparFiltroAvancado_Click" />
        </asp:Panel>
    </ContentTemplate></ajaxToolkit:TabPanel>
</ajaxToolkit:TabContainer>
<ajaxToolkit:Accordion ID="Accordion1" runat="server"><Panes>
    <ajaxToolkit:AccordionPane ID="PaneResultado" runat="server"><Header>Resultado</Header><Content>
        <asp:Label ID="LblTotalRegistros" runat="server" />
        <asp:Panel ID="PlOrdenarGridCliente" runat="server">
            <asp:Label ID="LblOrdenarGrid" runat="server" Text="Ordenar por:" />
            <asp:DropDownList ID="DropOrdenarGrid" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropOrdenarGrid_Click">
                <asp:ListItem Value="cli_nome">Nome</asp:ListItem>
                <asp:ListItem Value="cli_tipo">Tipo</asp:ListItem>
                <asp:ListItem Value="cli_status">Status</asp:ListItem>
                <asp:ListItem Value="cor_codigo">Corretor</asp:ListItem>
                <asp:ListItem Value="grucli_descricao">Grupo</asp:ListItem>
                <asp:ListItem Value="cli_dt_nascimento">Nascimento</asp:ListItem>
            </asp:DropDownList>
            <asp:ImageButton ID="ImgSetaCima" runat="server" AlternateText="Decrescente" OnClick="ImgSetaCima_Click" Visible="false" />
            <asp:ImageButton ID="ImgSetaBaixo" runat="server" AlternateText="Crescente" OnClick="ImgSetaBaixo_Click" />
            <asp:ImageButton ID="ImgBtVisualizar" runat="server" AlternateText="Visualizar" OnClick="ImgBtVisualizar_Click" />
        </asp:Panel>
        <asp:GridView ID="GridClientes" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
            OnPageIndexChanging="trocaPagina" OnRowCommand="GridClientes_RowCommand">
            <Columns>
                <asp:TemplateField HeaderText="Nome"><ItemTemplate>
                    <asp:LinkButton ID="LbCliente" runat="server" CommandName="Cliente" CommandArgument='<%# Eval("cliente") %>' Text='<%# Eval("cli_nome") %>' />
                </ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="cli_tipo" HeaderText="Tipo" />
                <asp:BoundField DataField="cli_status" HeaderText="Status" />
                <asp:BoundField DataField="cor_codigo" HeaderText="Corretor" />
                <asp:BoundField DataField="grucli_descricao" HeaderText="Grupo" />
                <asp:BoundField DataField="cli_dt_nascimento" HeaderText="Nascimento" DataFormatString="{0:dd/MM/yyyy}" />
            </Columns>
        </asp:GridView>
    </Content></ajaxToolkit:AccordionPane>
</Panes></ajaxToolkit:Accordion>
<asp:Panel ID="PlVisualizar" runat="server" Visible="false">
    <asp:RadioButtonList ID="RbTipoRelatorio" runat="server" AutoPostBack="true" OnSelectedIndexChanged="RbTipoRelatorio_SelectedIndexChanged">
        <asp:ListItem Value="P" Selected="True">Planilha</asp:ListItem>
        <asp:ListItem Value="D">Detalhado</asp:ListItem>
    </asp:RadioButtonList>
    <asp:CheckBox ID="CbTipoRelatorioMarcaDesmarcaTodos" runat="server" Text="Marcar todos" AutoPostBack="true" Enabled="false" OnCheckedChanged="CbTipoRelatorioMarcaDesmarcaTodos_CheckedChanged" />
    <asp:CheckBoxList ID="CbTipoRelatorio" runat="server" Enabled="false">
        <asp:ListItem Value="DA">Dados adicionais</asp:ListItem>
        <asp:ListItem Value="E">Endereços</asp:ListItem>
        <asp:ListItem Value="O">Observações</asp:ListItem>
        <asp:ListItem Value="C">Contatos</asp:ListItem>
    </asp:CheckBoxList>
    <asp:CheckBoxList ID="CbTipoRelatorio2" runat="server" Enabled="false">
        <asp:ListItem Value="P">Produtores</asp:ListItem>
        <asp:ListItem Value="PE">Perfil</asp:ListItem>
        <asp:ListItem Value="A">Agendamentos</asp:ListItem>
        <asp:ListItem Value="HA">Histórico de apólices</asp:ListItem>
    </asp:CheckBoxList>
    <asp:CheckBox ID="CbTipoRelatorioOrdenaDetalhePorDia" runat="server" Text="Ordenar por dia/mês de aniversário" />
    <asp:Button ID="BtVisualizarRelatorio" runat="server" Text="OK" OnClick="BtVisualizarRelatorio_Click" />
</asp:Panel>
<asp:Button ID="BtAlvoVisualizar" runat="server" style="display:none" />
<ajaxToolkit:ModalPopupExtender ID="ModalVisualizar" runat="server" TargetControlID="BtAlvoVisualizar" PopupControlID="PlVisualizar" />
</asp:Content>
