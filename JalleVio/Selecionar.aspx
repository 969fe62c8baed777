<%@ Page Language="C#" AutoEventWireup="true" Inherits="Selecionar" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>JalleVio - Selecionar</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:GridView ID="GridView1" runat="server" OnRowDataBound="GridView1_RowDataBound">
            <Columns>
                <asp:TemplateField>
                    <ItemTemplate><asp:CheckBox ID="CheckBox1" runat="server" /></ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Button ID="Button3" runat="server" Text="Marcar todos" OnClick="Button3_Click" />
        <asp:Button ID="Button2" runat="server" Text="Desmarcar todos" OnClick="Button2_Click" />
        <asp:Button ID="Button4" runat="server" Text="OK" OnClick="Button4_Click" />
        <asp:Button ID="Button1" runat="server" Text="Cancelar" OnClick="Button1_Click" />
    </form>
</body>
</html>
