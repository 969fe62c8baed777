<%@ Page Language="C#" AutoEventWireup="true" Inherits="ImportacaoEmissaoMapfre" MasterPageFile="~/ImportacaoEmissaoWEB.master" %>
