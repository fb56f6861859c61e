/*
 * Admin status page: on every load it re-checks the session password against the first line of
 * WebIRC.cfg and ends the response on a mismatch, then copies the remaining configuration lines
 * into Session. Its buttons read the Application state that the login page and its background IRC
 * thread keep: connection count, room and member lists, user host list and the log buffer. The
 * disconnect button sets the connection count to zero, which the IRC thread polls for to quit, and
 * then rebuilds Application state with empty defaults.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;

namespace WebIRC3
{
	/// <summary>
	/// WebForm1 の概要の説明です。
	/// </summary>
	public class WebForm1 : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button Button2;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected System.Web.UI.WebControls.Button Button_LogView;
		protected System.Web.UI.WebControls.Label Label6;
		protected System.Web.UI.WebControls.Label Label7;
		protected System.Web.UI.WebControls.Label Label8;
		protected System.Web.UI.WebControls.Button Button_Disconnect;
		protected System.Web.UI.WebControls.Label Label9;
		protected System.Web.UI.WebControls.Label Label10;
		protected System.Web.UI.WebControls.Label Label11;
		protected System.Web.UI.WebControls.Label Label12;
		protected System.Web.UI.WebControls.Label Label13;
		protected System.Web.UI.WebControls.Label Label14;
		protected System.Web.UI.WebControls.Label Label15;
		protected System.Web.UI.WebControls.Label Label16;
		protected System.Web.UI.WebControls.Label Label17;
		protected System.Web.UI.WebControls.Label Label18;
		protected System.Web.UI.WebControls.Label Label19;
		protected System.Web.UI.WebControls.Label Label20;
		protected System.Web.UI.WebControls.Button Button1;

		/// <summary>
		/// Runs on every request, including postbacks, so each button click is authorised again
		/// before its handler runs.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			try
			{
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

				if ( ((string)Session["Pass"]) != ((string)ConfigList[0]) )
				{
					//パスワード不一致		
					Response.Write("エラー<br>");
					Response.Write("パスワードが異なるか、待機時間が長すぎます。<br>");
					Response.Write("処理を停止しました。再度認証を行ってください。<br>");
					Response.Write("error<br>");
					Response.Write("not match password. or Closed Session.<br>");
					Response.Write("authentication system is stop. attestation again. please.<br>");
					// Response.End raises ThreadAbortException, which the first catch rethrows so
					// that it is not reported as a config error.
					Response.End();
				}
				Session["HN"] = (string)ConfigList[1];
				Session["Port"] = (string)ConfigList[2];
				Session["Server"] = (string)ConfigList[3];
				Session["Logs"] = (string)ConfigList[4];
				Session["Time"] = (string)ConfigList[5];
				Session["SponsorURL"] = (string)ConfigList[6];
				Session["SponsorImage"] = (string)ConfigList[7];
				Session["BGImage"] = (string)ConfigList[8];
				Session["FontSize"] = (string)ConfigList[9];
				Session["FontColor"] = (string)ConfigList[10];
				Session["TopicSize"] = (string)ConfigList[11];
				Session["TopicColor"] = (string)ConfigList[12];
				Session["HomeURL"] = (string)ConfigList[13];
				Session["Admin"] = (string)ConfigList[14];
				Session["Enc"] = (string)ConfigList[15];
				Session["DefUser"] = (string)ConfigList[16];
				Session["DefRoom"] = (string)ConfigList[17];
			}
			catch(System.Threading.ThreadAbortException){throw;}
			catch(Exception ex){System.Diagnostics.Debug.WriteLine("config読み取りエラー : "+ex.ToString());Response.Write("設定ファイルエラー<br>");Response.End();}
			// Only a debug trace of the config path; it is reached only when the response was not
			// ended.
			System.Diagnostics.Debug.WriteLine(MapPath("./")+"WebIRC.cfg");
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
			this.Button2.Click += new System.EventHandler(this.Button2_Click);
			this.Button_LogView.Click += new System.EventHandler(this.Button_LogView_Click);
			this.Button_Disconnect.Click += new System.EventHandler(this.Button_Disconnect_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		
		
		/// <summary>
		/// Builds a text report from Application state. RoomList and each "Room"+name entry hold
		/// names with a leading '/', so after Split index 0 is empty and the loops start at 1; for
		/// example "/a/b" gives rooms a and b.
		/// </summary>
		private void Button1_Click(object sender, System.EventArgs e)
		{
			
			System.Diagnostics.Debug.WriteLine("コネクション"+(int)Application["Connection"]);
			Button1.Text = "接続数:"+ (int)Application["Connection"]; 

			//接続数の詳細
			string[] AList = ((string)Application["RoomList"]).Split('/');

			// Only the time of day goes into the report header.
			DateTime dt = DateTime.Now;

			string strM;

			strM = "接続数はログイン画面待機のユーザーも含む\n\r利用者はチャット中のユーザー\n\r\n\r"
				+"WebIRC ロボ　"+dt.TimeOfDay+" 状況詳細\n\r\n\r部屋名 : 利用者リスト\n\r";


			for ( int i = 1; i < AList.Length ; i++)
			{
				// Each room's entry lists its members, such as "/alice/bob", which prints as "a :
				// / alice / bob".
				string[] CList = ((string)Application["Room"+AList[i]]).Split('/');
				string A = AList[i]+" :";
				for (int j = 1 ; j < CList.Length ; j++)
					A =A+ " / "+CList[j];
				strM = strM + A+"\n\r";
			}
			
			// UserIPList is appended as stored, as "/name(host) " entries.
			strM = strM + "\n\r利用者のIP一覧\n\r";

			strM = strM +(string)Application["UserIPList"];
			TextBox1.Text = strM;
		}

		private void Button2_Click(object sender, System.EventArgs e)
		{
			//ログイン画面へ移動
			Response.Redirect("login1.aspx");
		}

		private void Button_LogView_Click(object sender, System.EventArgs e)
		{
			// LogBuffer holds the raw IRC lines that the receive thread keeps, already cut to the
			// configured line count.
			TextBox1.Text = 
				"---start----------\n\r"+
				(string)Application["LogBuffer"]+
				"---end-----------.";


		}

		/// <summary>
		/// Stops the shared IRC connection and resets all shared state.
		/// </summary>
		private void Button_Disconnect_Click(object sender, System.EventArgs e)
		{
			Application.Lock();
			// The receive loop checks for zero once per pass, sends QUIT and closes the socket,
			// which ends its loop.
			Application["Connection"] = 0;
			Application.UnLock();
			// The 10 second wait gives the loop, which sleeps 1 second per pass, time to see the
			// zero before the state is cleared.
			System.Threading.Thread.Sleep(10000);
			Application.Lock();
			// RemoveAll also drops the server settings and room member lists; they are stored
			// again by the next login that connects.
			Application.RemoveAll();
			// The count goes back to 1 rather than 0, so the receive loop of a new connection does
			// not quit at once.
			Application["Connection"] = 1;
			Application["Connect"] = "no";
			Application["RoomList"] = "";
			Application["LogBuffer"] = "";
			Application["SendBuffer"] = "";
			Application["UserIPList"] = "";
			Application.UnLock();			
			TextBox1.Text = "全接続を切断しました。";
		}
	}
}
