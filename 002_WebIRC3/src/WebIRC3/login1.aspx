<%@ Page Language="C#" AutoEventWireup="false" Inherits="WebIRC3.login1" %>
<html>
<head><title>WebIRC3 ログイン</title></head>
<body>
<form id="Form1" runat="server">
<h2>WebIRC3</h2>
<p>ニックネーム：<asp:TextBox id="TextBox1" runat="server" /></p>
<p>チャンネル：<asp:TextBox id="TextBox2" runat="server" /></p>
<p><asp:Button id="Button1" runat="server" Text="ログイン" /></p>
<p><asp:TextBox id="TextBox3" runat="server" TextMode="MultiLine" Rows="6" Columns="60" ReadOnly="true" /></p>
<p><asp:Label id="Label3" runat="server" Text="スポンサー" /><br>
<asp:ImageButton id="ImageButton1" runat="server" /></p>
<p><asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="login2.aspx" Text="管理者ログイン" /></p>
</form>
</body>
</html>
