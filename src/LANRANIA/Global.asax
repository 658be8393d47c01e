<%@ Application Inherits="LANRANIA.MvcApplication" Language="C#" %>
