<%@ Control Language="C#" AutoEventWireup="true" Inherits="HeaderAccordionFiltroExpandido" %>
<span>Filtros &#9660;</span>
