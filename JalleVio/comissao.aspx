<%@ Page Language="C#" AutoEventWireup="true" Inherits="Meldarel.Lib.comissao" MasterPageFile="~/Site.Master" %>
