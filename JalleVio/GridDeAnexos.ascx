<%@ Control Language="C#" AutoEventWireup="true" Inherits="GridDeAnexos" %>
<asp:GridView ID="GridAnexos" runat="server" EmptyDataText="Nenhum anexo." />
