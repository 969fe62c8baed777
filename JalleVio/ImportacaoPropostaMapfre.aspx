<%@ Page Language="C#" AutoEventWireup="true" Inherits="ImportacaoPropostaMapfre" MasterPageFile="~/ImportacaoPropostas.master" %>
