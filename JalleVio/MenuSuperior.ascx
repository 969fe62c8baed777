<%@ Control Language="C#" AutoEventWireup="true" Inherits="MenuSuperior" %>
<div>
    <asp:Image ID="ImgLogoCorretora" runat="server" />
    <asp:Label ID="Label1" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    <asp:LoginStatus ID="LoginStatus1" runat="server" LogoutText="Sair" OnLoggingOut="LoginStatus1_LoggingOut" />
</div>
