<%@ Application Inherits="TORVEREL.MvcApplication" %>
