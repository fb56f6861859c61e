<%@ Page Language="C#" AutoEventWireup="false" Inherits="WebIRC3.webirc1" %>
<html>
<head><title>WebIRC3 ロボの利用状況</title></head>
<body>
<form id="Form1" runat="server">
<asp:Button id="Button1" runat="server" Text="更新" />
<asp:Button id="Button2" runat="server" Text="ヘルプ" />
</form>
</body>
</html>
