<%@ Page Language="C#" AutoEventWireup="true" Inherits="JalleVioNews" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>JalleVio News</title>
</head>
<body>
</body>
</html>
