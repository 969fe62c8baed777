<%@ Page Language="C#" AutoEventWireup="true" Inherits="ImportacaoEmissaoAllianz" MasterPageFile="~/ImportacaoEmissaoWEB.master" %>
