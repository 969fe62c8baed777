<%@ Page Language="C#" AutoEventWireup="true" Inherits="ImportacaoPropostaSulAmerica" MasterPageFile="~/ImportacaoPropostas.master" %>
