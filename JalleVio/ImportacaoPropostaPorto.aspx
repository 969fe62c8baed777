<%@ Page Language="C#" AutoEventWireup="true" Inherits="ImportacaoPropostaPorto" MasterPageFile="~/ImportacaoPropostas.master" %>
