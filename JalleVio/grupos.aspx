<%@ Page Language="C#" AutoEventWireup="true" Inherits="grupos" MasterPageFile="~/Site.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:ImageButton ID="ImgBtIncluir" runat="server" AlternateText="Incluir" OnClick="ImgBtIncluir_Click" />
<asp:ImageButton ID="ImgBtExclusao" runat="server" AlternateText="Excluir" OnClick="ImgBtExclusao_Click" />
<asp:ImageButton ID="ImgBtAlterar" runat="server" AlternateText="Alterar" OnClick="ImgBtAlterar_Click" />
<asp:ImageButton ID="ImgBtSalvar" runat="server" AlternateText="Salvar" OnClick="ImgBtSalvar_Click" />
<asp:ImageButton ID="ImgBtCancelar" runat="server" AlternateText="Cancelar" OnClick="ImgBtCancelar_Click" />
<asp:Panel ID="PlInformar" runat="server" Visible="false">
    <asp:Label ID="LblErro" runat="server" ForeColor="Red" /><asp:Label ID="LblInforma" runat="server" />
</asp:Panel>
<ajaxToolkit:Accordion ID="Accordion1" runat="server"><Panes>
    <ajaxToolkit:AccordionPane ID="PaneFiltro" runat="server"><Header>Filtro</Header><Content>
        <asp:Panel ID="PlFiltrar1" runat="server" DefaultButton="BtFiltrar">
            Grupo: <asp:TextBox ID="TxtPesquisaDescricao" runat="server" />
            <asp:Button ID="BtFiltrar" runat="server" Text="Filtrar" OnClick="BtFiltrar_Click" />
            <asp:ImageButton ID="ImgBtLimparFiltroRapido" runat="server" AlternateText="Limpar" OnClick="ImgBtLimparFiltroRapido_Click" />
        </asp:Panel>
    </Content></ajaxToolkit:AccordionPane>
</Panes></ajaxToolkit:Accordion>
<asp:Label ID="LblTotalRegistros" runat="server" />
<asp:GridView ID="GridGrupos" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
    OnPageIndexChanging="trocaPagina" OnRowCommand="GridGrupos_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Grupo"><ItemTemplate>
            <asp:LinkButton ID="LbGrupo" runat="server" CommandName="Selecionar" CommandArgument='<%# Eval("RoleName") %>' Text='<%# Eval("RoleName") %>' />
        </ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
<asp:Panel ID="PlIncluirGrupo" runat="server" Visible="false">
    Grupo: <asp:TextBox ID="TxtGrupo" runat="server" MaxLength="256" />
    <asp:LinkButton ID="LbVoltarPlanilha" runat="server" Text="Voltar" OnClick="LbVoltarPlanilha_Click" />
</asp:Panel>
</asp:Content>
