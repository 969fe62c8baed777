<%@ Page Language="C#" AutoEventWireup="true" Inherits="Usuarios" EnableEventValidation="false" MasterPageFile="~/Site.Master" %>
<%@ Register Src="~/SelecionaModal.ascx" TagPrefix="uc" TagName="SelecionaModal" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:ImageButton ID="ImgBtIncluir" runat="server" AlternateText="Incluir" OnClick="ImgBtIncluir_Click" />
<asp:ImageButton ID="ImgBtExclusao" runat="server" AlternateText="Excluir" OnClick="ImgBtExclusao_Click" />
<asp:ImageButton ID="ImgBtAlterar" runat="server" AlternateText="Alterar" OnClick="ImgBtAlterar_Click" />
<asp:ImageButton ID="ImgBtSalvar" runat="server" AlternateText="Salvar" OnClick="ImgBtSalvar_Click" />
<asp:ImageButton ID="ImgBtCancelar" runat="server" AlternateText="Cancelar" OnClick="ImgBtCancelar_Click" />
<asp:ImageButton ID="ImgBtVoltar" runat="server" AlternateText="Voltar" OnClick="ImgBtVoltar_Click" />
<asp:ImageButton ID="ImgBtExportPlanilhaToExcel" runat="server" AlternateText="Exportar para o Excel" OnClick="ImgBtExportPlanilhaToExcel_Click" />
<asp:Label ID="LblInformaSucesso" runat="server" Visible="false" />
<asp:Label ID="LblInforma" runat="server" ForeColor="Red" Visible="false" />
<asp:Literal ID="ErrorMessage" runat="server" Visible="false" />
<ajaxToolkit:Accordion ID="Accordion1" runat="server"><Panes>
    <ajaxToolkit:AccordionPane ID="PaneFiltroRapido" runat="server"><Header>Filtro rápido</Header><Content>
        <asp:Panel ID="PlFiltrar1" runat="server" DefaultButton="BtFiltrar1">
            Sigla: <asp:TextBox ID="TxtPesquisaSigla" runat="server" />
            Grupo: <asp:TextBox ID="TxtPesquisaGrupo" runat="server" />
            <asp:Button ID="BtFiltrar1" runat="server" Text="Filtrar" OnClick="BtFiltrar1_Click" />
            <asp:ImageButton ID="ImgBtLimparFiltroRapido" runat="server" AlternateText="Limpar" OnClick="ImgBtLimparFiltroRapido_Click" />
        </asp:Panel>
    </Content></ajaxToolkit:AccordionPane>
    <ajaxToolkit:AccordionPane ID="PaneFiltroAvancado" runat="server"><Header>Filtro avançado</Header><Content>
        <asp:Panel ID="PlFiltrar2" runat="server" DefaultButton="BtFiltrar2">
            Sigla: <asp:TextBox ID="TxtPesquisaSigla2" runat="server" />
            Grupo: <asp:TextBox ID="TxtPesquisaGrupo2" runat="server" />
            Nome completo: <asp:TextBox ID="TxtPesquisaNomeCompleto" runat="server" />
            Situação: <asp:TextBox ID="TxtPesquisaStatus" runat="server" />
            <asp:Button ID="BtFiltrar2" runat="server" Text="Filtrar" OnClick="BtFiltrar2_Click" />
            <asp:ImageButton ID="ImgBtLimparFiltroAvancado" runat="server" AlternateText="Limpar" OnClick="ImgBtLimparFiltroAvancado_Click" />
        </asp:Panel>
    </Content></ajaxToolkit:AccordionPane>
</Panes></ajaxToolkit:Accordion>
<asp:Label ID="LblTotalRegistros" runat="server" />
<asp:GridView ID="GridUsuarios" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
    OnPageIndexChanging="trocaPagina" OnRowCommand="GridUsuarios_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Sigla"><ItemTemplate>
            <asp:LinkButton ID="LkUsuario" runat="server" CommandName="SelecionaUsuario" CommandArgument='<%# Eval("nome") %>' Text='<%# Eval("nome") %>' />
        </ItemTemplate></asp:TemplateField>
        <asp:BoundField DataField="nome_completo" HeaderText="Nome Completo" />
        <asp:BoundField DataField="descricao" HeaderText="Descrição do Grupo" />
        <asp:BoundField DataField="situacao" HeaderText="Situação" />
    </Columns>
</asp:GridView>
<asp:Panel ID="PlCadastro" runat="server" Visible="false">
    Sigla (login): <asp:TextBox ID="UserName" runat="server" MaxLength="20" /><br />
    <asp:TextBox ID="Password" runat="server" Visible="false" /><asp:TextBox ID="ConfirmPassword" runat="server" Visible="false" />
    Nome completo: <asp:TextBox ID="NomeCompleto" runat="server" /><br />
    E-mail: <asp:TextBox ID="Email" runat="server" />
    <asp:ImageButton ID="ImgWatsApp" runat="server" AlternateText="WhatsApp" OnClick="ImgWatsApp_Click" /><br />
    Grupo: <asp:DropDownList ID="DropDownListLogin" runat="server" /><br />
    Situação: <asp:DropDownList ID="DropList" runat="server">
        <asp:ListItem Value="A">Ativo</asp:ListItem>
        <asp:ListItem Value="I">Inativo</asp:ListItem>
    </asp:DropDownList><br />
    Ações de clientes: <asp:DropDownList ID="DropAcoesClientes" runat="server">
        <asp:ListItem Value="V">Visão (todas)</asp:ListItem>
        <asp:ListItem Value="G">Do grupo</asp:ListItem>
        <asp:ListItem Value="P">Pessoais</asp:ListItem>
    </asp:DropDownList>
    Pendências de clientes: <asp:DropDownList ID="DropPendenciasClientes" runat="server">
        <asp:ListItem Value="V">Visão (todas)</asp:ListItem>
        <asp:ListItem Value="G">Do grupo</asp:ListItem>
        <asp:ListItem Value="P">Pessoais</asp:ListItem>
    </asp:DropDownList><br />
    Tipo de usuário: <asp:DropDownList ID="ddlTipoUsuario" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTipoUsuario_SelectedIndexChanged">
        <asp:ListItem Value="N">Normal</asp:ListItem>
        <asp:ListItem Value="P">Produtor</asp:ListItem>
        <asp:ListItem Value="C">Cliente</asp:ListItem>
        <asp:ListItem Value="GC">Grupo de clientes</asp:ListItem>
    </asp:DropDownList>
    <uc:SelecionaModal ID="SelecionaModalProdutor" runat="server" QualSelecionaModal="PRODUTOR" Visible="false" />
    <uc:SelecionaModal ID="SelecionaModalCliente" runat="server" QualSelecionaModal="CLIENTE" Visible="false" />
    <uc:SelecionaModal ID="SelecionaModalGrupoClientes" runat="server" QualSelecionaModal="GRUPOCLIENTES" Visible="false" /><br />
    Acesso: <asp:RadioButtonList ID="RadioButtonTipoAcesso" runat="server" RepeatDirection="Horizontal" AutoPostBack="true" OnSelectedIndexChanged="mudouTextoRadioButton">
        <asp:ListItem Value="T" Selected="True">Total</asp:ListItem>
        <asp:ListItem Value="R">Prefixo de rede</asp:ListItem>
        <asp:ListItem Value="L">Lista de IPs</asp:ListItem>
    </asp:RadioButtonList>
    <asp:Label ID="LblEscolheuTipoAcesso" runat="server" Visible="false" />
    <asp:TextBox ID="TxtEscolheuTipoAcesso" runat="server" Visible="false" />
    <asp:Label ID="LblExemploIp" runat="server" Text="Ex.: 192.168.0.1;192.168.0.2;" Visible="false" /><br />
    <asp:CheckBox ID="CheckBoxMacAddress" runat="server" Text="Restringir por MAC address" AutoPostBack="true" OnCheckedChanged="abreCaixaMacAdress" />
    <asp:TextBox ID="TxtEscolheuMacAddress" runat="server" Visible="false" /><br />
    Horário de acesso: <asp:TextBox ID="TxtHoraInicio" runat="server" MaxLength="5" /> a <asp:TextBox ID="TxtHoraTermino" runat="server" MaxLength="5" />
    <asp:Button ID="btnLimpaCamposHorarios" runat="server" Text="Limpar horários" OnClick="btnLimpaCamposHorarios_OnClick" /><br />
    Dias de acesso: <asp:RadioButtonList ID="RadioButtonDiasAcesso" runat="server" RepeatDirection="Horizontal">
        <asp:ListItem Value="T" Selected="True">Todos os dias</asp:ListItem>
        <asp:ListItem Value="U">Dias úteis</asp:ListItem>
    </asp:RadioButtonList>
    <asp:CheckBox ID="CbAlterarSenhaPeriodo" runat="server" Text="Renovar a senha periodicamente" AutoPostBack="true" OnCheckedChanged="diasAlteraSenha" />
    <asp:Label ID="LblSenha1" runat="server" Text="a cada" Visible="false" /> <asp:TextBox ID="TxtSenha1" runat="server" Text="0" Visible="false" /> <asp:Label ID="LblSenha2" runat="server" Text="dias" Visible="false" /><br />
    Criado em: <asp:Label ID="LblCriacaoUsuario" runat="server" />
    Última alteração da senha: <asp:Label ID="LblUltimaAlteracaoSenha" runat="server" />
    <asp:Button ID="BtResetaSenha" runat="server" Text="Resetar senha" OnClick="BtResetaSenha_Click" />
</asp:Panel>
</asp:Content>
