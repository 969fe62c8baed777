<%@ Page Language="C#" AutoEventWireup="true" Inherits="detalhesapolice" MasterPageFile="~/Site.Master" %>
<%@ Register Src="~/GridDeAnexos.ascx" TagName="GridDeAnexos" TagPrefix="uc" %>
<%@ Register Src="~/ModalTextol.ascx" TagName="ModalTextol" TagPrefix="uc" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:ImageButton ID="ImgBtVoltar" runat="server" AlternateText="Voltar" OnClick="ImgBtVoltar_Click" />
<asp:ImageButton ID="ImgBtVisualizar" runat="server" AlternateText="Visualizar" OnClick="ImgBtVisualizar_Click" />
<div id="DivPrincipalDetalhesApolice" runat="server">
    <div id="DivCapaDetalhesApolices" runat="server">
        Proposta: <asp:TextBox ID="txtPropWB" runat="server" ReadOnly="true" />
        Situação: <asp:TextBox ID="txtSt" runat="server" ReadOnly="true" />
        Apólice: <asp:TextBox ID="txtApolice" runat="server" ReadOnly="true" />
        <asp:Label ID="lblCancelada" runat="server" />
        <div id="DivDetalhesOriginais" runat="server">
            <asp:Image ID="imgProposta" runat="server" AlternateText="Proposta importada" Visible="false" />
            <asp:Image ID="imgEmissao" runat="server" AlternateText="Emissão importada" Visible="false" />
            <asp:Image ID="imgDocumento" runat="server" AlternateText="Documento importado" Visible="false" />
        </div>
        Cliente: <asp:DropDownList ID="ddCliente" runat="server" />
        <asp:ImageButton ID="btnCliente" runat="server" AlternateText="Cliente" OnClick="btnCliente_Click" />
        <asp:Button ID="btnCliente1" runat="server" Text="Cliente" OnClick="btnCliente1_Click" />
        Complemento: <asp:TextBox ID="txtComplemento" runat="server" ReadOnly="true" />
        Mala direta: <asp:DropDownList ID="ddMalaDireta" runat="server">
            <asp:ListItem Value="R">Residencial</asp:ListItem><asp:ListItem Value="C">Comercial</asp:ListItem><asp:ListItem Value="O">Outros</asp:ListItem>
        </asp:DropDownList>
        <asp:DropDownList ID="DropDownList2" runat="server" Visible="false" />
        Ramo: <asp:DropDownList ID="ddRamo" runat="server" /> <asp:Label ID="lblRamo" runat="server" />
        Corretor: <asp:TextBox ID="txtCorrPrinc" runat="server" ReadOnly="true" /> <asp:Label ID="lblCorrPrinc" runat="server" />
        Filial: <asp:DropDownList ID="ddFilial" runat="server" /> <asp:Label ID="lblFilial" runat="server" />
        Seguradora: <asp:DropDownList ID="ddSeguradora" runat="server" /> <asp:Label ID="lblSeguradora" runat="server" />
        <asp:Button ID="btnSeguradora" runat="server" Text="Seguradora" OnClick="btnSeguradora_Click" />
    </div>
    <ajaxToolkit:TabContainer ID="TabDetalhesApolice" runat="server">
        <ajaxToolkit:TabPanel ID="TabDados" runat="server" HeaderText="Dados"><ContentTemplate>
            Parcelas: <asp:TextBox ID="txtParcelas" runat="server" ReadOnly="true" />
            Prêmio dos itens: <asp:Label ID="lblPremioItens" runat="server" />
            Desconto %: <asp:TextBox ID="txtDesconto" runat="server" ReadOnly="true" />
            Prêmio líquido: <asp:Label ID="lblPremioLiquido" runat="server" />
            Custo de apólice: <asp:TextBox ID="txtCustoDeApolice" runat="server" ReadOnly="true" />
            Adicional de fracionamento: <asp:TextBox ID="txtAdicFracionamento" runat="server" ReadOnly="true" />
            IOF %: <asp:TextBox ID="txtIofPorcentagem" runat="server" ReadOnly="true" /> <asp:Label ID="lblIOF" runat="server" />
            Prêmio total: <asp:Label ID="lblPremioTotal" runat="server" />
            <div id="divInfosDescontoComissao" runat="server">Desconto na comissão: <asp:TextBox ID="txtDescontoComissao" runat="server" ReadOnly="true" /></div>
            Forma de pagamento: <asp:DropDownList ID="ddFormaPagamento" runat="server">
                <asp:ListItem Value="N">Não informado</asp:ListItem><asp:ListItem Value="B">Cobrança Bancária</asp:ListItem><asp:ListItem Value="A">Débito em Conta</asp:ListItem>
                <asp:ListItem Value="R">Cartão</asp:ListItem><asp:ListItem Value="C">Cheque</asp:ListItem><asp:ListItem Value="D">Dinheiro</asp:ListItem>
                <asp:ListItem Value="P">Depósito em conta</asp:ListItem><asp:ListItem Value="L">Leasing</asp:ListItem>
            </asp:DropDownList>
            <div id="divInfosCriacaoApolice" runat="server">Criada em <asp:Label ID="lblDdtCriacao" runat="server" /> por <asp:Label ID="lblDtCriacaoPor" runat="server" /></div>
            <div id="divInfosEfetivacaoApolice" runat="server">Efetivada em <asp:Label ID="lblDtEfetiva" runat="server" /> por <asp:Label ID="lblDtEfetivaPor" runat="server" /></div>
            <div id="DivVigenciaDetalhesapolice" runat="server">
                Vigência: <asp:Calendar ID="CalendarioVigenciaDesde" runat="server" /> a <asp:Calendar ID="CalendarioVigenciaAte" runat="server" />
                <asp:Label ID="lblNumeroDias" runat="server" /> dias
            </div>
            <asp:CheckBox ID="cbPropostaEnviada" runat="server" Text="Proposta enviada" Enabled="false" />
            Envio à seguradora: <asp:Calendar ID="calendarioDataEnvio" runat="server" />
            Forma de envio: <asp:TextBox ID="txtFormaEnvio" runat="server" ReadOnly="true" />
            Proposta na seguradora: <asp:TextBox ID="txtNPropSeg" runat="server" ReadOnly="true" />
            <div id="infosProdRenovacao" runat="server">
                <asp:CheckBox ID="cbRenovacaoCorretora" runat="server" Text="Renovação da corretora" Enabled="false" />
                <asp:Button ID="btnRenovacaoCorretora" runat="server" Text="Renovação" OnClick="btnRenovacaoCorretora_Click" />
            </div>
            <div id="infosProdRenovacao2" runat="server">Produtor renovador: <asp:DropDownList ID="ddProdRenov" runat="server" /> <asp:Label ID="lblProdRenov" runat="server" /></div>
        </ContentTemplate></ajaxToolkit:TabPanel>
        <ajaxToolkit:TabPanel ID="TabAnexos" runat="server">
            <HeaderTemplate><asp:Label ID="LblAnexos" runat="server" Text="Anexos" /><asp:Image ID="ImgTickAnexos" runat="server" AlternateText="*" Visible="false" /></HeaderTemplate>
            <ContentTemplate><div id="DivAnexosGridDetalhesApolices" runat="server"><uc:GridDeAnexos ID="GridDeAnexos" runat="server" /></div></ContentTemplate>
        </ajaxToolkit:TabPanel>
        <ajaxToolkit:TabPanel ID="TabInterno" runat="server">
            <HeaderTemplate><asp:Label ID="LblInterno" runat="server" Text="Interno" /><asp:Image ID="ImgTickInterno" runat="server" AlternateText="*" Visible="false" /></HeaderTemplate>
            <ContentTemplate>
                <asp:GridView ID="GridInterno" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10" OnPageIndexChanging="trocaPaginaGridInterno">
                    <Columns>
                        <asp:BoundField DataField="int_data" HeaderText="Data" />
                        <asp:BoundField DataField="int_usuario" HeaderText="Usuário" />
                        <asp:BoundField DataField="int_obsinterno" HeaderText="Observação" />
                        <asp:TemplateField><ItemTemplate>
                            <asp:LinkButton ID="LbTexto" runat="server" Text="Ver" OnCommand="abrirModalTxt" CommandArgument='<%# Container.DataItemIndex %>' />
                        </ItemTemplate></asp:TemplateField>
                    </Columns>
                </asp:GridView>
            </ContentTemplate>
        </ajaxToolkit:TabPanel>
    </ajaxToolkit:TabContainer>
</div>
<uc:ModalTextol ID="ModalText" runat="server" />
</asp:Content>
