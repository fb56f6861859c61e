/*
 * Drives chat through the site and plain IRC clients on the same ngircd. Web users post a Command
 * and sendmsg to log1.aspx, the robot relays them to the channel, and IRC clients' lines return to
 * the log frame, which the tests read by polling with Web.GetUntil. Each test uses its own
 * channel, so tests sharing the site collection's fixture see only their own traffic.
 * RobotLimitTests runs on SmallSite, a separate site with a 5-second ping timeout and 10 kept log
 * lines, so idle pings and log trimming show up quickly.
 */
using Xunit;

namespace WebIRC3.Tests
{
	[Collection("site")]
	public class ChatTests
	{
		private readonly SiteFixture site;

		public ChatTests(SiteFixture site)
		{
			this.site = site;
		}

		/// <summary>
		/// Posts straight to log1.aspx without a prior GET, since these fields need no view state.
		/// </summary>
		private string Say(Web web, string command, string text) => web.Post("log1.aspx", ("Command", command), ("sendmsg", text));

		[Fact]
		public void WebUserSendsMessageSetsTopicAndRefreshesNames()
		{
			Web web = site.Enter("ann", "#chat");
			using (Irc bob = site.Irc("bob2", "#chat"))
			{
				// The response to the post already holds the line as "#chat ann :...", while on
				// IRC the robot's PRIVMSG puts "(ann)" before the text.
				Assert.Contains("#chat ann :おはよう", Say(web, "PRIVMSG", "おはよう"));
				bob.WaitFor("webirc!", "PRIVMSG #chat :(ann) おはよう");
				// A CR LF inside the text must reach IRC as one PRIVMSG with the break turned into
				// a space.
				Say(web, "PRIVMSG", "一行目\r\n二行目");
				bob.WaitFor("webirc!", "PRIVMSG #chat :(ann) 一行目 二行目");
				Say(web, "TOPIC", "今日の話題");
				bob.WaitFor("webirc!", "TOPIC #chat :今日の話題");
				Assert.Contains("Topic : :今日の話題", web.GetUntil("log1.aspx", "今日の話題</font>"));
				Say(web, "NAMES", "");
				// The NAMES reply is shown with "<WBR>/" before each nick and the robot in bold
				// with its @.
				Assert.Contains("<WBR>/bob2<WBR>/@<b>webirc</b><WBR>/ann", web.GetUntil("log1.aspx", "/bob2<"));
			}
		}

		[Fact]
		public void RobotRelaysChannelIntoLogFrame()
		{
			using (Irc bob = site.Irc("bob3", "#relay"))
			{
				// bob created #relay, so he holds op and can set the topic before any web user
				// logs in.
				bob.Send("TOPIC #relay :relay topic");
				bob.WaitFor("TOPIC #relay");
				Web web = site.Client();
				site.Login(web, "ben", "#relay");
				bob.WaitFor("webirc!", "JOIN :#relay");
				bob.Send("PRIVMSG #relay :see http://example.com/r");
				bob.Send("NOTICE #relay :notice text");
				// Waiting for the last line sent also covers the earlier ones: topic, names with
				// @bob3, the join notice, the link made from the URL, and the NOTICE shown in
				// italics.
				string log = web.GetUntil("log1.aspx", "notice text");
				Assert.Contains("Topic : :relay topic", log);
				Assert.Contains("<WBR>/@bob3", log);
				Assert.Contains("webircさんが入室しました。", log);
				Assert.Contains("#relay bob3 :see <a href='http://example.com/r' target='_blank'>", log);
				Assert.Contains("#relay bob3 <i>:notice text</i>", log);
				// a command that ngircd answers with a NOTICE from its own name, which has no user mask
				web.Post("log1.aspx", ("Command", "RAW"), ("sendmsg", "HELP NOSUCH"));
				// A later PRIVMSG still reaching both bob and the log shows the robot kept reading
				// after the serverless NOTICE.
				web.Post("log1.aspx", ("Command", "PRIVMSG"), ("sendmsg", "after help"));
				bob.WaitFor("webirc!", "PRIVMSG #relay :(ben) after help");
				Assert.Contains("#relay ben :after help", web.Get("log1.aspx"));
			}
		}

		[Fact]
		public void SeveralLinesInOneReadAreEachParsed()
		{
			Web web = site.Enter("cho", "#multi");
			using (Irc bob = site.Irc("bob4", "#multi"))
			{
				// Both lines go out in one write, so the robot must parse both: it answers the
				// private "help" to bob4 and shows the channel line in the log.
				bob.Send("PRIVMSG #multi :hello\r\nPRIVMSG webirc :help");
				bob.WaitFor("webirc!", "PRIVMSG bob4 :WebIRCのヘルプ画面http://127.0.0.1:" + site.HttpPort + "/help1.htm");
				Assert.Contains("#multi bob4 :hello", web.GetUntil("log1.aspx", "bob4 :hello"));
			}
		}

		[Fact]
		public void LinesSplitBetweenTwoReadsOfTheRobotAreKept()
		{
			Web web = site.Enter("cid", "#burst");
			// Three clients each send three long messages, so the lines arrive interleaved and in
			// quick succession.
			var bobs = new[] { site.Irc("bur0", "#burst"), site.Irc("bur1", "#burst"), site.Irc("bur2", "#burst") };
			try
			{
				// 9 lines of 500 bytes at once: more than the robot's 4096-byte read
				for (int i = 0; i < bobs.Length; i++)
					for (int j = 0; j < 3; j++) bobs[i].Send("PRIVMSG #burst :m" + i + j + " " + new string('x', 460));
				// Each of the nine messages must appear whole at its start; for example, i=1 and
				// j=2 waits for "bur1 :m12 " and checks "#burst bur1 :m12 x".
				for (int i = 0; i < bobs.Length; i++)
					for (int j = 0; j < 3; j++) Assert.Contains("#burst bur" + i + " :m" + i + j + " x", web.GetUntil("log1.aspx", "bur" + i + " :m" + i + j + " "));
			}
			finally
			{
				// All three connections are closed even when an assert fails.
				foreach (Irc bob in bobs) bob.Dispose();
			}
		}

		[Fact]
		public void RobotAnswersModeRequestsAndOtherPrivateMessages()
		{
			site.Enter("dee", "#priv");
			using (Irc bob = site.Irc("bob5", "#priv"))
			{
				// The robot entered #priv before bob5 joined, so it holds op and can grant "+o"
				// with a MODE; any other private text gets the robot's introduction with the
				// status page link.
				bob.Send("PRIVMSG webirc :+o #priv");
				bob.WaitFor("webirc!", " MODE #priv +o bob5");
				bob.Send("PRIVMSG webirc :hi");
				bob.WaitFor("webirc!", "PRIVMSG bob5 :I am WebIRC-Robot ロボの利用状況http://127.0.0.1:" + site.HttpPort + "/webirc2.aspx");
			}
		}

		[Fact]
		public void RobotRejoinsAfterKick()
		{
			using (Irc bob = site.Irc("bob6", "#kick"))
			{
				site.Login(site.Client(), "eli", "#kick");
				bob.WaitFor("webirc!", "JOIN :#kick");
				bob.Send("KICK #kick webirc");
				bob.WaitFor("KICK #kick webirc");
				// Clearing drops the JOIN seen before the kick, so the next wait needs a new JOIN.
				bob.Lines.Clear();
				bob.WaitFor("webirc!", "JOIN :#kick");
				bob.WaitFor("webirc!", "PRIVMSG #kick :WebIRC代理ロボデス。NO Kick. Please.");
			}
		}

		[Fact]
		public void BannedRobotMakesLogFrameShowBanError()
		{
			using (Irc bob = site.Irc("bob7", "#ban"))
			{
				// As the first joiner, bob holds op and can ban the robot's mask before the robot
				// is asked to join.
				bob.Send("MODE #ban +b webirc!*@*");
				bob.WaitFor("MODE #ban +b");
				Web web = site.Client();
				site.Login(web, "fay", "#ban");
				Assert.Contains("#banはご利用できないチャンネルです。", web.GetUntil("log1.aspx", "入室禁止"));
			}
		}

		[Fact]
		public void StatusPageListsRoomsAndUsers()
		{
			site.Login(site.Client(), "gus", "#status");
			// A fresh client reads the status page without signing in.
			string page = site.Client().Get("webirc2.aspx");
			Assert.Contains("#status : / gus", page);
			Assert.Contains("/gus(", page);
		}
	}

	public class SmallSite : SiteFixture
	{
		/// <summary>
		/// A 5-second ping timeout, and 10 log lines kept.
		/// </summary>
		public SmallSite() : base("5", "10") { }
	}

	public class RobotLimitTests : IClassFixture<SmallSite>
	{
		private readonly SiteFixture site;

		public RobotLimitTests(SmallSite site)
		{
			this.site = site;
		}

		[Fact]
		public void RobotAnswersPing()
		{
			Web web = site.Enter("hal", "#ping");
			using (Irc bob = site.Irc("bob8", "#ping"))
			{
				// ngircd PINGs an idle client after 5 s and drops it 5 s later unless it answers: by bob's third PING the robot had its own
				for (int i = 0; i < 3; i++)
				{
					// Each pass waits for a new PING; Irc.WaitFor answers it with PONG, so bob
					// stays connected while the robot must answer its own.
					bob.Lines.Clear();
					bob.WaitFor("PING");
				}
				web.Post("log1.aspx", ("Command", "PRIVMSG"), ("sendmsg", "still here"));
				bob.WaitFor("webirc!", "PRIVMSG #ping :(hal) still here");
			}
		}

		[Fact]
		public void LogKeepsAtMostConfiguredLines()
		{
			Web web = site.Enter("ida", "#logs");
			using (Irc bob = site.Irc("bob9", "#logs"))
			{
				// Twelve lines are sent while 10 are kept. The dot makes "line1." differ from
				// "line10." to "line12.", so the first line must have been dropped.
				for (int i = 1; i <= 12; i++) web.Post("log1.aspx", ("Command", "PRIVMSG"), ("sendmsg", "line" + i + "."));
				bob.Send("PRIVMSG #logs :last");
				string log = web.GetUntil("log1.aspx", "bob9 :last");
				Assert.Contains("line12.", log);
				Assert.DoesNotContain("line1.", log);
			}
		}
	}
}
