<%@ Control Language="C#" AutoEventWireup="true" Inherits="HeaderAccordionFiltro" %>
<span>Filtros &#9658;</span>
