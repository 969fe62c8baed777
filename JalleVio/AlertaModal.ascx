<%@ Control Language="C#" AutoEventWireup="true" Inherits="AlertaModal" %>
<asp:Panel ID="PlAlert" runat="server">
    <asp:Label ID="LblTextoAlert" runat="server" /><br />
    <asp:Button ID="BtOkAlert" runat="server" Text="OK" />
</asp:Panel>
<asp:Button ID="BtAlvoAlert" runat="server" style="display:none" />
<ajaxToolkit:ModalPopupExtender ID="ModalAlert" runat="server" TargetControlID="BtAlvoAlert" PopupControlID="PlAlert" OkControlID="BtOkAlert" />
