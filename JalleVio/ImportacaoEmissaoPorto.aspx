<%@ Page Language="C#" AutoEventWireup="true" Inherits="ImportacaoEmissaoPorto" MasterPageFile="~/ImportacaoEmissaoWEB.master" %>
