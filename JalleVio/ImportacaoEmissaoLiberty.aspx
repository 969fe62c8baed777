<%@ Page Language="C#" AutoEventWireup="true" Inherits="ImportacaoEmissaoLiberty" MasterPageFile="~/ImportacaoEmissaoWEB.master" %>
