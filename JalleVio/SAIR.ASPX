<%@ Page Language="C#" AutoEventWireup="true" Inherits="sair" %>
