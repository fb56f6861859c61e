<%@ Page Language="C#" AutoEventWireup="false" Inherits="WebIRC3.login2" %>
<html>
<head><title>WebIRC3 管理者ログイン</title></head>
<body>
<form id="Form1" runat="server">
<h2>WebIRC3 管理者ログイン</h2>
<p><asp:TextBox id="TextBox1" runat="server" TextMode="MultiLine" Rows="6" Columns="60" ReadOnly="true" /></p>
<p>パスワード：<asp:TextBox id="TextBox_pass" runat="server" TextMode="Password" />
<asp:Button id="Button_admin" runat="server" Text="管理者ログイン" /></p>
</form>
</body>
</html>
