<%@ Control Language="C#" AutoEventWireup="true" Inherits="SelecionaModal" %>
<asp:LinkButton ID="LkEscolhido" runat="server" OnClick="LkEscolhido_Click" /> <asp:Label ID="LblEscolhido" runat="server" />
<asp:Label ID="LblCodigoInterno" runat="server" style="display:none" />
<asp:Button ID="BtAlvo" runat="server" style="display:none" />
<asp:Panel ID="Pl" runat="server" Visible="false">
    <asp:TextBox ID="TxtPesquisa" runat="server" /> <asp:Button ID="BtPesquisar" runat="server" Text="Pesquisar" OnClick="BtPesquisar_Click" /><br />
    <asp:Label ID="LblInforma" runat="server" ForeColor="Red" Visible="false" /><asp:Label ID="LblPularLinha" runat="server" Visible="false"><br /></asp:Label>
    <asp:GridView ID="GridCLIENTE" runat="server" Visible="false" AutoGenerateColumns="false" AllowPaging="true" OnPageIndexChanging="trocaPagina">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:RadioButton ID="RbSelecionaCLIENTE" runat="server" AutoPostBack="true" OnCheckedChanged="RbSeleciona_CheckedChanged" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="cli_codigo" />
            <asp:BoundField DataField="cli_fantasia" />
            <asp:BoundField DataField="CPF_CNPJ" />
        </Columns>
    </asp:GridView>
    <asp:GridView ID="GridMULTICORRETOR" runat="server" Visible="false" AutoGenerateColumns="false" AllowPaging="true" OnPageIndexChanging="trocaPagina">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSelecionaMULTICORRETOR" runat="server" AutoPostBack="true" OnCheckedChanged="chkSeleciona_CheckedChanged" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="cor_codigo" />
            <asp:BoundField DataField="cor_fantasia" />
        </Columns>
    </asp:GridView>
    <asp:GridView ID="GridCORRETOR" runat="server" Visible="false" AutoGenerateColumns="false" AllowPaging="true" OnPageIndexChanging="trocaPagina">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:RadioButton ID="RbSelecionaCORRETOR" runat="server" AutoPostBack="true" OnCheckedChanged="RbSeleciona_CheckedChanged" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="cor_codigo" />
            <asp:BoundField DataField="cor_fantasia" />
        </Columns>
    </asp:GridView>
    <asp:GridView ID="GridMULTIFILIAL" runat="server" Visible="false" AutoGenerateColumns="false" AllowPaging="true" OnPageIndexChanging="trocaPagina">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSelecionaMULTIFILIAL" runat="server" AutoPostBack="true" OnCheckedChanged="chkSeleciona_CheckedChanged" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="fil_codigo" />
            <asp:BoundField DataField="fil_descricao" />
        </Columns>
    </asp:GridView>
    <asp:GridView ID="GridFILIAL" runat="server" Visible="false" AutoGenerateColumns="false" AllowPaging="true" OnPageIndexChanging="trocaPagina">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:RadioButton ID="RbSelecionaFILIAL" runat="server" AutoPostBack="true" OnCheckedChanged="RbSeleciona_CheckedChanged" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="fil_codigo" />
            <asp:BoundField DataField="fil_descricao" />
        </Columns>
    </asp:GridView>
    <asp:GridView ID="GridGRUPOCLIENTES" runat="server" Visible="false" AutoGenerateColumns="false" AllowPaging="true" OnPageIndexChanging="trocaPagina">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:RadioButton ID="RbSelecionaGRUPOCLIENTES" runat="server" AutoPostBack="true" OnCheckedChanged="RbSeleciona_CheckedChanged" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="grupo_cliente" />
            <asp:BoundField DataField="grucli_descricao" />
        </Columns>
    </asp:GridView>
    <asp:GridView ID="GridGRUPOPRODUTORES" runat="server" Visible="false" AutoGenerateColumns="false" AllowPaging="true" OnPageIndexChanging="trocaPagina">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:RadioButton ID="RbSelecionaGRUPOPRODUTORES" runat="server" AutoPostBack="true" OnCheckedChanged="RbSeleciona_CheckedChanged" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="grupo_produtor" />
            <asp:BoundField DataField="grpprod_descricao" />
        </Columns>
    </asp:GridView>
    <asp:GridView ID="GridGRUPORAMOS" runat="server" Visible="false" AutoGenerateColumns="false" AllowPaging="true" OnPageIndexChanging="trocaPagina">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:RadioButton ID="RbSelecionaGRUPORAMOS" runat="server" AutoPostBack="true" OnCheckedChanged="RbSeleciona_CheckedChanged" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="grupo_ramo" />
            <asp:BoundField DataField="gruram_descricao" />
        </Columns>
    </asp:GridView>
    <asp:GridView ID="GridPRODUTOR" runat="server" Visible="false" AutoGenerateColumns="false" AllowPaging="true" OnPageIndexChanging="trocaPagina">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:RadioButton ID="RbSelecionaPRODUTOR" runat="server" AutoPostBack="true" OnCheckedChanged="RbSeleciona_CheckedChanged" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="prod_codigo" />
            <asp:BoundField DataField="prod_fantasia" />
        </Columns>
    </asp:GridView>
    <asp:Button ID="BtOK" runat="server" Text="OK" OnClick="BtOK_Click" />
    <asp:Button ID="BtCancelar" runat="server" Text="Cancelar" OnClick="BtCancelar_Click" />
    <asp:Button ID="BtFechar" runat="server" Text="Fechar" OnClick="BtCancelar_Click" />
</asp:Panel>
<ajaxToolkit:ModalPopupExtender ID="ModalPopupExtender1" runat="server" TargetControlID="BtAlvo" PopupControlID="Pl" />
