<%@ Page Language="C#" AutoEventWireup="true" Inherits="ImportacaoEmissaoAzul" MasterPageFile="~/ImportacaoEmissaoWEB.master" %>
