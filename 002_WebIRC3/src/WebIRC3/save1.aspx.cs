/*
 * Saves the settings form: Page_Load joins eighteen posted fields, one per CRLF-terminated line in
 * a fixed order, and overwrites WebIRC.cfg in the page's own folder. The file holds no field
 * names, so each value is known only by its line position. If writing fails, the error goes to
 * debug output and the response ends with a failure message. Otherwise the session copies of the
 * settings are dropped and the browser is sent to main1.aspx.
 */
using System;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace WebIRC3
{
	public class save1 : System.Web.UI.Page
	{

		private void Page_Load(object sender, System.EventArgs e)
		{
			try {

				string buf;
				StreamWriter sw;

				// A field missing from the post adds an empty string, so its line stays blank and
				// the later lines keep their positions.
				buf=
					Request.Form["Pass"]+"\r\n"+
					Request.Form["HN"]+"\r\n"+
					Request.Form["Port"]+"\r\n"+
					Request.Form["Server"]+"\r\n"+
					Request.Form["Logs"]+"\r\n"+
					Request.Form["Time"]+"\r\n"+
					Request.Form["SponsorURL"]+"\r\n"+
					Request.Form["SponsorImage"]+"\r\n"+
					Request.Form["BGImage"]+"\r\n"+
					Request.Form["FontSize"]+"\r\n"+
					Request.Form["FontColor"]+"\r\n"+
					Request.Form["TopicSize"]+"\r\n"+
					Request.Form["TopicColor"]+"\r\n"+
					Request.Form["HomeURL"]+"\r\n"+
					Request.Form["Admin"]+"\r\n"+
					Request.Form["Enc"]+"\r\n"+
					Request.Form["DefUser"]+"\r\n"+
					Request.Form["DefRoom"]+"\r\n\r\n\r\n\r\n\r\n\r\n"
				;
				// The false argument overwrites the file rather than appending to it.
				sw=new StreamWriter(MapPath("./")+"WebIRC.cfg",false);
				sw.Write(buf);
				sw.Close();
			}
			catch(Exception ex){
				System.Diagnostics.Debug.WriteLine("config書き込みエラー : "+ex.ToString());
				Response.Write("保存失敗");
				Response.End();
			}

			// Pass is not among the removed keys.
			Session.Remove("HN");
			Session.Remove("Port");
			Session.Remove("Server");
			Session.Remove("Logs");
			Session.Remove("Time");
			Session.Remove("SponsorURL");
			Session.Remove("SponsorImage");
			Session.Remove("BGImage");
			Session.Remove("FontSize");
			Session.Remove("FontColor");
			Session.Remove("TopicSize");
			Session.Remove("TopicColor");
			Session.Remove("HomeURL");
			Session.Remove("Admin");
			Session.Remove("Enc");
			Session.Remove("DefUser");
			Session.Remove("DefRoom");


			Response.Redirect("main1.aspx");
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
