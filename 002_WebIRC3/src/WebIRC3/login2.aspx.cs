/*
 * Admin login page: it shows the visitor's address, host name and browser, and on a button click
 * compares the entered text with the first line of WebIRC.cfg. On a match it stores the text in
 * Session["Pass"], the value the admin status page checks again against the same line, and moves
 * to main1.aspx.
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
	/// login2 の概要の説明です。
	/// </summary>
	public class login2 : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button Button_admin;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected System.Web.UI.WebControls.TextBox TextBox_pass;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Shows request details only; nothing is stored.
			TextBox1.Text		="接続者情報:\n\rIP:"
				+Request.UserHostAddress
				+"\n\rドメイン:"
				+Request.UserHostName
				+"\n\rブラウザ:"
				+Request.UserAgent
				+"\n\r";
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
			this.Button_admin.Click += new System.EventHandler(this.Button_admin_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void Button_admin_Click(object sender, System.EventArgs e)
		{
			//管理者ログイン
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

				System.Diagnostics.Debug.WriteLine("config読み取り完了");

				//パスワード一致ならアクセスコントロールトップへ
				if ((string)ConfigList[0] == TextBox_pass.Text)
				{
					Session["Pass"] = TextBox_pass.Text;
					Response.Redirect("main1.aspx");
				}


			}
		
		
		}
	}
}
