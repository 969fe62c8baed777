<%@ Page Language="C#" AutoEventWireup="true" Inherits="ImportacaoEmissaoSulAmerica" MasterPageFile="~/ImportacaoEmissaoWEB.master" %>
