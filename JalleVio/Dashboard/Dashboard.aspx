<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dashboard_Dashboard" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Dashboard</title></head>
<body>
<form id="form1" runat="server">
    <asp:Image ID="ImgLogoCorretoraASPNET" runat="server" ImageUrl="~/imagens/logorelatorioncadastrado.png" />
    <div id="divEntidadesDashboard" runat="server">
        <asp:DropDownList ID="DropDownEntidadesDashboard" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropDownEntidadesDashboardSelectedIndexChanged">
            <asp:ListItem Value="C" Text="Corretor" />
            <asp:ListItem Value="S" Text="Seguradora" />
            <asp:ListItem Value="G" Text="Grupo de Ramos" />
            <asp:ListItem Value="R" Text="Ramo" />
        </asp:DropDownList>
    </div>
    <asp:Button ID="btnFechar" runat="server" Text="Fechar" OnClick="btnFecharClick" />
    <div id="graficos"></div>
</form>
<script>
    function grafico(titulo, nomes, valores, max) {
        var div = document.getElementById('graficos'), t = document.createElement('table');
        div.appendChild(document.createElement('h3')).textContent = titulo;
        for (var i = 0; i < valores.length; i++) {
            var tr = t.insertRow(), barra = document.createElement('div');
            tr.insertCell().textContent = nomes[i];
            barra.style.cssText = 'background:#36c;height:12px;width:' + (max > 0 ? Math.round(valores[i] * 300 / max) : 0) + 'px';
            tr.insertCell().appendChild(barra);
            tr.insertCell().textContent = valores[i].toFixed(2);
        }
        div.appendChild(t);
    }
    var token = (location.search.match(/[?&]token=([^&]*)/) || ['', ''])[1];
    var xhr = new XMLHttpRequest();
    xhr.open('POST', 'wsDashboard.asmx/getProducaoDashboardData');
    xhr.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
    xhr.onload = function () {
        if (xhr.status != 200) { document.getElementById('graficos').textContent = xhr.responseText; return; }
        var r = JSON.parse(JSON.parse(xhr.responseText).d);
        grafico('Prêmio líquido do mês (' + r[5] + ')', r[0], r[2], r[7]);
        grafico('Prêmio líquido de hoje (' + r[5] + ')', r[0], r[1], Math.max.apply(null, r[1].concat(0)));
        grafico('Pendentes de emissão há ' + r[4] + ' dias ou mais (' + r[6] + ')', r[10].length ? r[10] : r[0], r[3], r[8]);
    };
    xhr.send(JSON.stringify({ token: decodeURIComponent(token), entidadeDashboard: '<%# CodigoEntidadeDashboard %>' }));
</script>
</body>
</html>
