<%@ Page Language="C#" AutoEventWireup="false" Inherits="WebIRC3.input1" %>
<html>
<body>
<form method="post" action="log1.aspx" target="log">
<select name="Command">
<option value="PRIVMSG" selected>メッセージ</option>
<option value="NAMES">リスト更新</option>
<option value="TOPIC">トピック</option>
</select>
<input type="text" name="sendmsg" size="60">
<input type="submit" value="送信">
<input type="button" value="接続者一覧" onclick="parent.log.location.href='webirc2.aspx'">
<input type="button" value="ヘルプ" onclick="parent.log.location.href='help2.aspx'">
</form>
</body>
</html>
