/*
 * Defines the "site" collection, which gives every class marked with it one shared SiteFixture,
 * and tests login1.aspx. A good login returns the page with the log and input frames, and the
 * robot announces the user in the channel. Empty names, names with forbidden characters or CR LF,
 * and a nick already in use each end on the error page with its own message.
 */
using Xunit;

namespace WebIRC3.Tests
{
	[CollectionDefinition("site")]
	public class SiteCollection : ICollectionFixture<SiteFixture> { }

	[Collection("site")]
	public class LoginTests
	{
		private readonly SiteFixture site;

		public LoginTests(SiteFixture site)
		{
			this.site = site;
		}

		[Fact]
		public void NewUserGetsChatFramesAndRobotAnnouncesThem()
		{
			// bob joins first so he can see the robot's JOIN and its announcement.
			using (Irc bob = site.Irc("bob", "#login"))
			{
				string page = site.Login(site.Client(), "alice", "#login");
				Assert.Contains("src=\"log1.aspx\"", page);
				Assert.Contains("src=\"input1.aspx\"", page);
				bob.WaitFor("JOIN :#login");
				bob.WaitFor("PRIVMSG #login :", "(alice)さんが入室しました。");
			}
		}

		[Theory]
		[InlineData("", "#err", "ニックネームを入れてください。")]
		[InlineData("carol", "", "チャンネル名を入れてください。")]
		[InlineData("c:arol", "#err", "ニックネームに使用できない文字があります。")]
		[InlineData("carol", "#e/rr", "チャンネル名に使用できない文字があります。")]
		[InlineData("ca\r\nrol", "#err", "ニックネームに使用できない文字があります。")]
		[InlineData("carol", "#e\r\nrr", "チャンネル名に使用できない文字があります。")]
		public void LoginErrorsEndOnErrorPage(string nick, string channel, string message)
		{
			Assert.Contains(message, site.Login(site.Client(), nick, channel));
		}

		[Fact]
		public void NicknameInUseEndsOnErrorPage()
		{
			// The first login keeps "dave" in use on the same channel, so the second one must be
			// refused.
			site.Login(site.Client(), "dave", "#dup");
			Assert.Contains("daveは他の方が使われています。", site.Login(site.Client(), "dave", "#dup"));
		}
	}
}
