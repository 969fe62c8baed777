<%@ Page Language="C#" AutoEventWireup="true" Inherits="janelas" MasterPageFile="~/Site.Master" %>
