<%@ Application Inherits="Prop.UI.Global" Language="C#" %>
