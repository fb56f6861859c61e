/*
 * Keeps the chat site's shared state in application variables and sets up and tears down each
 * visitor session. On application start it resets a connection counter and the slash-separated
 * lists and text buffers that the pages read and append to. Each new session raises the counter,
 * writes a default WebIRC.cfg beside the pages if none exists, reads it line by line and takes the
 * session timeout from its sixth line. When a session ends, the user is taken out of their room's
 * member list and the IP list, a leave message is queued for sending, and a room left empty is
 * parted and dropped from the room list.
 */
namespace WebIRC3
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Diagnostics;
    using System.IO;

    /// <summary>
    /// Global の概要の説明です。
    /// </summary>
    public class Global : System.Web.HttpApplication
    {
        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public Global()
        {
            InitializeComponent();
        }	

        protected void Application_Start(Object sender, EventArgs e)
        {
            //Application内の変数に値を設定する
            Application.Lock();
            // Later reads cast these entries directly to int or string, so they must be set before
            // any session starts; the lists put a '/' before each entry, so an empty string is an
            // empty list.
            Application["Connection"]=0;
            Application["Connect"]="no";
 		    Application["RoomList"]="";
            Application["LogBuffer"]="";
            Application["SendBuffer"]="";
            Application["UserIPList"]="";
            Application.UnLock();
        }
 
        protected void Session_Start(Object sender, EventArgs e)
        {
            //Session内の変数に値を設定する
            Application.Lock();
            // The lock taken above is held through the config file check, write and read below, so
            // two sessions starting together cannot both create the file or read it half-written.
            Application["Connection"]=(int)Application["Connection"] + 1;

		//設定ファイルの作成
		if (!File.Exists(Server.MapPath(@"./") + @"WebIRC.cfg")){
			// Default settings, one value per line; only the sixth line (index 5) is used in this
			// method.
			string str="test\r\nwebirc\r\n6666\r\nirc.tokyo.wide.ad.jp\r\n100\r\n30\r\nhttp://chat.example/index.asp\r\nhttp://chat.example/logo.png\r\n./image/back.gif\r\n3\r\nblack\r\n3\r\nblack\r\nhttp://\r\nadministrator@mail.address\r\n50220\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n";
			StreamWriter SW = new StreamWriter(Server.MapPath(@"./") + @"WebIRC.cfg",false);
			SW.Write(str);
			SW.Close();
			Debug.WriteLine(str);		
		}

		//設定読み込みのためストリームを開く
		StreamReader SR = new StreamReader(Server.MapPath(@"./") + @"WebIRC.cfg", System.Text.Encoding.Default);
		string Read = "";
		ArrayList ReadList = new ArrayList();		

		//全部読み込む
		while (Read!=null){		
			// ReadLine returns null at end of file, which ends the loop without adding an entry,
			// so each line, empty ones included, becomes one list element.
			Read=SR.ReadLine();
			if (Read!=null) ReadList.Add(Read); //配列に格納
		}

		SR.Close();
		Application.UnLock();
		
		// Index 5 is the sixth line; a file with fewer lines, or a non-numeric value there, makes
		// this throw.
		int time = Convert.ToInt32(ReadList[5]);
            	// Integer division plus one: a value of 30 gives 30/60 = 0, then 1; a value of
            	// 1800 gives 31. Session.Timeout is in minutes, so the result is at least one
            	// minute.
            	time=(time/60)+1; //タイムアウト値をサーバの秒に設定
            	Debug.WriteLine("タイムアウト時間" + time);
            	Session.Timeout = time; //タイムアウト秒をサーバに設定
		Session["LoginClick"]=0; //Webを開いたら０に設定

        }
 
        protected void Application_BeginRequest(Object sender, EventArgs e)
        {
        }
 
        protected void Application_EndRequest(Object sender, EventArgs e)
        {
        }
 
        protected void Application_AuthenticateRequest(Object sender, EventArgs e)
        {
        }
 
        protected void Application_Error(Object sender, EventArgs e)
        {
        }
 
        protected void Session_End(Object sender, EventArgs e)
        {
            Debug.WriteLine("終了1"+(string)Session["UserName"] + "/" + (string)Session["RoomName"] );
	    // The lock covers all list edits below; this session's name, room and IP values are read
	    // throughout and cleared only after the unlock.
	    Application.Lock();

            	//ユーザ名リスト→変数削除
            	string name=(string)Application["Room" + (string)Session["RoomName"]];
            	// A room already removed gives null here; treating it as empty makes the loop
            	// below run zero times, so only the connection count changes.
            	if (name == null) name = "";

	    	//セッションの終了したIPの情報にチェック
            	string[] NamePice=name.Split('/');	
            	// Lists are stored as "/a/b", so Split gives an empty first element and starting
            	// at 1 skips it: "/alice/bob" -> ["", "alice", "bob"].
            	for (int i=1;i<NamePice.Length;i++){
            		if (NamePice[i] == (string)Session["UserName"]){ 

            			//部屋内人リスト整理
            			string RoomUsers = (string)Application["Room" + (string)Session["RoomName"]];//部屋内の人リスト取得
            			// Rebuilds the list without any entry equal to this user's name, so
            			// duplicates of the name all go: "/alice/bob" for bob becomes "/alice".
            			string[] Pice = RoomUsers.Split('/'); //“/”で区切って配列に格納
            			string RoomUsersnew="";
            			for (int j=1;j<Pice.Length;j++){
            				if (Pice[j]!=(string)Session["UserName"]) RoomUsersnew = RoomUsersnew + "/" + Pice[j]; //切り離したユーザ名とその人以外を足してリストを全部足す
            			}
	    			Application["Room" + (string)Session["RoomName"]]=RoomUsersnew; //新リストをアプリケーション変数に格納
	    			
	    			Application["SendBuffer"]=(string)Application["SendBuffer"] + "PRIVMSG " + (string)Session["RoomName"] + " :" + (string)Session["UserName"] + "が退室しました。 \n\r" ;
	    			
	    			Debug.WriteLine("終了2"+"　部屋内の人リスト" + RoomUsersnew );

				//ユーザIPリスト部分
				string IP = (string)Application["UserIPList"];
				string[] IPList=IP.Split('/');
				string IPnew = "";
				for (int j=1;j<IPList.Length;j++){ //IP文字列を一行ずつループ
	        			// IP entries are stored as name(ip) with a trailing space, so the match
	        			// rebuilds exactly that form; an entry written any other way is kept.
	        			if (IPList[j] != (string)Session["UserName"] + "(" + (string)Session["IP"] + ") " ) IPnew = IPnew + "/" + IPList[j] ; //ヒットしないIP文字列を集める
	  			}
				Application["UserIPList"]=IPnew ; //IPリストも上書き

	    			// An empty string means the last member left; the rebuilt list is read back
	    			// from the application variable.
	    			if ((string)Application["Room" + (string)Session["RoomName"]]  == "" ){ //人がいなくなったら
		    			Application["SendBuffer"]=(string)Application["SendBuffer"] + "PART " + (string)Session["RoomName"] + " :Thank you. see you again.\n\r";
		    			// Removing the key, not just emptying it, makes a later read of this room
		    			// return null.
		    			Application.Remove("Room" + (string)Session["RoomName"]); //部屋リストから部屋を削除(削除しないと部屋リスト表示の時にリストに残る)
		    			
		    			//部屋の名前もはずす
		    			string RoomL = (string)Application["RoomList"];//部屋リスト一覧取得
		    			string[] PiceRoom = RoomL.Split('/');
		    			string RoomListnew="";
		    			
                                        for (int n=1;n<PiceRoom.Length;n++){
                                                if (PiceRoom[n] != (string)Session["RoomName"]) RoomListnew = RoomListnew + "/" + PiceRoom[n] ; //切り離して足す（この部屋以外のリストを足す）
                                                Application["RoomList"]=RoomListnew;
                                                Debug.WriteLine("終了3"+"　現在の部屋リスト" + RoomListnew );
                                        }
                                }
                        }
		}
            	// Decremented once per ended session, matching the single increment in
            	// Session_Start.
            	Application["Connection"]=(int)Application["Connection"]-1;

	    	Application.UnLock();
    		Session.Clear();
		Session.RemoveAll();
        }
 
        #region Web フォーム デザイナで生成されたコード 
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {    
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
