<%@ Page Language="C#" AutoEventWireup="true" Inherits="ImportacaoPropostaAlvavik" MasterPageFile="~/ImportacaoPropostas.master" %>
