<%@ Page Language="C#" AutoEventWireup="true" Inherits="ErroAdministrador" %>
