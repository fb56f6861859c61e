<%@ Page Language="C#" AutoEventWireup="false" Inherits="WebIRC3.help2" %>
<html>
<head><title>WebIRC3 チャット画面ヘルプ</title></head>
<body>
<form id="Form1" runat="server">
<p><asp:Button id="Button1" runat="server" Text="コマンドリスト" />
<asp:Button id="Button2" runat="server" Text="メッセージボックス" />
<asp:Button id="Button3" runat="server" Text="送信ボタン" />
<asp:Button id="Button4" runat="server" Text="接続者一覧ボタン" />
<asp:Button id="Button5" runat="server" Text="ヘルプボタン" />
<asp:Button id="Button6" runat="server" Text="その他のヘルプ" /></p>
<p><asp:TextBox id="TextBox1" runat="server" TextMode="MultiLine" Rows="14" Columns="70" ReadOnly="true" /></p>
</form>
</body>
</html>
