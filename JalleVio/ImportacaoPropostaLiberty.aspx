<%@ Page Language="C#" AutoEventWireup="true" Inherits="ImportacaoPropostaLiberty" MasterPageFile="~/ImportacaoPropostas.master" %>
