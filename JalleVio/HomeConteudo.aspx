<%@ Page Language="C#" AutoEventWireup="true" Inherits="Meldarel.Lib.HomeConteudo" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><title>JalleVio</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Button ID="btAcessaWhatsAppWeb" runat="server" Text="WhatsApp Web" OnClick="btAcessaWhatsAppWeb_Click" />
    </form>
</body>
</html>
