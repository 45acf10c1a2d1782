<%@ Application Inherits="Sina.MvcApplication" Language="C#" %>
