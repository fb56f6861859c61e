<%@ Page Language="C#" AutoEventWireup="false" Inherits="WebIRC3.webirc" %>
<html>
<head><title>WebIRC3</title></head>
<frameset rows="*,90">
<frame name="log" src="log1.aspx">
<frame name="input" src="input1.aspx">
</frameset>
</html>
