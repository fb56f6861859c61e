/*
 * Login page for a shared IRC connection that is held in Application state and used by all web
 * users. Page_Load reads WebIRC.cfg and an optional notice file to set up the form; the login
 * button checks the nickname and channel, then adds three check values into one number that picks
 * whether to open the server connection, join a new channel and add the user. Opening the
 * connection reads the config into Application state, connects a TCP socket, registers the
 * nickname and starts a background thread. That thread reads IRC lines into a trimmed log, answers
 * PING, KICK and direct messages, and sends one queued line from SendBuffer per second until the
 * connection count drops to zero.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.IO;
namespace WebIRC3
{
	/// <summary>
	/// login1 の概要の説明です。
	/// </summary>
	public class login1 : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected System.Web.UI.WebControls.Button Button1;
		/// <summary>
		/// The one socket to the IRC server; it and rMain are set only on the request that opens
		/// the connection and are then used by the background thread.
		/// </summary>
		private Socket s1;
		protected System.Web.UI.WebControls.TextBox TextBox2;
		protected System.Web.UI.WebControls.HyperLink HyperLink1;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.TextBox TextBox3;
		protected System.Web.UI.WebControls.ImageButton ImageButton1;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.Label Label4;
		////////////////////////////////////////////
		private System.Threading.Thread rMain;


		////////////////////////////////////////////
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Notice text from renewal.txt, shown under the server name; empty when that file is
			// absent.
			string TBuffer = "";

			// renewal.txt is read with the system default encoding, as is the config here.
			if (System.IO.File.Exists(MapPath("./")+"renewal.txt"))
			{
				StreamReader objReader = new StreamReader(MapPath("./")+"renewal.txt",System.Text.Encoding.Default);
				TBuffer = objReader.ReadToEnd();
				objReader.Close();

			}

			System.Collections.ArrayList ConfigList = new ArrayList();
			System.Diagnostics.Debug.WriteLine(System.IO.File.Exists(MapPath("./")+"WebIRC.cfg"));
			// Config lines by index: 0 password, 1 nickname, 2 port, 3 server, 4 log line count, 5
			// connection time, 6 sponsor URL, 7 sponsor image, 8 to 12 page styling, 13 home URL,
			// 14 admin name, 15 code page, 16 and 17 default nickname and channel.
			if (System.IO.File.Exists(MapPath("./")+"WebIRC.cfg"))
			{
				//コンフィグファイルを読み込み
				//0:パスワード,1:ニックネーム,2:ポート,3:サーバ
				//4:ログ数,5:常時接続時間,6:広告社URL
				//7:スポンサー画像
				StreamReader rd = new StreamReader(MapPath("./")+"WebIRC.cfg",System.Text.Encoding.Default);
				string Buffer = "";
				while(Buffer != null)
				{
					Buffer = rd.ReadLine();
					if (Buffer != null)
						ConfigList.Add(Buffer);
				}
				rd.Close();
			}else{
				// Response.Redirect without an endResponse argument ends the response, so the list
				// indexing below is not reached when the file is missing.
				NOConfigFile();
			}

			//スポンサー画像制御
			if((string)ConfigList[6] == "" && (string)ConfigList[7] == "")
			{
				//スポンサー無しのときは画像非表示
				Label3.Visible = false;
				// The sponsor label and image are hidden only when both URL and image lines are
				// empty; otherwise they stay and the URL is kept for the image click.
				ImageButton1.Visible = false;
			}else{
				Session["SponsorImage"] = (string)ConfigList[7];
				Session["SponsorURL"] = (string)ConfigList[6];
				ImageButton1.ImageUrl = (string)ConfigList[7];
			}
			//スポンサー制御ここまで
			Session["BGImage"] = (string)ConfigList[8];
			// Styling values are kept in Session for the pages that follow.
			Session["FontSize"] = (string)ConfigList[9];
			Session["FontColor"] = (string)ConfigList[10];
			Session["TopicSize"] = (string)ConfigList[11];
			Session["TopicColor"] = (string)ConfigList[12];
			Session["Admin"] = (string)ConfigList[14];

			if ((string)ConfigList[14] == "")
			{
				TextBox3.Text = "現在の接続IRCサーバ："+(string)ConfigList[3]+"\n\r"+TBuffer;
			}else{
				TextBox3.Text = "管理者："+(string)ConfigList[14]+"\r現在の接続IRCサーバ："+(string)ConfigList[3]+"\n\r"+TBuffer;
			}

			// Defaults go into the text boxes only on the first load, so a postback keeps what the
			// user typed.
			if (IsPostBack)
			{
				System.Diagnostics.Debug.WriteLine("ポストバック有り");
			}else{
				System.Diagnostics.Debug.WriteLine("ポストバック無し");
				//初期化
				TextBox1.Text = (string)ConfigList[16];
				TextBox2.Text = (string)ConfigList[17];
			}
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
		
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.ImageButton1.Click += new System.Web.UI.ImageClickEventHandler(this.ImageButton1_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Checks are done in order and the first failure sends the user to error1.aspx with the
		/// reason in Session["Error"].
		/// </summary>
		private void Button1_Click(object sender, System.EventArgs e)
		{
			if (TextBox1.Text == "")
			{
				Session["Error"] = "エラー\rニックネームを入れてください。\r";
				Response.Redirect("error1.aspx",true);
				Response.End();
			}
			else if (TextBox2.Text == "")
			{
				Session["Error"] = "エラー\rチャンネル名を入れてください。\r";
				Response.Redirect("error1.aspx",true);
				Response.End();
			}else if (TextBox1.Text.IndexOf(":")>0||TextBox1.Text.IndexOf("/")>0||TextBox1.Text.IndexOf("\r")>-1||TextBox1.Text.IndexOf("\n")>-1)
			{
				// ':' or '/' is refused only after the first character, since IndexOf must be
				// above 0; CR and LF are refused anywhere. Names are stored joined with '/', and
				// queued IRC lines end in "\n\r".
				Session["Error"] = "エラー\rニックネームに使用できない文字があります。\r";
				Response.Redirect("error1.aspx",true);
				Response.End();
			}
			else if (TextBox2.Text.IndexOf(":")>0||TextBox2.Text.IndexOf("/")>0||TextBox2.Text.IndexOf("\r")>-1||TextBox2.Text.IndexOf("\n")>-1)
			{
				Session["Error"] = "エラー\rチャンネル名に使用できない文字があります。\r";
				Response.Redirect("error1.aspx",true);
				Response.End();
			}
			else{
				// The Application lock covers the whole check-and-add sequence, so two logins
				// cannot both see a room or name as free.
				Application.Lock();
				Login();
				Application.UnLock();
			}

		}

		/// <summary>
		/// Session["LoginClick"] blocks a repeated click from running the login steps twice; it is
		/// set to 0 again when the login fails.
		/// </summary>
		private void Login()
		{
			//同時に処理を回避
			if ((int)(Session["LoginClick"]) == 0)
			{

				Session["LoginClick"] = 1;

				//入室要求チャット名とチャット名チェック
				//使用可0:新規入室　1:既存に入室

				//入室要求チャット名取得
				Session["RoomName"] =TextBox2.Text;
				Session["UserName"] = TextBox1.Text;

				int Room_Ok,Name_Ok,ConnectLimit;
				Room_Ok = RoomCheck((string)Session["RoomName"]);
				Name_Ok = UserCheck((string)Session["UserName"]);
				ConnectLimit	= ConnectCheck();
				int result;
				// Each check adds its own bit: room exists 1, name taken 2, already connected 4.
				// Connected with an existing room and a free name gives 0+1+4 = 5, which only adds
				// the user.
				result	= Room_Ok+Name_Ok+ConnectLimit;    

				System.Diagnostics.Debug.WriteLine("接続条件分岐"+result);

				// Every case that has bit 2 set (2, 3, 6, 7) refuses the name, whatever the other
				// bits are.
				switch (result)
				{
				// Not connected yet: open the connection first, as MakeRoom and NamePlus only
				// queue lines for the receive thread to send.
				case 0: //0-0-0:新規入室_新規にログイン
					Connect();
					MakeRoom((string)Session["RoomName"]);
					NamePlus((string)Session["UserName"]);
					break;
				case 1: //1-0-0:既存入室_新規にログイン
					Connect();
					NamePlus((string)Session["UserName"]);
					break;
				case 2:
					NameErr((string)Session["UserName"]);
					break;
				case 3:
					NameErr((string)Session["UserName"]);
					break;
				// Already connected, so Connect is skipped and the existing socket and thread are
				// reused.
				case 4:	//0-0-1:接続済み 新規入室 
					MakeRoom((string)Session["RoomName"]);
					NamePlus((string)Session["UserName"]);
					break;
				case 5:	//1-0-1:接続済み 既存入室
					NamePlus((string)Session["UserName"]);
					break;
				case 6:
					NameErr((string)Session["UserName"]);
					break;
				case 7:
					NameErr((string)Session["UserName"]);
					break;
				}

				System.Diagnostics.Debug.WriteLine("コネクト数"+(int)Application["Connection"]);


				// Server.Transfer hands the request to the chat page with the session values set
				// above.
				Server.Transfer("webirc1.aspx");

			}else{
				// A repeated click skips every check and goes straight to the chat page.
				System.Diagnostics.Debug.WriteLine("連射～～～～～～～～～～");
				Server.Transfer("webirc1.aspx");
			}
		}

		/// <summary>
		/// Resolves the server name, connects to its first address and returns "yes" or "no";
		/// errors are only traced and written to the response, not thrown.
		/// </summary>
		private string initialize(string server, int port)
		{//初期化

			Application.Lock();
			s1 = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

			string Connect;
			try {
			IPHostEntry ihe = Dns.Resolve(server);
			IPAddress ia = ihe.AddressList[0];
			IPEndPoint ipe = new IPEndPoint(ia, port);


				//サーバーに接続

				s1.Connect(ipe);
				Connect = "yes";
				System.Diagnostics.Debug.WriteLine(s1.RemoteEndPoint);
			} catch (ArgumentNullException e) {
				System.Diagnostics.Debug.WriteLine("あArgumentNullException : " + e.ToString());
				Connect = "no";
				Response.Write("エラー");

			} catch (SocketException e) {
				System.Diagnostics.Debug.WriteLine("いSocketException : " + e.ToString());
				Connect = "no";
				Response.Write("エラー");
			} catch (Exception e) {
				System.Diagnostics.Debug.WriteLine("うUnexpected exception : " + e.ToString());
				Connect = "no";
				Response.Write("エラー");
			}

			Application.UnLock();

			return Connect;
		}
		/// <summary>
		/// Body of the background thread; it runs while the socket is connected and works on one
		/// chunk of received data per pass, then waits 1 second.
		/// </summary>
		private void RMain()
		{
			string Buffer = "";
			int nRead;

			// Up to 4096 bytes per Receive; Buffer keeps any incomplete line for the next pass.
			byte[] recv_data = new byte[4096];
			//ずっと
			while (s1.Connected)
			{
				//受信データチェック
				if (s1.Available > 0)
				{
					//受信データをbufferにセットbyte型

					nRead = s1.Receive(recv_data);

					//文字数エンコード
					System.Text.Encoding objEnc = System.Text.Encoding.GetEncoding(Convert.ToInt32(Application["Enc"]));
					Buffer = Buffer + objEnc.GetString(recv_data,0,nRead); 

					System.Diagnostics.Debug.WriteLine("受信生データ\n\r"+Buffer);

					//変換バッファ初期化
					string str_buffer = "";
					string LogText = "";
					// Each line ending in '\r' is cut off, and a '\n' right after it is removed
					// too, so both "\r\n" and "\r" endings work.
					while (Buffer.IndexOf("\r")>0)
					{
						//一メッセージを取得
						str_buffer = Buffer.Substring(0,Buffer.IndexOf("\r")+1);
						//取得したメッセージをセットから削除
						Buffer = Buffer.Remove(0,Buffer.IndexOf("\r")+1);
						if (Buffer.StartsWith("\n")) Buffer = Buffer.Remove(0,1);

						//パラメータに分解
						string[] g1 = str_buffer.Split(' ');

						//PINGに応答
						if (g1[0] == "PING")
						{
							// A PING is answered with its own token, and the line is cleared so it
							// stays out of the log.
							senddata("PONG "+g1[1]+"\n\r");
							str_buffer = "";
						}

						//発言に応答
						if ((g1[1] == "PRIVMSG") && (str_buffer.IndexOf((string)Application["HN"])>0))
						{	

							//発言取り出し
							int pos = str_buffer.IndexOf(":",str_buffer.IndexOf(":")+1);
							// The text starts at the second ':', after the ":prefix" one, and
							// keeps its leading ':' and trailing '\r'. The sender's nick is the
							// prefix between ':' and '!', and the third word is the target.
							string ms = str_buffer.Substring(pos);
							string[] g2 = (str_buffer.Substring(0,pos)).Split(' ');
							//発言者を特定
							string usr = ((g2[0].Substring(0,g2[0].IndexOf("!"))).Substring(1));
							//チャンネル名
							string cn = (g2[2]).Trim();

							System.Diagnostics.Debug.WriteLine(usr+":"+cn+":"+ms);
							// A target equal to the bot's nickname means a private message to the
							// bot, which gets a private reply.
							if(cn == (string)Application["HN"])
							{
								//返信
								string st = "";
								//返信内容
								string returns = "";
								// The help check runs second, so a message that matches both ends
								// up with the help reply.
								if((ms.IndexOf(":+o")>-1)||
									(ms.IndexOf(":-o")>-1)||
									(ms.IndexOf(":+v")>-1)||
									(ms.IndexOf(":-v")>-1))
									returns = "@"; //権限変更系

								if((ms.IndexOf("help")>-1)||(ms.IndexOf("Help")>-1)
									||(ms.IndexOf("HELP")>-1)||(ms.IndexOf("?")>-1))
									returns = "?"; //helpの要求

								switch (returns)
								{	
									case "@":	//変更系
										// From ms, the text after the first three characters
										// without the last one, the trailing '\r', is the channel;
										// characters 1 and 2 are the mode such as "+o". Both a
										// notice and the MODE line are queued.
										string an = ms.Substring(3,ms.Length-4);
										System.Diagnostics.Debug.WriteLine(ms.Length+":"+an);
										Application["SendBuffer"] = (string)Application["SendBuffer"] +"PRIVMSG "+usr+" :MODE "+an+" "+ms.Substring(1,2)+" "+usr+"\n\rMODE "+an+" "+ms.Substring(1,2)+" "+usr+"\n\r";
										break;
									case "?":	//help要求
										Application["SendBuffer"] = (string)Application["SendBuffer"] +"PRIVMSG "+usr+" :WebIRCのヘルプ画面"+(string)Application["HomeURL"]+"/help1.htm\n\r";
										break;
									case ":9\r":
										Application["SendBuffer"] = (string)Application["SendBuffer"] + "PRIVMSG "+ usr+ " :9デス " +"\n\r";
										break;
									default:	//掃き出し
										//代理でwebircからロボということをいう
										st = "ロボの利用状況"+(string)Application["HomeURL"]+"/webirc2.aspx";
										st = st + " WebIRCのヘルプ画面"+(string)Application["HomeURL"]+"/help1.htm";
										Application["SendBuffer"] = (string)Application["SendBuffer"] +"PRIVMSG "+usr+" :I am WebIRC-Robot "+st+"\n\r";
										break;
								}
								str_buffer = "";
							}
						}

						//KICKに応答
						if (g1[1] == "KICK")
						{
							// On a KICK the channel in the third word is joined again and a
							// message is queued there.
							JoinRoom(g1[2]);
							Application["SendBuffer"] = (string)Application["SendBuffer"] + "PRIVMSG " + g1[2] + " :WebIRC代理ロボデス。NO Kick. Please.\n\r";
						}
						if (g1[1] == "474")
						{
							// Numeric 474 puts the channel from the fourth word on BanRoomList,
							// which starts as an empty string.
							Application["BanRoomList"] =  (string)Application["BanRoomList"]+ "/" +g1[3];
						}
						// Lines cleared above add nothing to the log.
						LogText = LogText + str_buffer;
					}

					//ログバッファにセット
					LogText = (string)Application["LogBuffer"] + LogText;
					//logview許容過ぎたら調整

					string[] LogList = LogText.Split('\r');

					// Log entries are '\r'-split pieces; with Logs = 100 and 105 pieces, pieces 5
					// to 104 are kept.
					if (LogList.Length > (int)Application["Logs"])
					{
						LogText = "";
						//古い分を切り捨てる
						for (int i = LogList.Length -(int)Application["Logs"] ; i < LogList.Length ; i++)
						{
							LogText = LogText + LogList[i] + "\r";
						}
					}

					Application.Lock();
					Application["LogBuffer"] = LogText;
					Application.UnLock();
				}

				//送信バッファに値があれば送信
				if ((string)Application["SendBuffer"] != "")
				{
					//送信バッファをbufに取得
					string buf = (string)Application["SendBuffer"] ;
					// Only the first line of SendBuffer is sent per pass, up to and including its
					// '\r', so the "\n\r" ending that senddata needs is kept; with one line per
					// second the send rate stays low.
					if (buf.IndexOf("\r")>0)
					{
						//一行を送信する

						senddata(buf.Substring(0,buf.IndexOf("\r")+1));
						Application.Lock();
						Application["SendBuffer"] = ((string)Application["SendBuffer"]).Remove(0 ,((string)Application["SendBuffer"]).IndexOf("\r")+1);
						Application.UnLock();
					}
					else
					{
						// Text without any '\r' can never be sent as a line, so it is dropped.
						Application.Lock();
						Application["SendBuffer"] = "";
						Application.UnLock();
					}
				}



				//接続数が0なら切断
				if ((int)Application["Connection"] == 0)
				{
					//切断
					senddata("QUIT :Thank you. see you again.\n\r" );
					// Closing the socket makes Connected false, which ends the loop after this
					// pass.
					s1.Close();
				}
				System.Threading.Thread.Sleep(1000);
			}
			// Marks the connection as closed, so the next login's ConnectCheck gives 0 and a new
			// connection is opened.
			Application.Lock();
			Application["Connect"] = "no";
			Application.UnLock();
			rMain.Abort();
			//切断
		}

		private int RoomCheck(string str)
		{
			//引数からルーム存在チェック
			int check=0;
			// Returns 1 when the name appears in RoomList, else 0.
			string[] AList = ((string)Application["RoomList"]).Split('/');
			for (int i = 1 ; i < AList.Length;i++)
			{
				if (AList[i] == str)
				{
					check = 1;
				}
			}
			return check;
		}
		private int UserCheck(string str)
		{
			//引数から名前重複チェック
			int check=0;
			Application.Lock();
			string[] AList = ((string)Application["RoomList"]).Split('/');
			System.Diagnostics.Debug.WriteLine(AList.Length+"<<");
			//ルーム毎に処理
			for (int i = 1 ; i < AList.Length;i++)
			{
				//ルームの人数取得

				string tmp = ((string)Application["Room"+AList[i]]);

				System.Diagnostics.Debug.WriteLine(tmp);
				System.Diagnostics.Debug.WriteLine("長さ"+tmp.Length);


				// Every room is searched, so a nickname used in any room gives 2, not only one in
				// the requested room.
				string[] TList =tmp.Split('/');
				//人数回して重複チェック
				for (int j = 1 ; j < TList.Length ; j++)
					if (TList[j] == str)
						check = 2;
			}
			Application.UnLock();
			return check;
		}
		private int ConnectCheck()
		{
			int check = 0;
			// Returns 4 only while the shared connection is marked "yes".
			if ((string)Application["Connect"] == "yes")
				check = 4;
			return check;
		}
		private void MakeRoom(string str)
		{
			//ルームを立たせるコード

			JoinRoom(str);

			// JOIN is queued before the lock; the new room gets an empty member list and is
			// appended to RoomList as "/name".
			Application.Lock();
			Application["Room"+str] = "";
			Application["RoomList"] = (string)Application["RoomList"]+ "/" +str;

			string st = "";
			st = "ロボの利用状況"+(string)Application["HomeURL"]+"/webirc2.aspx";
			// The greeting is queued after the JOIN, so it is sent after it.
			Application["SendBuffer"] = (string)Application["SendBuffer"] +"PRIVMSG "+str+" :WebIRCの代理ロボです。"+st+"\n\r";

			Application.UnLock();
		}
		
		private void NamePlus(string str)
		{
			//ユーザの名前を登録

			Application.Lock();
			// The member is appended to the room named in Session, as "/name".
			Application["Room"+(string)Session["RoomName"]] = (string)Application["Room"+(string)Session["RoomName"]]+ "/" +str;

			//ユーザのIPを収集
			Session["IP"] = Request.UserHostName;
			// Session["IP"] holds Request.UserHostName; the list entry reads "/name(host) ".
			Application["UserIPList"] = (string)Application["UserIPList"] + "/" + str + "(" + (string)Session["IP"]+ ") " ;


			Application.UnLock();



		}
		private void NameErr(string str)
		{
			Session["Error"] = str+"は他の方が使われています。\r名前を変えて、再度ログインしてください。";
			// The click flag is cleared so the user can try again with a new name.
			Session["LoginClick"] = 0;
			Response.Redirect("error1.aspx");
			Response.End();
		}

		private void Connect()
		{
			//コネクト

			//サーバとの切断ができないので一度だけ実行する
			//パスワード,ニックネーム,ポート,サーバ,ログ数,接続時間
			try
			{
				// Reads the config again with the reader's default encoding; any missing line or
				// non-number fails into the catch below.
				StreamReader rd =new StreamReader( MapPath("./")+"WebIRC.cfg");
				string Buffer = "";
				System.Collections.ArrayList ConfigList = new ArrayList();
				while(Buffer != null)
				{
					Buffer = rd.ReadLine();
					if (Buffer != null)
						ConfigList.Add(Buffer);
				}
				rd.Close();

				//サーバとの通信を初期化
				Application["Pass"] = (string)ConfigList[0];
				string nickname = (string)ConfigList[1];
				Application["HN"] = nickname;
				int portno = Convert.ToInt32((string)ConfigList[2]);
				string server = (string)ConfigList[3];
				Application["Logs"] = Convert.ToInt32((string)ConfigList[4]);
				int lt = 0;

				//接続時間
				if (Convert.ToInt32((string)ConfigList[5]) < 5)
				{
					// Connection times below 5 are raised to 5; the stored value is 2 less, so 3
					// gives "3" and 10 gives "8".
					lt = 5;
				}else{
					lt =  Convert.ToInt32((string)ConfigList[5]);
				}
				Application["Time"] = Convert.ToString(lt-2);

				Application["SponsorURL"] = (string)ConfigList[6];
				Application["SponsorImage"] = (string)ConfigList[7];

				Application["HomeURL"] = (string)ConfigList[13];
				Application["Enc"] = Convert.ToInt32((string)ConfigList[15]);
				Application["BanRoomList"] = "";

				if ((string)ConfigList[13] == "")
				{
					Response.Write("エラー13");
				}

				System.Diagnostics.Debug.WriteLine("config読み取り完了");

				//コネクト段階でニックネームを決定させる
				Application["Connect"] = initialize(server, portno);
				// A failed connect throws so the catch sends the user to the error page.
				if ((string)Application["Connect"] == "no") throw new Exception("IRCサーバに接続できません。");

				// The nickname is registered before the thread starts, so registration replies are
				// read here and not by RMain.
				serverlogin(nickname,0);

				rMain = new System.Threading.Thread(new System.Threading.ThreadStart(RMain));
				rMain.Name = "RMain";
				rMain.Start();
			}
			catch
			{
				// Any failure marks the connection closed and clears the click flag before going
				// to the error page.
				Application["Connect"] = "no";
				Session["Error"] = "エラー\r設定ファイルエラーか、IRCサーバに接続できません。\r管理者へお問い合わせください。";
				Session["LoginClick"] = 0;
				Response.Redirect("error1.aspx");
				Response.End();
			}
		}
		private void serverlogin(string nickname,int i)
		{
			//サーバの初期化コンフィグ読み取り
			{
				// The nickname is cut to 8 characters, then sent in NICK and USER lines.
				if(nickname.Length > 8)
				{
					nickname = nickname.Substring(0,8);
				}

				//ニックネーム,認証情報を登録
				senddata( 	"NICK "
					+nickname
					+"\n\r"
					+"USER "
					+nickname
					+" "
					+ nickname
					+"2"
					+" "
					+nickname
					+"3"
					+" :"
					+nickname
					+"\n\r"
					);

				//ログインに失敗(受信データが他者)nickが既に使われていた場合
				//数値の応答
				//433 ERR_NICKNAMEINUSE
				//エラーの場合は再Connect
				byte[] recv_data = new byte[4096];
				// Only the first reply is read here; the second word is its command or numeric.
				int nRead = s1.Receive(recv_data);

				//文字数エンコード
				System.Text.Encoding objEnc = System.Text.Encoding.GetEncoding(Convert.ToInt32(Application["Enc"]));
				string Buffer =  objEnc.GetString(recv_data,0,nRead);

				System.Diagnostics.Debug.WriteLine("受信生データログイン頭変\n\r"+Buffer);

				//Logsにセット
				Application["LogBuffer"] =  (string)Application["LogBuffer"] +Buffer; 

				//応答を分解
				string[] g1 = Buffer.Split(' ');

				// 433 (nickname in use) or 451 retry after 1 second with a numbered nickname, by
				// calling this method again.
				if ((g1[1] == "433")|| (g1[1] == "451"))
				{	
					System.Threading.Thread.Sleep(1000);
					i++;
					// Keeps at most 7 - i/10 characters and appends i: "webircbo" becomes
					// "webircb1" at i = 1, and with i = 10 six characters are kept, as in
					// "webirc10".
					nickname = nickname.Substring(0,Math.Min(nickname.Length,7-i/10))+i;
					// RMain finds messages to the bot by this value, so it must hold the nickname
					// in use.
					Application["HN"] = nickname;
					serverlogin(nickname,i);

				}else{
					//continue
					if(g1[1] =="020")
						while (s1.Available == 0)
						{System.Threading.Thread.Sleep(1000);System.Diagnostics.Debug.WriteLine("wait!!!");}

					// On success, the rest of the welcome data that has arrived is read into the
					// log; numeric 020 first waits until something arrives.
					while (s1.Available > 0)//文字が流れ終わるのを待つ。
					{
						nRead = s1.Receive(recv_data);

						//文字数エンコード

						Buffer =  objEnc.GetString(recv_data,0,nRead);

						System.Diagnostics.Debug.WriteLine("受信生データログイン終わり編\n\r"+Buffer);




						//Logsにセット
						Application["LogBuffer"] =  (string)Application["LogBuffer"] +Buffer; 

					}
				}
			}
		}
		private void senddata(string str)
		{
			//文字列を送信可能な型に変換して送信
			int rt = 0;

			// Splits the text at each "\n\r" and sends each piece with its ending; text after the
			// last "\n\r" is not sent.
			if (str != "")
			{	//文字数エンコード
				System.Text.Encoding objEnc = System.Text.Encoding.GetEncoding(Convert.ToInt32(Application["Enc"]));
				while (str.IndexOf("\n\r")>0)
				{
					//送信データをセット
					try
					{
						string buff = str.Substring(0,str.IndexOf("\n\r")+2);

						str = str.Substring(str.IndexOf("\n\r")+2);

						byte[] send_data =  objEnc.GetBytes(buff);
						// A send error is traced and the loop goes on with the next piece, since
						// str has already been advanced.
						rt = s1.Send(send_data);


						//送った分
						System.Diagnostics.Debug.WriteLine("("+rt+")"+buff);
					}
					catch{System.Diagnostics.Debug.WriteLine("送信エラー"+str);}

				}

			}


		}




		private void JoinRoom(string str)
		{
			// Only queues the JOIN; the receive thread sends it in turn.
			Application["SendBuffer"] = (string)Application["SendBuffer"] +"JOIN "+str+"\n\r";


		}

		private void ImageButton1_Click(object sender, ImageClickEventArgs e)
		{
			// The sponsor URL was stored in Session by Page_Load when a sponsor is configured.
			Response.Redirect((string)Session["SponsorURL"]);
		}
		private void NOConfigFile()
		{
			// Sets the reason for error1.aspx; the Redirect ends this response.
			Session["Error"] = "エラー\r設定ファイルエラーです。\r管理者へお問い合わせください。" ;
			Response.Redirect("error1.aspx");
		}
	}
}
