<%@ Control Language="C#" AutoEventWireup="true" Inherits="ModalTextol" %>
<asp:Panel ID="PlTexto" runat="server">
    <asp:TextBox ID="txtArea" runat="server" TextMode="MultiLine" Rows="15" Columns="80" ReadOnly="true" /><br />
    <asp:Button ID="BtFechar" runat="server" Text="Fechar" CausesValidation="false" OnClick="Esconder" />
</asp:Panel>
<asp:Button ID="BtAlvoTexto" runat="server" style="display:none" />
<ajaxToolkit:ModalPopupExtender ID="ModalText" runat="server" TargetControlID="BtAlvoTexto" PopupControlID="PlTexto" />
