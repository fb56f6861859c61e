/*
 * Shows an error message handed over through session state: on each load the page copies the
 * string stored under the session key "Error" into TextBox1. OnInit wires Page_Load through
 * InitializeComponent before base.OnInit runs.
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
    ///		error1 の概要の説明です。
    /// </summary>
    public class error1 : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.TextBox TextBox1;

        /// <summary>
        /// A missing "Error" entry casts to null without throwing, while a non-string value would
        /// throw InvalidCastException.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // ページにユーザー コードを配置して初期化してください。
            TextBox1.Text = (string)Session["Error"];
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
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion
    }
}
