<%@ Page Language="C#" AutoEventWireup="true" Inherits="ImportacaoPropostaBradesco" MasterPageFile="~/ImportacaoPropostas.master" %>
