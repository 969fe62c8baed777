<%@ Page Language="C#" AutoEventWireup="true" Inherits="ConfiguracaoMalaAutomatica" MasterPageFile="~/Site.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="divInformar" runat="server"><asp:Label ID="LblInformar" runat="server" /></div>
<asp:Label ID="LblInformarErro" runat="server" ForeColor="Red" Visible="false" /><asp:Label ID="LblPularLinha" runat="server" Visible="false"><br /></asp:Label>
<ajaxToolkit:TabContainer ID="TabMalas" runat="server">
    <ajaxToolkit:TabPanel ID="TabPanelAniversario" runat="server">
        <HeaderTemplate><asp:Label ID="LblTituloAbaAniversario" runat="server" Text="Aniversário" /><asp:Image ID="ImgNaoTickadoAniversario" runat="server" AlternateText="" /><asp:Image ID="ImgTickAniversario" runat="server" AlternateText="(configurada)" /></HeaderTemplate>
        <ContentTemplate>
            <asp:CheckBox ID="CheckHabilitarEnvioAniversario" runat="server" Text="Habilitar envio por e-mail" /><br />
            Assunto do e-mail: <asp:TextBox ID="TxtAssuntoEmailAniversario" runat="server" /><br />
            Pessoa: <asp:RadioButtonList ID="rbTipoPessoaAniversario" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="F">Física</asp:ListItem><asp:ListItem Value="J">Jurídica</asp:ListItem><asp:ListItem Value="A" Selected="True">Ambas</asp:ListItem></asp:RadioButtonList>
            Status do cliente: <asp:CheckBoxList ID="CheckListStatusClienteAniversario" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="A">Ativo</asp:ListItem><asp:ListItem Value="I">Inativo</asp:ListItem><asp:ListItem Value="P">Prospect</asp:ListItem></asp:CheckBoxList>
            Modelo (.dot/.dotx): <asp:Label ID="LblArquivoEscolhidoAniversario" runat="server" /> <asp:FileUpload ID="FuUploadModeloWordAniversario" runat="server" /><br />
            <asp:Label ID="LblTituloDataHoraAniversario" runat="server" Text="Último envio (e-mail / SMS):" /> <asp:Label ID="LblDataHoraUltimoEnvioAniversario" runat="server" /> / <asp:Label ID="LblDataHoraUltimoEnvioAniversarioSMS" runat="server" /><br />
            <asp:Label ID="LblTituloTotalEnviadoAniversario" runat="server" Text="Total enviado (e-mail / SMS):" /> <asp:Label ID="LblTotalEnviadosAniversario" runat="server" /> / <asp:Label ID="LblTotalEnviadosAniversarioSMS" runat="server" /><br />
            <asp:CheckBox ID="CheckEnviaSMSAniversario" runat="server" Text="Enviar SMS" /> <asp:TextBox ID="TxtSMSAniversario" runat="server" TextMode="MultiLine" ReadOnly="true" /><br />
            <asp:Label ID="LblTituloEnviaSMSGeralAniv" runat="server" Text="Envio de SMS:" Visible="false" /> <asp:Label ID="LblEnviaSMSGeralAniv" runat="server" Text="desabilitado nas configurações gerais." Visible="false" />
            <br /><asp:Button ID="BtGerarExemploAniversario" runat="server" Text="Gerar arquivo de exemplo" OnClick="BtGerarExemploAniversario_Click" /> <asp:LinkButton ID="LbDowbloadArquivoAniversario" runat="server" Text="Baixar o arquivo de exemplo" Visible="false" OnClick="LbDowbloadArquivoAniversario_Click" />
        </ContentTemplate>
    </ajaxToolkit:TabPanel>
    <ajaxToolkit:TabPanel ID="TabPanelRenovacao" runat="server">
        <HeaderTemplate><asp:Label ID="LblTituloAbaRenovacao" runat="server" Text="Renovação" /><asp:Image ID="ImgNaoTickadoRenovacao" runat="server" AlternateText="" /><asp:Image ID="ImgTickRenovacao" runat="server" AlternateText="(configurada)" /></HeaderTemplate>
        <ContentTemplate>
            <asp:CheckBox ID="CheckHabilitarEnvioRenovacao" runat="server" Text="Habilitar envio por e-mail" /><br />
            Dias de antecedência: <asp:TextBox ID="TxtNumeroDiasAntecipacaoRenovacao" runat="server" /><br />
            Assunto do e-mail: <asp:TextBox ID="TxtAssuntoEmailRenovacao" runat="server" /><br />
            Modelo (.dot/.dotx): <asp:Label ID="LblArquivoEscolhidoRenovacao" runat="server" /> <asp:FileUpload ID="FuUploadModeloWordRenovacao" runat="server" /><br />
            <asp:Label ID="LblTituloDataHoraRenovacao" runat="server" Text="Último envio (e-mail / SMS):" /> <asp:Label ID="LblDataHoraUltimoEnvioRenovacao" runat="server" /> / <asp:Label ID="LblDataHoraUltimoEnvioRenovacaoSMS" runat="server" /><br />
            <asp:Label ID="LblTituloTotalEnviadoRenovacao" runat="server" Text="Total enviado (e-mail / SMS):" /> <asp:Label ID="LblTotalEnviadosRenovacao" runat="server" /> / <asp:Label ID="LblTotalEnviadosRenovacaoSMS" runat="server" /><br />
            <asp:CheckBox ID="CheckEnviaSMSRenocacao" runat="server" Text="Enviar SMS" /> <asp:TextBox ID="TxtSMSRenovacao" runat="server" TextMode="MultiLine" ReadOnly="true" /><br />
            <asp:Label ID="LblTituloEnviaSMSGeralRen" runat="server" Text="Envio de SMS:" Visible="false" /> <asp:Label ID="LblEnviaSMSGeralRen" runat="server" Text="desabilitado nas configurações gerais." Visible="false" />
            <br /><asp:Button ID="BtGerarExemploRenovacao" runat="server" Text="Gerar arquivo de exemplo" OnClick="BtGerarExemploRenovacao_Click" /> <asp:LinkButton ID="LbDowbloadArquivoRenovacao" runat="server" Text="Baixar o arquivo de exemplo" Visible="false" OnClick="LbDowbloadArquivoRenovacao_Click" />
        </ContentTemplate>
    </ajaxToolkit:TabPanel>
    <ajaxToolkit:TabPanel ID="TabPanelEmissao" runat="server">
        <HeaderTemplate><asp:Label ID="LblTituloAbaEmissao" runat="server" Text="Emissão" /><asp:Image ID="ImgNaoTickadoEmissao" runat="server" AlternateText="" /><asp:Image ID="ImgTickEmissao" runat="server" AlternateText="(configurada)" /></HeaderTemplate>
        <ContentTemplate>
            <asp:CheckBox ID="CheckHabilitarEnvioEmissao" runat="server" Text="Habilitar envio por e-mail" /><br />
            Dias após a emissão: <asp:TextBox ID="TxtNumeroDiasAposEmissao" runat="server" /><br />
            Assunto do e-mail: <asp:TextBox ID="TxtAssuntoEmailEmissao" runat="server" /><br />
            Modelo (.dot/.dotx): <asp:Label ID="LblArquivoEscolhidoEmissao" runat="server" /> <asp:FileUpload ID="FuUploadModeloWordEmissao" runat="server" /><br />
            <asp:Label ID="LblTituloDataHoraEmissao" runat="server" Text="Último envio (e-mail / SMS):" /> <asp:Label ID="LblDataHoraUltimoEnvioEmissao" runat="server" /> / <asp:Label ID="LbldataHoraUltimoEnvioEmissaoSMS" runat="server" /><br />
            <asp:Label ID="LblTituloTotalEnviadoEmissao" runat="server" Text="Total enviado (e-mail / SMS):" /> <asp:Label ID="LblTotalEnviadosEmissao" runat="server" /> / <asp:Label ID="LblTotalEnviadosEmissaoSMS" runat="server" /><br />
            <asp:CheckBox ID="CheckEnviaSMSEmissao" runat="server" Text="Enviar SMS" /> <asp:TextBox ID="TxtSMSEmissao" runat="server" TextMode="MultiLine" ReadOnly="true" /><br />
            <asp:Label ID="LblTituloEnviaSMSGeralEmi" runat="server" Text="Envio de SMS:" Visible="false" /> <asp:Label ID="LblEnviaSMSGeralEmi" runat="server" Text="desabilitado nas configurações gerais." Visible="false" />
        </ContentTemplate>
    </ajaxToolkit:TabPanel>
    <ajaxToolkit:TabPanel ID="TabPanelHabilitacao" runat="server">
        <HeaderTemplate><asp:Label ID="LblTituloAbaHabilitacao" runat="server" Text="Vencimento de CNH" /><asp:Image ID="ImgNaoTickadoHabilitacao" runat="server" AlternateText="" /><asp:Image ID="ImgTickHabilitacao" runat="server" AlternateText="(configurada)" /></HeaderTemplate>
        <ContentTemplate>
            <asp:CheckBox ID="CheckHabilitarEnvioHabilitacao" runat="server" Text="Habilitar envio por e-mail" /><br />
            Dias de antecedência: <asp:TextBox ID="TxtNumeroDiasAntecipacaoHabilitacao" runat="server" /><br />
            Assunto do e-mail: <asp:TextBox ID="TxtAssuntoEmailHabilitacao" runat="server" /><br />
            Status do cliente: <asp:CheckBoxList ID="CheckListStatusClienteHabilitacao" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="A">Ativo</asp:ListItem><asp:ListItem Value="I">Inativo</asp:ListItem><asp:ListItem Value="P">Prospect</asp:ListItem></asp:CheckBoxList>
            Modelo (.dot/.dotx): <asp:Label ID="LblArquivoEscolhidoHabilitacao" runat="server" /> <asp:FileUpload ID="FuUploadModeloWordHabilitacao" runat="server" /><br />
            <asp:Label ID="LblTituloDataHoraHabilitacao" runat="server" Text="Último envio (e-mail / SMS):" /> <asp:Label ID="LblDataHoraUltimoEnvioHabilitacao" runat="server" /> / <asp:Label ID="LblDataHoraUltimoEnvioHabilitacaoSMS" runat="server" /><br />
            <asp:Label ID="LblTituloTotalEnviadoHabilitacao" runat="server" Text="Total enviado (e-mail / SMS):" /> <asp:Label ID="LblTotalEnviadosHabilitacao" runat="server" /> / <asp:Label ID="LblTotalEnviadosHabilitacaoSMS" runat="server" /><br />
            <asp:CheckBox ID="CheckEnviaSMSCNH" runat="server" Text="Enviar SMS" /> <asp:TextBox ID="TxtSMSCNH" runat="server" TextMode="MultiLine" ReadOnly="true" /><br />
            <asp:Label ID="LblTituloEnviaSMSGeralCNH" runat="server" Text="Envio de SMS:" Visible="false" /> <asp:Label ID="LblEnviaSMSGeralCNH" runat="server" Text="desabilitado nas configurações gerais." Visible="false" />
        </ContentTemplate>
    </ajaxToolkit:TabPanel>
    <ajaxToolkit:TabPanel ID="TabPanelParcelas" runat="server">
        <HeaderTemplate><asp:Label ID="LblTituloAbaParcelas" runat="server" Text="Vencimento de parcelas" /><asp:Image ID="ImgNaoTickadoParcelas" runat="server" AlternateText="" /><asp:Image ID="ImgTickParcelas" runat="server" AlternateText="(configurada)" /></HeaderTemplate>
        <ContentTemplate>
            <asp:CheckBox ID="CheckHabilitarEnvioParcelas" runat="server" Text="Habilitar envio por e-mail" /><br />
            Dias de antecedência: <asp:TextBox ID="TxtNumeroDiasAntecipacaoVencParcelas" runat="server" /><br />
            Assunto do e-mail: <asp:TextBox ID="TxtAssuntoEmailParcelas" runat="server" /><br />
            Modelo (.dot/.dotx): <asp:Label ID="LblArquivoEscolhidoParcelas" runat="server" /> <asp:FileUpload ID="FuUploadModeloWordParcelas" runat="server" /><br />
            <asp:Label ID="LblTituloDataHoraParcelas" runat="server" Text="Último envio (e-mail / SMS):" /> <asp:Label ID="LblDataHoraUltimoEnvioParcelas" runat="server" /> / <asp:Label ID="LblDataHoraUltimoEnvioParcelasSMS" runat="server" /><br />
            <asp:Label ID="LblTituloTotalEnviadoParcelas" runat="server" Text="Total enviado (e-mail / SMS):" /> <asp:Label ID="LblTotalEnviadosParcelas" runat="server" /> / <asp:Label ID="LblTotalEnviadosParcelasSMS" runat="server" /><br />
            <asp:CheckBox ID="CheckEnviaSMSParcelas" runat="server" Text="Enviar SMS" /> <asp:TextBox ID="TxtSMSParcelas" runat="server" TextMode="MultiLine" ReadOnly="true" /><br />
            <asp:Label ID="LblTituloEnviaSMSGeralParcelas" runat="server" Text="Envio de SMS:" Visible="false" /> <asp:Label ID="LblEnviaSMSGeralParcelas" runat="server" Text="desabilitado nas configurações gerais." Visible="false" />
        </ContentTemplate>
    </ajaxToolkit:TabPanel>
</ajaxToolkit:TabContainer>
<asp:Button ID="BtOK" runat="server" Text="OK" OnClick="BtOK_Click" />
</asp:Content>
