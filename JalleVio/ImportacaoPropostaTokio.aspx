<%@ Page Language="C#" AutoEventWireup="true" Inherits="ImportacaoPropostaTokio" MasterPageFile="~/ImportacaoPropostas.master" %>
