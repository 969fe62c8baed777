<%@ Page Language="C#" AutoEventWireup="true" Inherits="detalhescliente" MasterPageFile="~/Site.Master" %>
<%@ Register Src="~/GridDeAnexos.ascx" TagName="GridDeAnexos" TagPrefix="uc" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<script type="text/javascript">
    function ExibeOBJseguro(texto) { document.getElementById('DivObjSeguro').textContent = texto; }
    function EscondeOBJseguro() { document.getElementById('DivObjSeguro').textContent = ''; }
</script>
<div id="DivPrincipalConteudo" runat="server">
<div id="DivInformacaoDoTopo" runat="server">
    <asp:ImageButton ID="ImgBtVoltar" runat="server" AlternateText="Voltar" OnClick="ImgBtVoltar_Click" />
    <asp:ImageButton ID="ImgBtVisualizar" runat="server" AlternateText="Visualizar" OnClick="ImgBtVisualizar_Click" />
    Código: <asp:Label ID="LblCodigo" runat="server" /> <asp:TextBox ID="TxtCodigoAlteravel" runat="server" ReadOnly="true" />
    Status: <asp:TextBox ID="TxtStatus" runat="server" ReadOnly="true" />
    <asp:RadioButtonList ID="RadioTipoPessoa" runat="server" AutoPostBack="true" RepeatDirection="Horizontal" OnSelectedIndexChanged="RadioTipoPessoa_SelectedIndexChanged">
        <asp:ListItem Value="F">Física</asp:ListItem><asp:ListItem Value="J">Jurídica</asp:ListItem>
    </asp:RadioButtonList>
    Nome: <asp:TextBox ID="TxtNome" runat="server" />
    Fantasia: <asp:TextBox ID="TxtFantasia" runat="server" />
    Chamar por: <asp:TextBox ID="TxtChamarPor" runat="server" />
    Indicação: <asp:TextBox ID="TxtIndicacao" runat="server" />
    Corretor: <asp:LinkButton ID="LbCorretor" runat="server" /> <asp:Label ID="LblCorretor" runat="server" />
    <div id="divLabelGrupoClientes" runat="server">Grupo:</div> <asp:DropDownList ID="DropGrupo" runat="server" />
    <div id="divLabelClassificacaoCliente" runat="server">Classificação:</div> <asp:DropDownList ID="DropClassificacao" runat="server" />
    <asp:CheckBox ID="CheckLitigio" runat="server" Text="Litígio" />
    <asp:CheckBox ID="CheckSMS" runat="server" Text="Enviar SMS" />
    Mala direta: <asp:DropDownList ID="DropMalaDireta" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropMalaDireta_SelectedIndexChanged">
        <asp:ListItem Value="R">R</asp:ListItem><asp:ListItem Value="C">C</asp:ListItem><asp:ListItem Value="O">O</asp:ListItem>
    </asp:DropDownList> <asp:Label ID="LblMalaDireta" runat="server" />
    Criado por <asp:Label ID="LblUsuarioCriacao" runat="server" /> em <asp:Label ID="LblDataCriacao" runat="server" />,
    alterado por <asp:Label ID="LblUsuarioUltimaAlteracao" runat="server" /> em <asp:Label ID="LblDataUltimaAlteracao" runat="server" />
</div>
<div id="DivTabConcainerInfoClienteDetalhesClientes" runat="server">
<ajaxToolkit:TabContainer ID="TabInfoCliente" runat="server">
    <ajaxToolkit:TabPanel ID="TabDados" runat="server" HeaderText="Dados"><ContentTemplate><div id="DivDadosDetalhesClient" runat="server">
        <asp:Panel ID="PlPessoaFisica" runat="server">
            CPF: <asp:TextBox ID="TxtCPF" runat="server" />
            <div id="DivDtNascimento" runat="server">Nascimento: <asp:TextBox ID="TxtNascimento" runat="server" /></div>
            Sexo: <asp:DropDownList ID="DropSexo" runat="server"><asp:ListItem Value="M">Masculino</asp:ListItem><asp:ListItem Value="F">Feminino</asp:ListItem></asp:DropDownList>
            Estado civil: <asp:DropDownList ID="DropEstadoCivil" runat="server">
                <asp:ListItem Value="S">Solteiro</asp:ListItem><asp:ListItem Value="C">Casado</asp:ListItem><asp:ListItem Value="D">Divorciado</asp:ListItem>
                <asp:ListItem Value="V">Viúvo</asp:ListItem><asp:ListItem Value="O">Outros</asp:ListItem>
            </asp:DropDownList>
            Identidade: <asp:TextBox ID="TxtIdentidade" runat="server" />
            Órgão emissor: <asp:LinkButton ID="LbOrgaoEmissor" runat="server" /> <asp:Label ID="LblOrgaoEmissor" runat="server" />
            UF: <asp:DropDownList ID="DropUF" runat="server" /> <asp:Label ID="LblUF" runat="server" />
            Emissão: <asp:TextBox ID="TxtDataEmissao" runat="server" />
            Profissão: <asp:LinkButton ID="LbProfissao" runat="server" />
            Empresa: <asp:TextBox ID="TxtEmpresa" runat="server" />
            Contato: <asp:TextBox ID="TxtContato" runat="server" />
        </asp:Panel>
        <asp:Panel ID="PlCarteiraHabilitacao" runat="server"><div id="DivCarteiraHabilitacaoDetalhesCliente" runat="server">
            Habilitação: <asp:TextBox ID="TxtNumeroHabilitacao" runat="server" />
            Registro: <asp:TextBox ID="TxtRegistro" runat="server" />
            Categoria: <asp:TextBox ID="TxtCategoria" runat="server" />
            1ª emissão: <asp:TextBox ID="Txt1Emissao" runat="server" />
            Validade: <asp:TextBox ID="TxtValidade" runat="server" />
        </div></asp:Panel>
        <asp:Panel ID="PlPessoaJuridica" runat="server">
            CNPJ: <asp:TextBox ID="TxtJuridicaCNPJ" runat="server" />
            Contato: <asp:TextBox ID="TxtJuridicaContato" runat="server" />
            Ramo de atuação: <asp:TextBox ID="TxtJuridicaRamo" runat="server" />
        </asp:Panel>
    </div></ContentTemplate></ajaxToolkit:TabPanel>
    <ajaxToolkit:TabPanel ID="TabEnderecos" runat="server" HeaderText="Endereços"><ContentTemplate>
        <asp:CheckBox ID="CheckBuscaCEP" runat="server" Text="Buscar endereço pelo CEP" />
        <div id="DivEnderecoIDetalhesClientes" runat="server">Residencial:
            CEP <asp:TextBox ID="TxtCEP" runat="server" AutoPostBack="true" OnTextChanged="TxtCEP_TextChanged" />
            <asp:TextBox ID="TxtLogradouro" runat="server" /> <asp:TextBox ID="TxtBairro" runat="server" />
            <asp:TextBox ID="TxtCidade" runat="server" /> <asp:TextBox ID="TxtEnderecoUF" runat="server" />
            <asp:ImageButton ID="ImgBtGoogleMaps1" runat="server" AlternateText="Mapa" OnClick="ImgBtGoogleMaps1_Click" />
        </div>
        <div id="DivEnderecoIIDetalhesClientes" runat="server">Comercial:
            CEP <asp:TextBox ID="TxtCEP2" runat="server" AutoPostBack="true" OnTextChanged="TxtCep2_TextChanged" />
            <asp:TextBox ID="TxtLogradouro2" runat="server" /> <asp:TextBox ID="TxtBairro2" runat="server" />
            <asp:TextBox ID="TxtCidade2" runat="server" /> <asp:TextBox ID="TxtEnderecoUF2" runat="server" />
            <asp:ImageButton ID="ImgBtGoogleMaps2" runat="server" AlternateText="Mapa" OnClick="ImgBtGoogleMaps2_Click" />
        </div>
        <div id="DivEnderecoIIIDetalhesClientes" runat="server">Outro:
            CEP <asp:TextBox ID="TxtCEP3" runat="server" AutoPostBack="true" OnTextChanged="TxtCep3_TextChanged" />
            <asp:TextBox ID="TxtLogradouro3" runat="server" /> <asp:TextBox ID="TxtBairro3" runat="server" />
            <asp:TextBox ID="TxtCidade3" runat="server" /> <asp:TextBox ID="TxtEnderecoUF3" runat="server" />
            <asp:ImageButton ID="ImgBtGoogleMaps3" runat="server" AlternateText="Mapa" OnClick="ImgBtGoogleMaps3_Click" />
        </div>
    </ContentTemplate></ajaxToolkit:TabPanel>
    <ajaxToolkit:TabPanel ID="TabFamiliares" runat="server" HeaderText="Familiares"><ContentTemplate><div id="DivDadosConjugueDetalhesClientes" runat="server">
        Cônjuge: <asp:TextBox ID="TxtNomeConjuge" runat="server" />
        Nascimento: <asp:TextBox ID="TxtNascimentoConjuge" runat="server" />
        CPF: <asp:TextBox ID="TxtCPFConjuge" runat="server" />
        Sexo: <asp:DropDownList ID="DropSexoConjuge" runat="server"><asp:ListItem Value="M">Masculino</asp:ListItem><asp:ListItem Value="F">Feminino</asp:ListItem></asp:DropDownList>
        Filhos: <asp:TextBox ID="TxtNumeroFilhos" runat="server" />
        Dependentes: <asp:TextBox ID="TxtNumeroDependentes" runat="server" />
    </div></ContentTemplate></ajaxToolkit:TabPanel>
    <ajaxToolkit:TabPanel ID="TabContatos" runat="server">
        <HeaderTemplate><asp:Label ID="LblContatos" runat="server" Text="Contatos" /><asp:Image ID="ImgTickContatos" runat="server" AlternateText="*" Visible="false" /></HeaderTemplate>
        <ContentTemplate>
            <asp:GridView ID="GridContatosCliente" runat="server" AutoGenerateColumns="false" AllowPaging="true" OnPageIndexChanging="trocaPagina2">
                <Columns>
                    <asp:BoundField DataField="forma_contato" HeaderText="Forma" />
                    <asp:BoundField DataField="clicon_tel" HeaderText="Contato" HtmlEncode="false" />
                    <asp:BoundField DataField="clicon_contato" HeaderText="Falar com" />
                </Columns>
            </asp:GridView>
        </ContentTemplate>
    </ajaxToolkit:TabPanel>
    <ajaxToolkit:TabPanel ID="TabAnexos" runat="server">
        <HeaderTemplate><asp:Label ID="LblAnexos" runat="server" Text="Anexos" /><asp:Image ID="ImgTickAnexos" runat="server" AlternateText="*" Visible="false" /></HeaderTemplate>
        <ContentTemplate><div id="DivAnexosGridDetalhesClientes" runat="server"><uc:GridDeAnexos ID="GridDeAnexos" runat="server" /></div></ContentTemplate>
    </ajaxToolkit:TabPanel>
    <ajaxToolkit:TabPanel ID="TabObs" runat="server">
        <HeaderTemplate><asp:Label ID="LblOBS" runat="server" Text="Observações" /><asp:Image ID="ImgTickOBS" runat="server" AlternateText="*" Visible="false" /></HeaderTemplate>
        <ContentTemplate><div id="DivObsDetalhesClientes" runat="server"><asp:TextBox ID="TxtObs" runat="server" TextMode="MultiLine" ReadOnly="true" /></div></ContentTemplate>
    </ajaxToolkit:TabPanel>
    <ajaxToolkit:TabPanel ID="TabProdutor" runat="server">
        <HeaderTemplate><asp:Label ID="LblProdutor" runat="server" Text="Produtores" /><asp:Image ID="ImgTickProdutor" runat="server" AlternateText="*" Visible="false" /></HeaderTemplate>
        <ContentTemplate><div id="DivProdutorDetalhesClientes" runat="server">
            <asp:GridView ID="GridProdutores" runat="server" AutoGenerateColumns="false" AllowPaging="true" OnPageIndexChanging="trocaPaginaGridProdutor">
                <Columns>
                    <asp:BoundField DataField="prod_codigo" HeaderText="Código" />
                    <asp:BoundField DataField="prod_fantasia" HeaderText="Produtor" />
                    <asp:BoundField DataField="tprod_descricao" HeaderText="Tipo" />
                    <asp:BoundField DataField="grpprod_descricao" HeaderText="Grupo" />
                </Columns>
            </asp:GridView>
        </div></ContentTemplate>
    </ajaxToolkit:TabPanel>
    <ajaxToolkit:TabPanel ID="TabBancos" runat="server">
        <HeaderTemplate><asp:Label ID="LblBanco" runat="server" Text="Bancos" /><asp:Image ID="ImgTickbanco" runat="server" AlternateText="*" Visible="false" /></HeaderTemplate>
        <ContentTemplate>
            <asp:GridView ID="GridBancos" runat="server" AutoGenerateColumns="false" AllowPaging="true" OnPageIndexChanging="trocaPaginaGridBancos">
                <Columns>
                    <asp:BoundField DataField="ban_descricao" HeaderText="Banco" />
                    <asp:BoundField DataField="cliban_agencia" HeaderText="Agência" />
                    <asp:BoundField DataField="cliban_cc" HeaderText="Conta" />
                </Columns>
            </asp:GridView>
        </ContentTemplate>
    </ajaxToolkit:TabPanel>
    <ajaxToolkit:TabPanel ID="TabPerfil" runat="server">
        <HeaderTemplate><asp:Label ID="LblPerfil" runat="server" Text="Perfil" /><asp:Image ID="ImgTickPerfil" runat="server" AlternateText="*" Visible="false" /></HeaderTemplate>
        <ContentTemplate>
            <asp:GridView ID="GridPerfil" runat="server" AutoGenerateColumns="false" AllowPaging="true" OnPageIndexChanging="trocaPaginaGridPerfil">
                <Columns>
                    <asp:BoundField DataField="autxt_descricao" HeaderText="Questionário" />
                    <asp:BoundField DataField="autxtperg_pergunta" HeaderText="Pergunta" />
                    <asp:BoundField DataField="autxtcli_resposta" HeaderText="Resposta" />
                </Columns>
            </asp:GridView>
        </ContentTemplate>
    </ajaxToolkit:TabPanel>
    <ajaxToolkit:TabPanel ID="TabProtocolos" runat="server">
        <HeaderTemplate><asp:Label ID="LblProtocolos" runat="server" Text="Protocolos" /><asp:Image ID="ImgTickProtocolos" runat="server" AlternateText="*" Visible="false" /></HeaderTemplate>
        <ContentTemplate><div id="DivProtocolosDetalhesCliente" runat="server">
            <asp:GridView ID="GridProtocolos" runat="server" AutoGenerateColumns="false" AllowPaging="true" OnPageIndexChanging="trocaPaginaGridProtocolos">
                <Columns>
                    <asp:BoundField DataField="p_num_protocolo" HeaderText="Protocolo" />
                    <asp:BoundField DataField="p_tipo" HeaderText="Tipo" />
                    <asp:BoundField DataField="p_dt_protocolo" HeaderText="Data" />
                    <asp:BoundField DataField="tpdoc_descricao" HeaderText="Documento" />
                    <asp:BoundField DataField="fe_descricao" HeaderText="Envio" />
                    <asp:BoundField DataField="p_dt_prev_chegada" HeaderText="Previsão" />
                    <asp:BoundField DataField="p_dt_recebimento" HeaderText="Recebimento" />
                    <asp:BoundField DataField="p_usu_criacao" HeaderText="Usuário" />
                </Columns>
            </asp:GridView>
        </div></ContentTemplate>
    </ajaxToolkit:TabPanel>
    <ajaxToolkit:TabPanel ID="TabAcoes" runat="server">
        <HeaderTemplate><asp:Label ID="LblAcoes" runat="server" Text="Ações" /><asp:Image ID="ImgTickAcoes" runat="server" AlternateText="*" Visible="false" /></HeaderTemplate>
        <ContentTemplate><div id="DivAcoesDetalhesClientes" runat="server">
            <asp:LinkButton ID="LkMinhasAcoes" runat="server" OnClick="LkMinhasAcoes_Click" />
            <asp:GridView ID="GridAcoes" runat="server" AutoGenerateColumns="false" AllowPaging="true" OnPageIndexChanging="trocaPaginaGridAcao" OnRowCommand="GridAcoes_RowCommand">
                <Columns>
                    <asp:TemplateField HeaderText="Ação"><ItemTemplate>
                        <asp:LinkButton ID="LbAcao" runat="server" CommandName="Selecionar" CommandArgument='<%# Eval("p_num_acao") %>' Text='<%# Eval("p_num_acao") %>' />
                    </ItemTemplate></asp:TemplateField>
                    <asp:BoundField DataField="clia_dt_acao" HeaderText="Data" />
                    <asp:BoundField DataField="clia_usu_acao" HeaderText="Responsável" />
                    <asp:BoundField DataField="ta_codigo" HeaderText="Tipo" />
                    <asp:BoundField DataField="ta_descricao" HeaderText="Descrição" />
                    <asp:BoundField DataField="clia_titulo" HeaderText="Título" />
                    <asp:BoundField DataField="historico" HeaderText="Histórico" />
                    <asp:BoundField DataField="clia_status" HeaderText="St" />
                </Columns>
            </asp:GridView>
        </div></ContentTemplate>
    </ajaxToolkit:TabPanel>
</ajaxToolkit:TabContainer>
</div>
<asp:Label ID="LblHistApolice" runat="server" Text="Histórico de apólices" /><asp:Image ID="ImgTickHistApolice" runat="server" AlternateText="*" Visible="false" />
<asp:Button ID="BtApolice" runat="server" Text="Mais ..." OnClick="buttonClick" />
<div id="DivObjSeguro"></div>
<ajaxToolkit:TabContainer ID="TabContainer1" runat="server" Visible="false">
    <ajaxToolkit:TabPanel ID="TabApolices" runat="server" HeaderText="Apólices"><ContentTemplate><div id="DivTabelaHistoricoDetalhesCliente" runat="server">
        <asp:GridView ID="GridApoliceCliente" runat="server" AutoGenerateColumns="false" AllowPaging="true" OnPageIndexChanging="trocaPagina" OnRowCommand="GridApoliceCliente_RowCommand">
            <Columns>
                <asp:TemplateField HeaderText="Apólice"><ItemTemplate>
                    <asp:LinkButton ID="LbApolice" runat="server" CommandName="ResumoApolice" CommandArgument='<%# Eval("Proposta") %>' Text='<%# Eval("Proposta") + " " + Eval("Apolice") %>' />
                </ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="St" HeaderText="St" />
                <asp:BoundField DataField="Seguradora" HeaderText="Seguradora" />
                <asp:BoundField DataField="Rm" HeaderText="Rm" />
                <asp:BoundField DataField="Vigencia" HeaderText="Vigência" />
                <asp:BoundField DataField="Parcs" HeaderText="Parcs" />
                <asp:BoundField DataField="P_Liq_Apolice" HeaderText="P. líq. apólice" />
                <asp:BoundField DataField="Premio_Liq" HeaderText="Prêmio líq." />
                <asp:BoundField DataField="Premio_Total" HeaderText="Prêmio total" />
                <asp:BoundField DataField="Indenizacoes" HeaderText="Indenizações" />
                <asp:BoundField DataField="PorcentagemIndenizacoes" HeaderText="Ind/PL %" />
                <asp:BoundField DataField="Canc" HeaderText="Canc" />
            </Columns>
        </asp:GridView>
        <asp:GridView ID="GridTotalApoliceCliente" runat="server" />
    </div></ContentTemplate></ajaxToolkit:TabPanel>
</ajaxToolkit:TabContainer>
</div>
<asp:Panel ID="PlAcao" runat="server" Visible="false">
    Ação: <asp:TextBox ID="TxtAcao" runat="server" ReadOnly="true" />
    Criada por <asp:TextBox ID="TxtUsuario" runat="server" ReadOnly="true" /> em <asp:TextBox ID="TxtDataCriacaoAcao" runat="server" ReadOnly="true" />
    <asp:Label ID="LblTipoAcaoDescricao" runat="server" />
    Responsável: <asp:DropDownList ID="DropResponsavelAcao" runat="server" />
    Data: <asp:TextBox ID="TxtDataAcao" runat="server" ReadOnly="true" />
    Tipo: <asp:DropDownList ID="DropTipoAcao" runat="server" />
    Título: <asp:TextBox ID="TxtTituloAcao" runat="server" ReadOnly="true" />
    Status: <asp:DropDownList ID="DropStatusAcao" runat="server" />
    <asp:GridView ID="GridHistoricoAcao" runat="server" AutoGenerateColumns="false" AllowPaging="true" OnPageIndexChanging="trocaPaginaHistAcao">
        <Columns>
            <asp:BoundField DataField="int_data" HeaderText="Data" />
            <asp:BoundField DataField="int_usuario" HeaderText="Usuário" />
            <asp:TemplateField HeaderText="Histórico"><ItemTemplate>
                <asp:Label ID="LblHistorico" runat="server" Text='<%# Eval("int_obsinterno") %>' />
                <ajaxToolkit:Accordion ID="Accordion1" runat="server"><Panes><ajaxToolkit:AccordionPane ID="PaneContinuacao" runat="server">
                    <Header><asp:TreeView ID="TvHistAcoes" runat="server" Visible="false"><Nodes><asp:TreeNode Text="..." /></Nodes></asp:TreeView></Header>
                    <Content><asp:Label ID="LblContinuacaoHistorico" runat="server" /></Content>
                </ajaxToolkit:AccordionPane></Panes></ajaxToolkit:Accordion>
            </ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:Button ID="BtFecharAcao" runat="server" Text="Fechar" />
</asp:Panel>
<asp:Button ID="BtAlvoAcao" runat="server" style="display:none" />
<ajaxToolkit:ModalPopupExtender ID="ModalAcao" runat="server" TargetControlID="BtAlvoAcao" PopupControlID="PlAcao" CancelControlID="BtFecharAcao" />
<asp:Panel ID="PlVisualizar" runat="server" Visible="false">
    <asp:CheckBox ID="CbTipoRelatorioMarcaDesmarcaTodos" runat="server" Text="Marcar todos" AutoPostBack="true" OnCheckedChanged="CbTipoRelatorioMarcaDesmarcaTodos_CheckedChanged" />
    <asp:CheckBoxList ID="CbTipoRelatorio" runat="server">
        <asp:ListItem Value="DA">Dados adicionais</asp:ListItem><asp:ListItem Value="E">Endereços</asp:ListItem>
        <asp:ListItem Value="O">Observações</asp:ListItem><asp:ListItem Value="C">Contatos</asp:ListItem>
    </asp:CheckBoxList>
    <asp:CheckBoxList ID="CbTipoRelatorio2" runat="server">
        <asp:ListItem Value="P">Produtores</asp:ListItem><asp:ListItem Value="PE">Perfil</asp:ListItem>
        <asp:ListItem Value="A">Agendamentos</asp:ListItem><asp:ListItem Value="HA">Histórico de apólices</asp:ListItem>
    </asp:CheckBoxList>
    <asp:Button ID="BtVisualizarRelatorio" runat="server" Text="OK" OnClick="BtVisualizarRelatorio_Click" />
</asp:Panel>
<asp:Button ID="BtAlvoVisualizar" runat="server" style="display:none" />
<ajaxToolkit:ModalPopupExtender ID="ModalVisualizar" runat="server" TargetControlID="BtAlvoVisualizar" PopupControlID="PlVisualizar" />
</asp:Content>
