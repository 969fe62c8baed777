<%@ Page Language="C#" AutoEventWireup="true" Inherits="AcessosGrupos" MasterPageFile="~/Site.Master" %>
<%@ Register Src="~/SelecionaModal.ascx" TagPrefix="uc" TagName="SelecionaModal" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
Grupo: <asp:DropDownList ID="DropGrupos" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropGrupos_SelectedIndexChanged" />
<asp:ImageButton ID="ImgBtAlterar" runat="server" AlternateText="Alterar" OnClick="ImgBtAlterar_Click" />
<asp:ImageButton ID="ImgBtSalvar" runat="server" AlternateText="Salvar" OnClick="ImgBtSalvar_Click" />
<asp:ImageButton ID="ImgBtCancelar" runat="server" AlternateText="Cancelar" OnClick="ImgBtCancelar_Click" />
<asp:ImageButton ID="ImgBtCopiarGrupo" runat="server" AlternateText="Copiar acessos" OnClick="ImgBtCopiarGrupo_Click" />
<ajaxToolkit:ConfirmButtonExtender ID="ConfirmButtonExtenderCopiarGrupoADM" runat="server" TargetControlID="ImgBtCopiarGrupo" Enabled="false" ConfirmText="Copiar os acessos do grupo Administrador?" />
<asp:ImageButton ID="ImgBtVisualizar" runat="server" AlternateText="Visualizar" OnClick="ImgBtVisualizar_Click" />
<asp:Label ID="ErrorMessage" runat="server" ForeColor="Red" Visible="false" /><asp:Label ID="LblInformarSucesso" runat="server" Visible="false" />
<ajaxToolkit:TabContainer ID="TabAcessos" runat="server">
    <ajaxToolkit:TabPanel ID="TabPanelTelas" runat="server" HeaderText="Telas"><ContentTemplate>
        <asp:TreeView ID="TreeViewMenus" runat="server" OnSelectedNodeChanged="TreeViewMenus_SelectedNodeChanged" />
        <asp:Image ID="ImgTelasMenuSelecionado" runat="server" AlternateText="" /> <asp:Label ID="LblTelasMenuSelecionado" runat="server" />
        <asp:Panel ID="PanelTelasAcessos" runat="server"><asp:RadioButtonList ID="rblTelasAcessos1" runat="server" RepeatDirection="Horizontal" AutoPostBack="true" OnSelectedIndexChanged="rblTelasAcessos1_SelectedIndexChanged"><asp:ListItem Value="H">Habilitado</asp:ListItem><asp:ListItem Value="D">Desabilitado</asp:ListItem></asp:RadioButtonList><asp:RadioButtonList ID="rblTelasAcessos2" runat="server" RepeatDirection="Horizontal" AutoPostBack="true" OnSelectedIndexChanged="rblTelasAcessos2_SelectedIndexChanged"><asp:ListItem Value="T">Total</asp:ListItem><asp:ListItem Value="N">Nenhum</asp:ListItem></asp:RadioButtonList><asp:RadioButtonList ID="rblTelasAcessos3" runat="server" RepeatDirection="Horizontal" AutoPostBack="true" OnSelectedIndexChanged="rblTelasAcessos3_SelectedIndexChanged"><asp:ListItem Value="T">Total</asp:ListItem><asp:ListItem Value="N">Nenhum</asp:ListItem><asp:ListItem Value="C">Consulta</asp:ListItem></asp:RadioButtonList></asp:Panel>
    </ContentTemplate></ajaxToolkit:TabPanel>
    <ajaxToolkit:TabPanel ID="TabPanelApolice" runat="server" HeaderText="Apólice"><ContentTemplate>
        <asp:Panel ID="PanelApoliceAcessos" runat="server"><asp:RadioButtonList ID="RadioButtonListApoliceAcessos" runat="server" RepeatDirection="Horizontal" AutoPostBack="true" OnSelectedIndexChanged="RadioButtonListOpcoesAcessosSelectedIndexChanged"><asp:ListItem Value="T">Total</asp:ListItem><asp:ListItem Value="P">Personalizado</asp:ListItem><asp:ListItem Value="C">Apenas consulta</asp:ListItem><asp:ListItem Value="N">Nenhum</asp:ListItem></asp:RadioButtonList></asp:Panel>
        <asp:Panel ID="PanelApoliceDadosGerais" runat="server">Dados gerais: <asp:CheckBoxList ID="CheckBoxListApoliceDadosGerais" runat="server" /></asp:Panel>
        <asp:Panel ID="PanelApoliceComissionamentoCorretor" runat="server">Comissionamento do corretor: <asp:CheckBoxList ID="CheckBoxListApoliceComissionamentoCorretor" runat="server" /></asp:Panel>
        <asp:Panel ID="PanelApoliceComissionamentoProdutor" runat="server">Comissionamento do produtor: <asp:CheckBoxList ID="CheckBoxListApoliceComissionamentoProdutor" runat="server" /></asp:Panel>
    </ContentTemplate></ajaxToolkit:TabPanel>
    <ajaxToolkit:TabPanel ID="TabPanelEndosso" runat="server" HeaderText="Endosso"><ContentTemplate>
        <asp:Panel ID="PanelEndossoAcessos" runat="server"><asp:RadioButtonList ID="RadioButtonListEndessoAcessos" runat="server" RepeatDirection="Horizontal" AutoPostBack="true" OnSelectedIndexChanged="RadioButtonListOpcoesAcessosSelectedIndexChanged"><asp:ListItem Value="T">Total</asp:ListItem><asp:ListItem Value="P">Personalizado</asp:ListItem><asp:ListItem Value="C">Apenas consulta</asp:ListItem><asp:ListItem Value="N">Nenhum</asp:ListItem></asp:RadioButtonList></asp:Panel>
        <asp:Panel ID="PanelEndessoDadosGerais" runat="server">Dados gerais: <asp:CheckBoxList ID="CheckBoxListEndossoDadosGerais" runat="server" /></asp:Panel>
        <asp:Panel ID="PanelEndossoComissionamentoCorretor" runat="server">Comissionamento do corretor: <asp:CheckBoxList ID="CheckBoxListEndessoComissionamentoCorretor" runat="server" /></asp:Panel>
        <asp:Panel ID="PanelEndossoComissionamentoProdutor" runat="server">Comissionamento do produtor: <asp:CheckBoxList ID="CheckBoxListEndossoComissionamentoProdutor" runat="server" /></asp:Panel>
    </ContentTemplate></ajaxToolkit:TabPanel>
    <ajaxToolkit:TabPanel ID="TabPanelSinistro" runat="server" HeaderText="Sinistro"><ContentTemplate>
        <asp:Panel ID="PanelSinistroAcessos" runat="server"><asp:RadioButtonList ID="RadioButtonListSinsitroAcessos" runat="server" RepeatDirection="Horizontal" AutoPostBack="true" OnSelectedIndexChanged="RadioButtonListOpcoesAcessosSelectedIndexChanged"><asp:ListItem Value="T">Total</asp:ListItem><asp:ListItem Value="P">Personalizado</asp:ListItem><asp:ListItem Value="C">Apenas consulta</asp:ListItem><asp:ListItem Value="N">Nenhum</asp:ListItem></asp:RadioButtonList></asp:Panel>
        <asp:Panel ID="PanelSinistroDadosGerais" runat="server">Dados gerais: <asp:CheckBoxList ID="CheckBoxListSinistroDadosGerais" runat="server" /></asp:Panel>
    </ContentTemplate></ajaxToolkit:TabPanel>
    <ajaxToolkit:TabPanel ID="TabPanelDemaisOpcoes" runat="server" HeaderText="Demais opções"><ContentTemplate>
        <asp:CheckBox ID="ckbAvancadoTodosFilial" runat="server" Text="Todas as filiais" AutoPostBack="true" OnCheckedChanged="ckbAvancadoDemaisOpcoesCheckBoxCheckedChanged" /> <asp:Label ID="lblMultiSelecaoFiliais" runat="server" Text="Filiais:" /> <uc:SelecionaModal ID="SelecionaModalMULTIFILIAL" runat="server" QualSelecionaModal="MULTIFILIAL" /><br />
        <asp:Label ID="lblAvancadoFilialDefault" runat="server" Text="Filial default:" /> <uc:SelecionaModal ID="SelecionaModalFILIAL" runat="server" QualSelecionaModal="FILIAL" /> <asp:Button ID="btnLimpaFilialDefault" runat="server" Text="Limpar" OnClick="btnLimpaDefaultClick" /><br />
        <asp:CheckBox ID="ckbAvancadoTodosCorretor" runat="server" Text="Todos os corretores" AutoPostBack="true" OnCheckedChanged="ckbAvancadoDemaisOpcoesCheckBoxCheckedChanged" /> <asp:Label ID="lblMultiSelecaoCorretores" runat="server" Text="Corretores:" /> <uc:SelecionaModal ID="SelecionaModalMULTICORRETOR" runat="server" QualSelecionaModal="MULTICORRETOR" /><br />
        <asp:Label ID="lblAvancadoCorretorDefault" runat="server" Text="Corretor default:" /> <uc:SelecionaModal ID="SelecionaModalCORRETOR" runat="server" QualSelecionaModal="CORRETOR" /> <asp:Button ID="btnLimpaCorretorDefault" runat="server" Text="Limpar" OnClick="btnLimpaDefaultClick" /><br />
        <asp:CheckBox ID="ckbAvancadoComissaoCorretor" runat="server" Text="Visualiza a comissão do corretor" AutoPostBack="true" OnCheckedChanged="ckbAvancadoDemaisOpcoesCheckBoxCheckedChanged" /><br />
        <asp:Panel ID="PanelAvancadoGrupoProdutores" runat="server"><asp:CheckBox ID="ckbAvancadoTodosGrupoProdutor" runat="server" Text="Todos os grupos de produtores" AutoPostBack="true" OnCheckedChanged="ckbAvancadoDemaisOpcoesCheckBoxCheckedChanged" /> <uc:SelecionaModal ID="SelecionaModalGrupoProdutor" runat="server" QualSelecionaModal="GRUPOPRODUTORES" /></asp:Panel>
        <asp:Panel ID="PanelAvancadoPagtoTipoProd" runat="server">Pagamento de comissão por tipo de produtor: <asp:RadioButtonList ID="rdbAvancadoPagtoTipoProd" runat="server" RepeatDirection="Horizontal" AutoPostBack="true" OnSelectedIndexChanged="rdbAvancadoPagtoTipoProdSelectedIndexChanged"><asp:ListItem Value="A">Ambos</asp:ListItem><asp:ListItem Value="S">Com centro de custo</asp:ListItem><asp:ListItem Value="N">Sem centro de custo</asp:ListItem></asp:RadioButtonList></asp:Panel>
        <asp:Panel ID="PanelAvancadoGrupoRamos" runat="server"><asp:CheckBox ID="ckbAvancadoTodosGrupoRamo" runat="server" Text="Todos os grupos de ramos" AutoPostBack="true" OnCheckedChanged="ckbAvancadoDemaisOpcoesCheckBoxCheckedChanged" /> <uc:SelecionaModal ID="SelecionaModalGrupoRamo" runat="server" QualSelecionaModal="GRUPORAMOS" /></asp:Panel>
        <asp:Panel ID="PanelAvancadoPermissaoCadastroClientesPorFilialSemApolices" runat="server"><asp:CheckBox ID="ckbAvancadoAcessaClienteFilial" runat="server" Text="Acessa clientes da filial sem apólices" AutoPostBack="true" OnCheckedChanged="ckbAvancadoDemaisOpcoesCheckBoxCheckedChanged" /></asp:Panel>
        <asp:Panel ID="PanelAvancadoToleranciaVigenciaApolice" runat="server"><asp:CheckBox ID="ckbAvancadoCriticaDiasVigApol" runat="server" Text="Critica a tolerância de vigência da apólice" AutoPostBack="true" OnCheckedChanged="ckbAvancadoDemaisOpcoesCheckBoxCheckedChanged" /></asp:Panel>
        <asp:Panel ID="PanelAvancadoPermissaoExportarDados" runat="server"><asp:CheckBox ID="ckbAvancadoPodeExportarDados" runat="server" Text="Pode exportar dados" AutoPostBack="true" OnCheckedChanged="ckbAvancadoDemaisOpcoesCheckBoxCheckedChanged" /></asp:Panel>
        <asp:Panel ID="PanelAvancadoRegraProducaoDataEfetiva" runat="server"><asp:CheckBox ID="ckbAvancadoAlteraComissCorrDtEfetiva" runat="server" Text="Altera comissão do corretor na data efetiva" AutoPostBack="true" OnCheckedChanged="ckbAvancadoDemaisOpcoesCheckBoxCheckedChanged" /> <asp:CheckBox ID="ckbAvancadoAlteraComissProdDtEfetiva" runat="server" Text="Altera comissão do produtor na data efetiva" AutoPostBack="true" OnCheckedChanged="ckbAvancadoDemaisOpcoesCheckBoxCheckedChanged" /></asp:Panel>
    </ContentTemplate></ajaxToolkit:TabPanel>
</ajaxToolkit:TabContainer>
<asp:Panel ID="PlCopiarGrupo" runat="server">
    Copiar os acessos do grupo <asp:DropDownList ID="DropCopiaAcessoDoGrupo" runat="server" /> para o grupo
    <asp:DropDownList ID="DropCopiaAcessoParaGrupo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropCopiaAcessoParaGrupo_SelectedIndexChanged" />
    <asp:Button ID="BtIniciarCopiaGrupo" runat="server" Text="Copiar" OnClick="BtIniciarCopiaGrupo_Click" /> <asp:Button ID="BtFecharCopiaGrupo" runat="server" Text="Fechar" />
    <asp:UpdateProgress ID="UpdateProgressCopiarGrupo" runat="server"><ProgressTemplate>Copiando...</ProgressTemplate></asp:UpdateProgress>
    <asp:Label ID="lblErroCopiaAcessos" runat="server" ForeColor="Red" Visible="false" /><asp:Label ID="lblSucessoCopiaAcessos" runat="server" Visible="false" />
</asp:Panel>
<asp:Button ID="BtAlvoCopiarGrupo" runat="server" style="display:none" />
<ajaxToolkit:ModalPopupExtender ID="ModalCopiarGrupo" runat="server" TargetControlID="BtAlvoCopiarGrupo" PopupControlID="PlCopiarGrupo" CancelControlID="BtFecharCopiaGrupo" />
<asp:Panel ID="PlListarPermissoes" runat="server">
    <asp:RadioButtonList ID="RadioButtonListaPermissoes" runat="server"><asp:ListItem Value="GS" Selected="True">Grupo Selecionado</asp:ListItem><asp:ListItem Value="TG">Todos os grupos</asp:ListItem></asp:RadioButtonList>
    <asp:Button ID="BtVisualizarListaPermissoes" runat="server" Text="Visualizar" OnClick="BtVisualizarListaPermissoes_Click" /> <asp:Button ID="BtFecharListaPermissoes" runat="server" Text="Fechar" />
</asp:Panel>
<asp:Button ID="BtAlvoListarPermissoes" runat="server" style="display:none" />
<ajaxToolkit:ModalPopupExtender ID="ModalListarPermissoes" runat="server" TargetControlID="BtAlvoListarPermissoes" PopupControlID="PlListarPermissoes" CancelControlID="BtFecharListaPermissoes" OnLoad="ModalListarPermissoes_Load" />
</asp:Content>
