/*
 * Calls url2link.url2link.Convert directly, with no site running, and checks how it wraps URLs in
 * anchor tags. Each case gives one input line and the exact output expected.
 */
using Xunit;

namespace WebIRC3.Tests
{
	public class Url2linkTests
	{
		[Theory]
		[InlineData("see http://a.example/x", "see <a href='http://a.example/x' target='_blank'>http://a.example/x</a>")]
		[InlineData("ttp://a.example/x", "<a href='http://a.example/x' target='_blank'>ttp://a.example/x</a>")]
		[InlineData("http://a.example/x next", "<a href='http://a.example/x' target='_blank'>http://a.example/x</a> next")]
		[InlineData("http://a.example/x\u3000next", "<a href='http://a.example/x' target='_blank'>http://a.example/x</a>\u3000next")]
		[InlineData("http://a.example/x&nbsp;next", "<a href='http://a.example/x' target='_blank'>http://a.example/x</a>&nbsp;next")]
		[InlineData("http://a.example/?q=1 x", "<a href='http://a.example/?q=1 x' target='_blank'>http://a.example/?q=1 x</a>")]
		public void UrlsBecomeLinks(string line, string linked)
		{
			Assert.Equal(linked, url2link.url2link.Convert(line));
		}

		[Fact]
		public void TargetAndHrefAreQuoted()
		{
			// The second argument is the target. Quotes in href and target are written as &#39;
			// and &quot;, while the link text keeps the plain quote.
			Assert.Equal("<a href='http://a.example/&#39;x' target='a&#39;&quot;b'>http://a.example/'x</a>", url2link.url2link.Convert("http://a.example/'x", "a'\"b"));
		}
	}
}
