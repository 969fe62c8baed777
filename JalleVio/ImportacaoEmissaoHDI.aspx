<%@ Page Language="C#" AutoEventWireup="true" Inherits="ImportacaoEmissaoHDI" MasterPageFile="~/ImportacaoEmissaoWEB.master" %>
