<%@ Page Language="C#" AutoEventWireup="true" Inherits="ImportacaoPropostaAzul" MasterPageFile="~/ImportacaoPropostas.master" %>
