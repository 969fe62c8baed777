<%@ Page Language="C#" AutoEventWireup="true" Inherits="graficos" MasterPageFile="~/Site.Master" %>
