<%@ WebService Language="C#" Class="wsDashboard" %>
