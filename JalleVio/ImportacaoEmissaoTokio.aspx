<%@ Page Language="C#" AutoEventWireup="true" Inherits="ImportacaoEmissaoTokio" MasterPageFile="~/ImportacaoEmissaoWEB.master" %>
