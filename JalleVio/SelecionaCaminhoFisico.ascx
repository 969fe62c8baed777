<%@ Control Language="C#" AutoEventWireup="true" Inherits="SelecionaCaminhoFisico" %>
<asp:TextBox ID="TxtCaminho" runat="server" />
<asp:Button ID="BtSelecionarCaminho" runat="server" Text="..." OnClick="BtSelecionarCaminho_Click" />
<asp:Panel ID="PlSelecionarCaminho" runat="server" Visible="false">
    <asp:DropDownList ID="DropEscolheUnidade" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropEscolheUnidade_SelectedIndexChanged" /><br />
    <asp:TreeView ID="TreeView1" runat="server" OnTreeNodeCollapsed="TreeView1_TreeNodeCollapsed" /><br />
    <asp:TextBox ID="_browseTextBox" runat="server" />
    <asp:ImageButton ID="_selectButton" runat="server" AlternateText="Selecionar" OnClick="_selectButton_Click" /><br />
    <asp:Label ID="error" runat="server" ForeColor="Red" Visible="false" />
</asp:Panel>
<ajaxToolkit:ModalPopupExtender ID="ModalPopupExtender1" runat="server" TargetControlID="BtSelecionarCaminho" PopupControlID="PlSelecionarCaminho" />
