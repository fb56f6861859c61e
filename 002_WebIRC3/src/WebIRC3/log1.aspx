<%@ Page Language="C#" AutoEventWireup="false" Inherits="WebIRC3.log1" %>
<html>
<head><meta http-equiv="refresh" content="<%= Application["Time"] %>;URL=log1.aspx"></head>
<body background="<%= Session["BGImage"] %>">
</body>
</html>
