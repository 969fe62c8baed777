<%@ Page Language="C#" AutoEventWireup="true" Inherits="ImportacaoPropostaHDI" MasterPageFile="~/ImportacaoPropostas.master" %>
