<%@ Control Language="C#" AutoEventWireup="true" Inherits="Rodape" %>
<div>JalleVio</div>
