<%@ Page Language="C#" AutoEventWireup="true" Inherits="apolices" MasterPageFile="~/Site.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<ajaxToolkit:TabContainer ID="TabPesquisa" runat="server">
    <ajaxToolkit:TabPanel ID="TabFiltroRapido" runat="server" HeaderText="Filtro rápido"><ContentTemplate>
        <asp:Panel ID="PlFiltrar1" runat="server" DefaultButton="BtFiltar1">
            Cliente: <asp:TextBox ID="TxtPesquisaFantasia" runat="server" />
            CPF/CNPJ: <asp:TextBox ID="TxtPesquisaCPFCNPJ" runat="server" />
            <asp:Button ID="BtFiltar1" runat="server" Text="Filtrar" OnClick="BtFiltar1_Click" />
            <asp:ImageButton ID="ImgBtLimparFiltroRapido" runat="server" AlternateText="Limpar" OnClick="ImgBtLimparFiltroRapido_Click" />
        </asp:Panel>
    </ContentTemplate></ajaxToolkit:TabPanel>
    <ajaxToolkit:TabPanel ID="TabFiltroAvancado" runat="server" HeaderText="Filtro avançado"><ContentTemplate>
        <asp:Panel ID="PlFiltrar2" runat="server" DefaultButton="BtFiltrar2">
            Cliente: <asp:TextBox ID="TxtPesquisaFantasia2" runat="server" />
            CPF/CNPJ: <asp:TextBox ID="TxtPesquisaCPFCNPJ2" runat="server" />
            Corretor: <asp:TextBox ID="TxtPesquisaCorretor" runat="server" />
            Documento: <asp:TextBox ID="TxtPesquisaDocumento" runat="server" />
            Ramo: <asp:TextBox ID="TxtPesquisaRamo" runat="server" />
            Seguradora: <asp:TextBox ID="TxtPesquisaSeguradora" runat="server" />
            Status: <asp:DropDownList ID="DropPesquisaStatus" runat="server" />
            Vigência desde: <asp:TextBox ID="TxtPesquisaVigenciaDesde" runat="server" />
            até: <asp:TextBox ID="TxtPesquisaVigenciaAte" runat="server" />
            <asp:Button ID="BtFiltrar2" runat="server" Text="Filtrar" OnClick="BtFiltrar2_Click" />
            <asp:ImageButton ID="ImgBtLimparFiltroAvancado" runat="server" AlternateText="Limpar" OnClick="ImgBtLimparFiltroAvancado_Click" />
        </asp:Panel>
    </ContentTemplate></ajaxToolkit:TabPanel>
</ajaxToolkit:TabContainer>
<ajaxToolkit:Accordion ID="Accordion1" runat="server"><Panes>
    <ajaxToolkit:AccordionPane ID="PaneResultado" runat="server"><Header>Resultado</Header><Content>
        <div id="DivOpcoesTabelaResultado" runat="server">
            <asp:Label ID="LblTotalRegistros" runat="server" />
            <asp:RadioButtonList ID="RadioOrdenaSituacao" runat="server" AutoPostBack="true" RepeatDirection="Horizontal" OnSelectedIndexChanged="RadioOrdenaSituacao_Click">
                <asp:ListItem Value="Vi">Vigentes</asp:ListItem>
                <asp:ListItem Value="Ve">Vencidas</asp:ListItem>
                <asp:ListItem Value="C">Canceladas</asp:ListItem>
                <asp:ListItem Value="T">Todas</asp:ListItem>
            </asp:RadioButtonList>
            <asp:Panel ID="PlOrdenarGridApolice" runat="server">
                <asp:Label ID="LblOrdenarGrid" runat="server" Text="Ordenar por:" />
                <asp:DropDownList ID="DropOrdenarGrid" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropOrdenarGrid_Click">
                    <asp:ListItem Value="cli_fantasia">Cliente</asp:ListItem>
                    <asp:ListItem Value="apoe_num_apolice">Apólice</asp:ListItem>
                    <asp:ListItem Value="apoe_vigencia_ate">Vigência</asp:ListItem>
                    <asp:ListItem Value="apoe_status">Status</asp:ListItem>
                    <asp:ListItem Value="seg_fantasia">Seguradora</asp:ListItem>
                    <asp:ListItem Value="ram_codigo">Ramo</asp:ListItem>
                    <asp:ListItem Value="apoeit_objeto_seguro">Objeto segurado</asp:ListItem>
                    <asp:ListItem Value="apoe_premio_liquido_orig">Prêmio líquido</asp:ListItem>
                </asp:DropDownList>
                <asp:ImageButton ID="ImgSetaCima" runat="server" AlternateText="Decrescente" OnClick="ImgSetaCima_Click" Visible="false" />
                <asp:ImageButton ID="ImgSetaBaixo" runat="server" AlternateText="Crescente" OnClick="ImgSetaBaixo_Click" />
            </asp:Panel>
        </div>
        <asp:GridView ID="GridApolices" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
            OnPageIndexChanging="trocaPagina" OnRowCommand="GridApoliceCliente_RowCommand">
            <Columns>
                <asp:BoundField DataField="cli_fantasia" HeaderText="Cliente" />
                <asp:TemplateField HeaderText="Apólice"><ItemTemplate>
                    <asp:LinkButton ID="LbApolice" runat="server" CommandName="ResumoApolice" CommandArgument='<%# Eval("apoe_num_proposta") %>' Text='<%# Eval("apoe_num_proposta") + " " + Eval("apoe_num_apolice") %>' />
                </ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="apoe_vigencia_ate" HeaderText="Vigência" DataFormatString="{0:dd/MM/yyyy}" />
                <asp:BoundField DataField="apoe_status" HeaderText="St" />
                <asp:BoundField DataField="seg_fantasia" HeaderText="Seguradora" />
                <asp:BoundField DataField="ram_codigo" HeaderText="Ramo" />
                <asp:BoundField DataField="apoeit_objeto_seguro" HeaderText="Objeto segurado" />
                <asp:BoundField DataField="apoe_premio_liquido_orig" HeaderText="Prêmio líquido" DataFormatString="{0:N2}" />
            </Columns>
        </asp:GridView>
    </Content></ajaxToolkit:AccordionPane>
</Panes></ajaxToolkit:Accordion>
</asp:Content>
