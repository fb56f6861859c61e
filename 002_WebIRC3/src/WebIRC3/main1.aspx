<%@ Page Language="C#" AutoEventWireup="false" Inherits="WebIRC3.WebForm1" %>
<html>
<head><title>WebIRC3 管理</title></head>
<body>
<form id="Form1" runat="server">
<h2>WebIRC3 管理</h2>
<p><asp:TextBox id="TextBox1" runat="server" TextMode="MultiLine" Rows="12" Columns="70" ReadOnly="true" /></p>
<p><asp:Button id="Button1" runat="server" Text="接続数" />
<asp:Button id="Button_LogView" runat="server" Text="ログ表示" />
<asp:Button id="Button_Disconnect" runat="server" Text="全接続切断" />
<asp:Button id="Button2" runat="server" Text="ログイン画面へ" /></p>
</form>
<h3>設定 (WebIRC.cfg)</h3>
<form method="post" action="save1.aspx">
<table>
<tr><td><label for="Pass">管理者パスワード</label></td><td><input type="text" id="Pass" name="Pass" size="50" value="<%: Session["Pass"] %>"></td></tr>
<tr><td><label for="HN">ロボのニックネーム</label></td><td><input type="text" id="HN" name="HN" size="50" value="<%: Session["HN"] %>"></td></tr>
<tr><td><label for="Port">IRCポート</label></td><td><input type="text" id="Port" name="Port" size="50" value="<%: Session["Port"] %>"></td></tr>
<tr><td><label for="Server">IRCサーバ</label></td><td><input type="text" id="Server" name="Server" size="50" value="<%: Session["Server"] %>"></td></tr>
<tr><td><label for="Logs">ログ数</label></td><td><input type="text" id="Logs" name="Logs" size="50" value="<%: Session["Logs"] %>"></td></tr>
<tr><td><label for="Time">更新時間(秒)</label></td><td><input type="text" id="Time" name="Time" size="50" value="<%: Session["Time"] %>"></td></tr>
<tr><td><label for="SponsorURL">スポンサーURL</label></td><td><input type="text" id="SponsorURL" name="SponsorURL" size="50" value="<%: Session["SponsorURL"] %>"></td></tr>
<tr><td><label for="SponsorImage">スポンサー画像</label></td><td><input type="text" id="SponsorImage" name="SponsorImage" size="50" value="<%: Session["SponsorImage"] %>"></td></tr>
<tr><td><label for="BGImage">背景画像</label></td><td><input type="text" id="BGImage" name="BGImage" size="50" value="<%: Session["BGImage"] %>"></td></tr>
<tr><td><label for="FontSize">文字サイズ</label></td><td><input type="text" id="FontSize" name="FontSize" size="50" value="<%: Session["FontSize"] %>"></td></tr>
<tr><td><label for="FontColor">文字色</label></td><td><input type="text" id="FontColor" name="FontColor" size="50" value="<%: Session["FontColor"] %>"></td></tr>
<tr><td><label for="TopicSize">トピックサイズ</label></td><td><input type="text" id="TopicSize" name="TopicSize" size="50" value="<%: Session["TopicSize"] %>"></td></tr>
<tr><td><label for="TopicColor">トピック色</label></td><td><input type="text" id="TopicColor" name="TopicColor" size="50" value="<%: Session["TopicColor"] %>"></td></tr>
<tr><td><label for="HomeURL">このサイトのURL</label></td><td><input type="text" id="HomeURL" name="HomeURL" size="50" value="<%: Session["HomeURL"] %>"></td></tr>
<tr><td><label for="Admin">管理者</label></td><td><input type="text" id="Admin" name="Admin" size="50" value="<%: Session["Admin"] %>"></td></tr>
<tr><td><label for="Enc">文字コード(コードページ)</label></td><td><input type="text" id="Enc" name="Enc" size="50" value="<%: Session["Enc"] %>"></td></tr>
<tr><td><label for="DefUser">既定のニックネーム</label></td><td><input type="text" id="DefUser" name="DefUser" size="50" value="<%: Session["DefUser"] %>"></td></tr>
<tr><td><label for="DefRoom">既定のチャンネル</label></td><td><input type="text" id="DefRoom" name="DefRoom" size="50" value="<%: Session["DefRoom"] %>"></td></tr>
</table>
<p><input type="submit" value="保存"></p>
</form>
</body>
</html>
