/*
 * Announces a user's entry by appending an IRC PRIVMSG to the shared SendBuffer and a matching
 * server-style line to LogBuffer. Both are built from the session's room and user names and the
 * client IP, and the page then logs the name and IP to debug output.
 */
using System;
using System.Net.Sockets;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace WebIRC3
{
	public class webirc : System.Web.UI.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Both read-append-write steps must finish before another request touches the buffers.
			Application.Lock();
			Application["SendBuffer"]=Application["SendBuffer"]+"PRIVMSG "+(string)Session["RoomName"]+" :"
				+ Request.UserHostAddress +"("+Session["UserName"]+")さんが入室しました。\n\r";
			Application["LogBuffer"]=Application["LogBuffer"]+":"+(string)Session["UserName"]+"!~"+ Request.UserHostAddress +" PRIVMSG "+ 
				(string)Session["RoomName"]+
				" :(" + Request.UserHostAddress +")さんが入室しました。\n\r";
			Application.UnLock();
			
			System.Diagnostics.Debug.WriteLine("名前："+(string)Session["UserName"]);
			System.Diagnostics.Debug.WriteLine("IP："+Request.UserHostAddress);
					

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
		/// デザイナのサポートに必要なメソッドです。コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
