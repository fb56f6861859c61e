/*
 * Shows help for the chat screen in TextBox1. Each request first runs Page_Load, which writes a
 * header naming the current robot from application state "HN". On a postback, the click handler of
 * Button1 through Button5 then runs and replaces that text with help for one chat-screen element,
 * while Button6 leaves for help1.htm. All handlers are attached in InitializeComponent, which
 * OnInit calls before base.OnInit.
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
	///		help2 の概要の説明です。
	/// </summary>
	public class help2 : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected System.Web.UI.WebControls.Button Button2;
		protected System.Web.UI.WebControls.Button Button3;
		protected System.Web.UI.WebControls.Button Button4;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.Label Label6;
		protected System.Web.UI.WebControls.Button Button5;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Button Button6;
		protected System.Web.UI.WebControls.Label Label7;

		/// <summary>
		/// Runs on every request, postbacks included, so this text is shown only until a button
		/// handler overwrites it later in the same request; a missing "HN" entry becomes null and
		/// concatenates as an empty name.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// ページにユーザー コードを配置して初期化してください。
			TextBox1.Text="--------------------------------------------------------\r"+
				      "WebIRC version3 Help2\r"+
				      "  Copyright(c) Example Author 2001-2005. All Rights Reserved.\r"+
				      "     http://chat.example\r"+
				      "--------------------------------------------------------\n\r" +
				      "\n\r現在の代理ロボ名は　" + (string)Application["HN"] +"　です。"+
				      "\n\r\n\rバグのご報告は　http://bbs.example/freebbs/bbs.asp?BBSNAME=プログラム" +" まで" +
				      "\n\r\n\r" +
				      "\n\r\n\r" +
				      "\n\r送信ボタンをクリックするとチャット画面に戻ります。\n\r";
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
		///		デザイナ サポートに必要なメソッドです。
		///		このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Button4.Click += new System.EventHandler(this.Button4_Click);
			this.Button3.Click += new System.EventHandler(this.Button3_Click);
			this.Button2.Click += new System.EventHandler(this.Button2_Click);
			this.Button5.Click += new System.EventHandler(this.Button5_Click);
			this.Button6.Click += new System.EventHandler(this.Button6_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Describes the three command-list choices: sending a message, refreshing the room's
		/// member list with an empty message box, and changing the topic.
		/// </summary>
		private void Button1_Click(object sender, System.EventArgs e)
		{
			TextBox1.Text="名称：コマンドリスト\n\r" +
				      "\n\rメッセージ　：　通常のメッセージを送信する時に選択"+
				      "\r　　　　　　：　メッセージボックスへ発言文字を入力"+
				      "\n\r" +
				      "\n\rリスト更新　：　チャットルームへの入出者リストの更新"+
				      "\r　　　　　　：　メッセージボックスは空欄" +
				      "\n\r" +
				      "\n\rトピック　　：　トピックを変更する時に選択"+
				      "\r　　　　　　：　メッセージボックスへトピックを入力" +
				      "\n\r" +
				      "\n\r" +
				      "\n\r" +
				      "\n\r送信ボタンをクリックするとチャット画面に戻ります。\n\r";
			}

		private void Button2_Click(object sender, System.EventArgs e)
		{
			TextBox1.Text="名称：メッセージボックス\n\r" +
				      "\n\r　　　送信する文字を入力\n\r" +
				      "\n\r" +
				      "\n\r送信ボタンをクリックするとチャット画面に戻ります。\n\r";
			}

		/// <summary>
		/// Notes that pressing Enter sends the same way as clicking the send button.
		/// </summary>
		private void Button3_Click(object sender, System.EventArgs e)
		{
			TextBox1.Text="名称：送信ボタン\n\r" +
				      "\n\r　　　クリックすると、コマンドリストとメッセージボックスの内容を送信する。"+
				      "\r　　　エンターキーを押しても同動作を行います。" +
				      "\n\r" +
				      "\n\r" +
				      "\n\r" +
				      "\n\r送信ボタンをクリックするとチャット画面に戻ります。\n\r";
			}

		private void Button4_Click(object sender, System.EventArgs e)
		{
			TextBox1.Text="名称：接続者一覧表示ボタン\n\r" +
				      "\n\r　　　クリックすると、現在の利用者の一覧を表示する。"+
				      "\r" +
				      "\n\r" +
				      "\n\r" +
				      "\n\r送信ボタンをクリックするとチャット画面に戻ります。\n\r";
		}

		/// <summary>
		/// Application["HomeURL"] is joined to "help1.htm" with no separator added, so the shown
		/// path is only as complete as that stored value.
		/// </summary>
		private void Button5_Click(object sender, System.EventArgs e)
		{
			TextBox1.Text="名称：チャット画面ヘルプ表示ボタン\n\r" +
				      "\n\r　　　クリックすると、ヘルプ画面（この画面）を表示する。" +
				      "\n\r" +
				      "\n\r退室（終了）方法：ウィンドウを閉じてください。" +
				      "\n\rその他のヘルプ：" + (string)Application["HomeURL"] + "help1.htm をご覧ください。"+
				      "\n\r" +
				      "\n\r" +
				      "\n\r" +
				      "\n\r送信ボタンをクリックするとチャット画面に戻ります。\n\r";
			}

		private void Button6_Click(object sender, System.EventArgs e)
		{
			// The relative URL resolves against this page's location, and Redirect ends the
			// current response here.
			Response.Redirect("help1.htm");
			}
	}
}
