<%@ Page Language="C#" AutoEventWireup="true" Inherits="ImportacaoEmissaoAlvavik" MasterPageFile="~/ImportacaoEmissaoWEB.master" %>
