<%@ Page Language="C#" AutoEventWireup="true" Inherits="Meldarel.Lib.PesquisaRapida" MasterPageFile="~/Site.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:Label ID="LblLabelPesquisa" runat="server" /> <asp:Label ID="LblTextoPesquisado" runat="server" />
<asp:UpdateProgress ID="UpdateProgress1" runat="server" AssociatedUpdatePanelID="UpdatePanel1"><ProgressTemplate>Pesquisando...</ProgressTemplate></asp:UpdateProgress>
<asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
    <asp:GridView ID="GridPesquisaRapida" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
        OnRowCommand="GridPesquisaRapida_RowCommand" OnPageIndexChanging="trocaPagina" OnRowDataBound="RowDataBound">
        <Columns>
            <asp:TemplateField HeaderText="Local"><ItemTemplate>
                <asp:ImageButton ID="ImgBtLocalCliente" runat="server" AlternateText="Cliente" CommandName='<%# Eval("Local") %>' CommandArgument='<%# Eval("CodigoInterno") %>' />
                <asp:ImageButton ID="ImgBtLocalDocumento" runat="server" AlternateText="Documento" CommandName='<%# Eval("Local") %>' CommandArgument='<%# Eval("CodigoInterno") %>' />
                <asp:Image ID="ImgLocalEndosso" runat="server" AlternateText="Endosso" />
            </ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Encontrado"><ItemTemplate>
                <asp:LinkButton ID="lkBtPesquisaEncontrada" runat="server" Text='<%# Eval("PesquisaEncontrada") %>' CommandName='<%# Eval("Local") %>' CommandArgument='<%# Eval("CodigoInterno") %>' />
                <asp:Label ID="lblPesquisaEncontradaEndosso" runat="server" />
            </ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="OqueFoiEncontrado" HeaderText="Em" />
            <asp:TemplateField HeaderText="Código"><ItemTemplate>
                <asp:LinkButton ID="lkBtCodigo" runat="server" Text='<%# Eval("Codigo") %>' CommandName='<%# Eval("Local") %>' CommandArgument='<%# Eval("CodigoInterno") %>' />
                <asp:Label ID="lblEndosso" runat="server" Text='<%# Eval("Codigo") %>' />
            </ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Cliente"><ItemTemplate>
                <asp:LinkButton ID="lkBtFantasiaCliente" runat="server" Text='<%# Eval("Fantasia") %>' />
            </ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
</ContentTemplate></asp:UpdatePanel>
</asp:Content>
