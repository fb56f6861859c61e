<%@ Page Language="C#" AutoEventWireup="false" Inherits="WebIRC3.error1" %>
<html>
<head><title>WebIRC3 エラー</title></head>
<body>
<form id="Form1" runat="server">
<asp:TextBox id="TextBox1" runat="server" TextMode="MultiLine" Rows="6" Columns="60" ReadOnly="true" />
<p><a href="login1.aspx">ログイン画面へ</a></p>
</form>
</body>
</html>
