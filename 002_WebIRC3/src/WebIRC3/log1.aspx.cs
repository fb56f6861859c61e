/*
 * Renders the chat frame for the session's room: it turns posted form input into outgoing IRC
 * lines, then turns the shared incoming log into HTML for this user. Page_Load first sends away
 * sessions that have lost their room or chose a banned one, then, under the application lock,
 * Command appends to SendBuffer (and for messages to LogBuffer), and LogView passes each LogBuffer
 * line through select and the per-command formatters. Those formatters either return a display
 * line or, for topic and name replies, update session values that the header shows. Output is
 * written straight to the response as a header, the log with newest lines first, and a footer.
 */
namespace WebIRC3
{
	using System;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	///		log1 の概要の説明です。
	/// </summary>
	public class log1 : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			//自動退室機能用
			if ((string)Session["RoomName"] == null ){ //セッション管理外になったら(セッション時間が30分をすぎると変数はなくなる)
				Session["Error"]="エラー\r待機時間が長すぎました。\r処理を停止しました。\rerror\rClosed Session.\r";
				// The error text reaches error1.aspx through the session;
				// Response.Redirect(string) ends the response itself.
				Response.Redirect("error1.aspx");
				Response.End();				
			}

			//禁止ルーム機能
			string Ban = (string)Application["BanRoomList"];
			// BanRoomList uses the same "/a/b" form, so the empty element at index 0 is skipped.
			string[] BanPice=Ban.Split('/');	
			for (int i=1;i<BanPice.Length;i++){
            			if ((string)Session["RoomName"] == BanPice[i]) { 
                			Session["Error"]=BanPice[i]+"はご利用できないチャンネルです。\r入室禁止になっています。\r";
                			Response.Redirect("error1.aspx");
					Response.End();
				}
			}

			Session["LoginClick"]=0; //frame2->log1.aspxになったら瞬間移動防止のための値にリセット
			// AllLog is rebuilt from the whole LogBuffer on every load.
			Session["AllLog"]=""; //残っていると残している時に表示されないバグを修正

			Application.Lock();
			// The lock keeps appends from concurrent requests from interleaving in the shared
			// buffers.
			Command(Request.Form["Command"]); //Commandでリクエストフォームを取る
			Application.UnLock();

			//ログの表示
			Application.Lock();
			LogView((string)Application["LogBuffer"]);
			Application.UnLock();

			//ヘッダーの作成
			string Topic=(string)Session["Topic"];
			// Joins the names from the last names reply with the room member list; both are
			// slash-separated, so a <WBR> before each slash lets the browser wrap there.
			string Now=(string)Session["NameList"] + (string)Application["Room"+(string)Session["RoomName"]];
			Now=Now.Replace("/","<WBR>/"); //httpのトップにブレイクが行かないように入れた
			// IndexOf > 0 means the HN value occurs after the first character; every occurrence is
			// then bolded, while a match only at position 0 is left plain.
			if (Now.IndexOf((string)Application["HN"])>0) Now=Now.Replace((string)Application["HN"],"<b>" + (string)Application["HN"] + "</b>");		
			string AllLog = (string)Session["AllLog"];

			//ヘッダー表示
			Response.Write("<center>");
				Response.Write("<table border=\"0\" width=\"100%\"><tr>");
					Response.Write("<td width=\"100%\"><font color=" + Session["TopicColor"] + " size=" + Session["TopicSize"] + ">Topic : "+ Topic +"</font></td>");
					Response.Write("</tr></table>");

				Response.Write("<table border=\"0\" width=\"100%\"><tr>");
					Response.Write("<td width=\"100%\"><font size=" + Session["TopicSize"] + " color=" + Session["TopicColor"] + ">入室者 "+ Now +"</font></td>");
					Response.Write("</tr><tr>" +
						"<td><hr width=\"100%\" color=" + Session["TopicColor"] + "></td>"+
						"</tr></table>");
				Response.Write("</center>");

			//会話ログ表示
			Response.Write("<table border=\"0\" width=\"100%\"><tr width=\"100%\">" +
				"<td width=\"100%\">"+
				"<font size="+ Session["FontSize"] + " color="+ Session["FontColor"] +" >");
			Response.Write(AllLog);
			Response.Write("</font>"+
				"</td></tr></table>");

			//フッター表示
			Response.Write("<center>");
				Response.Write("<table border=\"0\" width=\"100%\"><tr>" +
				"<td><hr width=\"100%\" color=" + Session["TopicColor"] + "></td>" +
				"<td width=\"1%\" nowrap><font color=" + Session["TopicColor"] + " size=" + Session["TopicSize"] + ">" +
				"Max " + (int)Application["Logs"] + "Logs.  Reload Time " + (string)Application["Time"] + "sec.</font></td>");
				Response.Write("</tr></table>");
			Response.Write("</center>");
		}

		#region Web フォーム デザイナで生成されたコード
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: この呼び出しは、ASP.NET Web フォーム デザイナで必要です。
			//
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Builds one IRC line per request from the posted sendmsg field, made single-line by
		/// OneLine. PRIVMSG is skipped when sendmsg is empty; it puts the user name in parentheses
		/// in the outgoing text and adds a copy in prefix form (:name!~address PRIVMSG room :text)
		/// to LogBuffer, so LogView shows it like any received line.
		/// </summary>
		private void Command(string str){ //Commandでリクエストフォームを取る
			switch (str){
  				case "PRIVMSG":
					if (Request.Form["sendmsg"] != ""){
						Application["SendBuffer"]=(string)Application["SendBuffer"] + "PRIVMSG " + (string)Session["RoomName"] + " :(" + (string)Session["UserName"] + ") " + OneLine(Request.Form["sendmsg"]) + "\n\r" ;
		            			Application["LogBuffer"]=(string)Application["LogBuffer"] + ":" + (string)Session["UserName"] + "!~" + Request.UserHostAddress + " PRIVMSG " + (string)Session["RoomName"] + " :" + OneLine(Request.Form["sendmsg"]) + "\n\r" ;
					}		
  					break;
  				case "TOPIC":
					Application["SendBuffer"]=(string)Application["SendBuffer"] + "TOPIC " + (string)Session["RoomName"] + " :" + OneLine(Request.Form["sendmsg"]) + "\n\r" ;
                    				// Placeholders shown in the header until a 332/TOPIC or 366
                    				// line parsed in LogView replaces them.
                    				Session["Topic"]="(更新中)";
  					break;
  				case "NAMES":
		    			Application["SendBuffer"]=(string)Application["SendBuffer"] + "NAMES " + (string)Session["RoomName"] + "\n\r" ;
		    			Session["NameList"]="(更新中)";       
		    			Session["NameListFL"]="Yes";
  					break;
  				default:
		    			// Any other command value sends sendmsg as a raw IRC line.
		    			Application["SendBuffer"]=(string)Application["SendBuffer"] + OneLine(Request.Form["sendmsg"]) + "\n\r";
			        	break;
			}
		}

		private string OneLine(string str){ //改行を空白にして一行の発言にする
			// str + "" turns null into an empty string. "\r\n" is replaced first so a Windows line
			// break becomes one space, not two: "a\r\nb" -> "a b".
			return (str + "").Replace("\r\n"," ").Replace("\r"," ").Replace("\n"," ");
		}

		private string Change(string str){ //文字の置き換えをして返す
		    	// & is escaped first; done later it would turn the &lt; and &gt; just produced
		    	// into &amp;lt; and &amp;gt;.
		    	str = str.Replace("&","&amp;");
		    	str = str.Replace("<","&lt;");
		    	str = str.Replace(">","&gt;");
		    	str = url2link.url2link.Convert(str,"_blank"); //http://". http://"を<a HREF></a>に置き換える処理
			return str;
		}

		private void LogView(string str){

			// Lines are split on '\r' because each is stored ending in "\n\r". Each piece is
			// prepended to AllLog, so the newest line ends up on top; pieces with no space after
			// the first character are added unchanged.
			string[] Logs = str.Split('\r');
			for (int i=0;Logs.Length>i;i++){
				string Log=Logs[i];
					if (Log.IndexOf(" ")>0) Log=select(Log);
            				Session["AllLog"] = Log + (string)Session["AllLog"] ;
			}

    		}

    		private string select(string str){ //PRIVMSG以外を判別するファンクション

			string[] b = str.Split(' ');
		
			// b[1] is the word after the prefix: a command or an IRC numeric reply (332 channel
			// topic, 353 names, 366 end of names). These and TOPIC only update session values and
			// display nothing.
			switch (b[1]) {
      				case "PRIVMSG":
    					str=PRIVMSG(str);
  					break;
  				case "332":
  					TOPIC332(str);  
  					str="";     
  					break;
  				case "TOPIC":
  					TOPIC(str);
  					str="";       
  					break;
  				case "353": 
  					NAMES(str);
  					str="";       
  					break;
  				case "366":        
  					NAMESLast(str);
  					str="";       
  					break;
  				case "QUIT":   
  					str=QUIT(str);       
  					break;
  				case "JOIN":   
  					str=JOIN(str);       
  					break;
  				case "NOTICE":
  					str=NOTICE(str);       
  					break;
  				default:
  					str=ResAll("デバッグ用:" + str + "<br>");
			        	break;
			}
		return str;			
		}       

	  	private string PRIVMSG(string str){
			// i is the second ':', and the message keeps it. Example ":nick!~h PRIVMSG #r :hi"
			// gives strmsg ":hi", b = [":nick!~h", "PRIVMSG", "#r"], name "nick", to "#r", output
			// "#r nick :hi<br>"; lines for other rooms give "".
			int i=str.IndexOf(":",str.IndexOf(":") + 1);
			string strmsg = str.Substring(i);
			string user=(str.Substring(0,i)).Trim();
			string[] b = user.Split(' ');
			string name=b[0].Substring(0,b[0].IndexOf("!")).Substring(1);
			string to=b[2];
			if (to==(string)Session["RoomName"]){		
				str=Change(to + " " + name + " " + strmsg)+"<br>";
	  		}else{ 
      				str = "";
			}
			return str;
		}

    		private string NOTICE(string str){
			int i=str.IndexOf(":",str.IndexOf(":") + 1);
			string strmsg = str.Substring(i); //3番目の“：”以降の文字　
			string user=(str.Substring(0,i)).Trim();
			string[] b = user.Split(' ');
			// Split('!')[0] still works when the prefix has no '!', unlike the Substring form in
			// PRIVMSG.
			string name=b[0].Split('!')[0].Substring(1);
			string to=b[2];
			if (to==(string)Session["RoomName"]){		
				// The message is escaped on its own so it can be wrapped in <i> tags.
				str = Change(to + " " + name) + " <i>" + Change(strmsg) + "</i><br>" ;
	  		}else{ 
      				str = "";
			}
			return str;  	  	
		}

    		private string ResAll(string str){
			str = Change(str)+"<br>" ;
            	    	return "";
		}		

    		private void NAMES(string str){
			// For ":s 353 me = #r :a b", IndexOf(":",2) finds the colon before the names, giving
			// ["a","b"]; NamList is the text from the first colon to just before the second, ":s
			// 353 me = #r", whose last token "#r" is the channel. Names build up as "/a/b" across
			// several 353 lines until 366.
			string[] nam=(str.Substring(str.IndexOf(":",2) + 1)).Trim().Split(' ');
			string[] NamList =(str.Substring(str.IndexOf(":"),str.IndexOf(":",str.IndexOf(":")+1)-1)).Trim().Split(' ');
			string ch=NamList[NamList.Length -1];
			if (ch==(string)Session["RoomName"]){
				string list="";
				foreach (string nm in nam) list=list + "/" + nm;
    				Session["NameListTmp"]=(string)Session["NameListTmp"] + list;
    			}
    	}

	private void NAMESLast(string str){ //最後のNAMESの行にあるルーム名が現在選択中の部屋名だったら、そのルーム名までの行にあるデータを代入
		// Same channel extraction as NAMES; for ":s 366 me #r :End" the last token is "#r". Only
		// then is the collected list escaped, published and its buffer cleared.
		string[] NamList =(str.Substring(str.IndexOf(":"),str.IndexOf(":",str.IndexOf(":")+1)-1)).Trim().Split(' ');
		string ch=NamList[NamList.Length -1];
		if (ch==(string)Session["RoomName"]){
			    Session["NameList"]=Change((string)Session["NameListTmp"]);
			    Session["NameListTmp"]="";
		}
	}

    		private void TOPIC332(string str){
			int i=str.IndexOf(":",str.IndexOf(":") + 1);
			string strmsg = str.Substring(i); //3番目の“：”以降の文字　
			string[] Str =str.Split(' ');
			// In a 332 reply the channel is the fourth token (":s 332 me #r :text"), in a TOPIC
			// line the third (":n!u TOPIC #r :text"); the stored topic keeps its leading colon.
			if (Str[3]==(string)Session["RoomName"]){
				Session["Topic"]= Change(strmsg);
			}
		}

    		private void TOPIC(string str){
			int i=str.IndexOf(":",str.IndexOf(":") + 1);
			string strmsg = str.Substring(i); //3番目の“：”以降の文字　
			string[] Str =str.Split(' ');
			if (Str[2]==(string)Session["RoomName"]){
				 Session["Topic"]=Change(strmsg);
			}
		}

		private string QUIT(string str){
			int i=str.IndexOf(":",str.IndexOf(":") + 1);
			string strmsg = str.Substring(i);
			string user=(str.Substring(0,i)).Trim();
			string[] b = user.Split(' ');
			string name=b[0].Substring(0, b[0].IndexOf("!")).Substring(1);
			// Only lines with at least three tokens before the message, whose third token is ':'
			// plus the room name, are shown.
			if (b.Length > 2 ){
				if (b[2]==":" + (string)Session["RoomName"]){
					 str=Change("QUIT " + name + " " + b[2] + " " + strmsg) + "<br>";
				}else{
					 str="";
				}
			}else{
        			str="";
			}
			return str;
		}

		private string JOIN(string str){
			int i=str.IndexOf(":",str.IndexOf(":") + 1);
			// i+1 drops the colon, so ":n!u JOIN :#r" gives "#r" to compare with the room.
			string strmsg = str.Substring(i+1);
			string user=(str.Substring(0,i)).Trim();
			string[] b = user.Split(' ');
			string name=b[0].Substring(0,b[0].IndexOf("!")).Substring(1);
			if (strmsg==(string)Session["RoomName"]){
				str=name + "さんが入室しました。<br>";
		  	} else{ 
		  		str="";
		  	}
			return str;
		}

	}
}
