/*
 * Tests the admin pages of the running site through a shared SiteFixture. It covers signing in on
 * login2.aspx with the configured password, main1.aspx refusing a client that has not signed in,
 * save1.aspx rewriting WebIRC.cfg, the errors shown when the config cannot be read, and the
 * details and log views. SignIn is public so DisconnectTests can reuse it. Tests that change
 * WebIRC.cfg restore it in finally blocks, because the other classes in the "site" collection read
 * the same file. DisconnectTests uses a fixture of its own, so its disconnect of every connection
 * reaches only that site.
 */
using System;
using Xunit;

namespace WebIRC3.Tests
{
	[Collection("site")]
	public class AdminTests
	{
		private readonly SiteFixture site;

		public AdminTests(SiteFixture site)
		{
			this.site = site;
		}

		public static string SignIn(Web web, string password)
		{
			// PostBack takes __VIEWSTATE and __EVENTVALIDATION from the last page this client
			// read, so this GET makes them come from login2.aspx.
			web.Get("login2.aspx");
			return web.PostBack("login2.aspx", "Button_admin", ("TextBox_pass", password));
		}

		[Fact]
		public void WrongPasswordStaysOnLogin2AndRightOneReachesMain1()
		{
			Web web = site.Client();
			// The fixture writes "test" as the first line of WebIRC.cfg, so "wrong" must leave the
			// client on the password form, and only the second sign-in on the same client reaches
			// main1.aspx.
			string page = SignIn(web, "wrong");
			Assert.Contains("TextBox_pass", page);
			Assert.DoesNotContain("Button_Disconnect", page);
			Assert.Contains("Button_Disconnect", SignIn(web, "test"));
		}

		[Fact]
		public void Main1WithoutSigningInShowsItsError()
		{
			// A fresh client has no session cookie, so it has never signed in.
			string page = site.Client().Get("main1.aspx");
			Assert.Contains("パスワードが異なるか、待機時間が長すぎます。", page);
			Assert.DoesNotContain("Button_Disconnect", page);
		}

		[Fact]
		public void SavedSettingsAreWrittenShownAndUsedByLogin1()
		{
			Web web = site.Client();
			SignIn(web, "test");
			// Each form field name is paired by index with the current line of WebIRC.cfg, so
			// index 3 is Server; the post changes only that one value.
			string[] names = { "Pass", "HN", "Port", "Server", "Logs", "Time", "SponsorURL", "SponsorImage", "BGImage",
				"FontSize", "FontColor", "TopicSize", "TopicColor", "HomeURL", "Admin", "Enc", "DefUser", "DefRoom" };
			var fields = new (string, string)[names.Length];
			for (int i = 0; i < names.Length; i++) fields[i] = (names[i], site.Config(i));
			string server = fields[3].Item2;
			fields[3].Item2 = "irc.example.invalid";
			try
			{
				string main1 = web.Post("save1.aspx", fields);
				Assert.Equal("irc.example.invalid", site.Config(3));
				Assert.Contains("value=\"irc.example.invalid\"", main1);
				// A separate client sees the new server on login1.aspx, so that page reads the
				// saved file rather than this session.
				Assert.Contains("現在の接続IRCサーバ：irc.example.invalid", site.Client().Get("login1.aspx"));
			}
			finally
			{
				// Posting the old server back keeps later tests in the collection pointed at the
				// fixture's own IRC server.
				fields[3].Item2 = server;
				web.Post("save1.aspx", fields);
			}
		}

		[Fact]
		public void UnreadableConfigStopsMain1AndSave1ShowsItsFailure()
		{
			Web web = site.Client();
			web.Get("login2.aspx");
			string cfg = System.IO.Path.Combine(site.WebRoot, "WebIRC.cfg");
			// A directory at the config's path makes reading and writing it fail while the path
			// still exists.
			System.IO.File.Move(cfg, cfg + ".bak");
			System.IO.Directory.CreateDirectory(cfg);
			try
			{
				string page = web.Get("main1.aspx");
				Assert.Contains("設定ファイルエラー", page);
				Assert.DoesNotContain("Button_Disconnect", page);
				Assert.Contains("保存失敗", web.Post("save1.aspx", ("Pass", "test")));
			}
			finally
			{
				// The empty directory must go before the backup can be moved back to the same
				// path.
				System.IO.Directory.Delete(cfg);
				System.IO.File.Move(cfg + ".bak", cfg);
			}
		}

		[Fact]
		public void DetailsListLoggedInUserAndLogViewShowsRobotLog()
		{
			// A second client logs in erin, so the robot holds a user in #admin for the details
			// page to list.
			site.Login(site.Client(), "erin", "#admin");
			Web web = site.Client();
			SignIn(web, "test");
			string details = web.PostBack("main1.aspx", "Button1");
			Assert.Contains("#admin : / erin", details);
			Assert.Contains("/erin(", details);
			// The robot's log starts with its marker and holds the server's 001 reply to the nick
			// webirc.
			string log = web.PostBack("main1.aspx", "Button_LogView");
			Assert.Contains("---start", log);
			Assert.Contains(" 001 webirc ", log);
		}
	}

	public class DisconnectTests : IClassFixture<SiteFixture>
	{
		private readonly SiteFixture site;

		public DisconnectTests(SiteFixture site)
		{
			this.site = site;
		}

		[Fact]
		public void DisconnectQuitsTheRobotAndTheSiteStillAnswers()
		{
			// bob watches #bye from the IRC side to see the robot's JOIN and QUIT.
			using (Irc bob = site.Irc("bob", "#bye"))
			{
				site.Login(site.Client(), "frank", "#bye");
				bob.WaitFor("webirc!", "JOIN :#bye");
				Web web = site.Client();
				AdminTests.SignIn(web, "test");
				Assert.Contains("全接続を切断しました。", web.PostBack("main1.aspx", "Button_Disconnect"));
				bob.WaitFor("webirc!", "QUIT");
				Assert.Contains("TextBox1", site.Client().Get("login1.aspx"));
				// the next login connects again: first to a port where no IRC server listens, then with the robot's nick taken
				string port = site.Config(2);
				// The Port line is set to 1 and then put back, so only this one login tries the
				// wrong port.
				site.SetConfig(2, "1");
				Assert.Contains("IRCサーバに接続できません。", site.Login(site.Client(), "gil", "#bye"));
				site.SetConfig(2, port);
				// While this client holds "webirc", bob must see the robot join as "webirc1";
				// disposing it frees the nick again.
				using (Irc squatter = site.Irc("webirc", "#bye"))
				{
					site.Login(site.Client(), "gil", "#bye");
					bob.WaitFor("webirc1!", "JOIN :#bye");
				}
			}
		}
	}
}
