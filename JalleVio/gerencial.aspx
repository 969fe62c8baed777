<%@ Page Language="C#" AutoEventWireup="true" Inherits="Meldarel.Lib.gerencial" MasterPageFile="~/Site.Master" %>
