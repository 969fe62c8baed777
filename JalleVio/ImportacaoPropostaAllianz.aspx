<%@ Page Language="C#" AutoEventWireup="true" Inherits="ImportacaoPropostaAllianz" MasterPageFile="~/ImportacaoPropostas.master" %>
