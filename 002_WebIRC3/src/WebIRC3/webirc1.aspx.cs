/*
 * Renders a status page: a header with the application's HN and the current time, then one line
 * per room listing the users stored under "Room" plus the room name, then the raw UserIPList.
 * Button2 leads to help1.htm.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace WebIRC3
{
	public class webirc1 : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button Button2;
		protected System.Web.UI.WebControls.Button Button1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			String RoomList;
			
			RoomList=(string)Application["RoomList"];
			// The room and user loops begin at index 1, skipping whatever precedes the first '/'.
			// For example, "/a/b" splits to {"", "a", "b"} and yields rooms a and b.
			String[] Rooms=RoomList.Split('/');
			
			String RoomUsers;

			String buf1;
			String[] UserHN;
			int i,j;
			DateTime d;
			String NowTime;

			d=DateTime.Now;
			// TimeOfDay prints as hh:mm:ss plus any fraction, and Substring(0,8) keeps only
			// hh:mm:ss.
			NowTime=d.TimeOfDay.ToString();

			Response.Write("<br><br>WebIRC ロボ("+Application["HN"]+")　"+NowTime.Substring(0,8)+"の状況詳細<br><b>部屋名 : 利用者名</b><hr>");

			for(i=1;i<Rooms.Length;i++){
				
				RoomUsers=(string)Application["Room"+Rooms[i]];

				UserHN=RoomUsers.Split('/');

				buf1=Rooms[i]+" :";
				for(j=1;j<UserHN.Length;j++)buf1=buf1+" / "+UserHN[j];
				Response.Write(buf1+"<hr>");
			}

			Response.Write("<br><b>利用者のIP一覧</b><br>");
			Response.Write((string)Application["UserIPList"]);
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
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Button2.Click += new System.EventHandler(this.Button2_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void Button1_Click(object sender, System.EventArgs e)
		{
		}

		private void Button2_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("help1.htm");
		}
	}
}
