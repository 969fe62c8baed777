<%@ Page Language="C#" AutoEventWireup="true" Inherits="ImportacaoEmissaoBradesco" MasterPageFile="~/ImportacaoEmissaoWEB.master" %>
