<%@ Application Inherits="WebIRC3.Global" %>
