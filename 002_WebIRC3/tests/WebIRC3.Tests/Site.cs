// Test helpers: runs the site as start.sh does, from a copy of the web root whose WebIRC.cfg points at
// the test's own ngircd; a browser-like HTTP client; a plain IRC client.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace WebIRC3.Tests
{
	public class SiteFixture : IDisposable
	{
		/// <summary>
		/// Five levels above the test binary's folder; the constructor expects src/WebIRC3 and
		/// start.sh there.
		/// </summary>
		public static readonly string Source = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../"));
		/// <summary>
		/// A fresh directory per fixture, so each site's config and files stay apart.
		/// </summary>
		public readonly string WebRoot = Path.Combine(Path.GetTempPath(), "webirc3-" + Guid.NewGuid().ToString("N"));
		public readonly int HttpPort = FreePort(), IrcPort = FreePort();
		private readonly Process start;

		static SiteFixture()
		{
			// Registers the code pages provider, which Encoding.GetEncoding(50220) in Irc needs on
			// .NET Core.
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
		}

		/// <summary>
		/// A 120-second ping timeout and 100 log lines kept.
		/// </summary>
		public SiteFixture() : this("120", "100") { }

		// pingTimeout: ngircd's PingTimeout and PongTimeout; logs: WebIRC.cfg's log lines kept.
		protected SiteFixture(string pingTimeout, string logs)
		{
			string src = Path.Combine(Source, "src/WebIRC3");
			foreach (string f in Directory.GetFiles(src, "*", SearchOption.AllDirectories))
			{
				string rel = Path.GetRelativePath(src, f);
				// Skips paths starting with "obj" and the source's own WebIRC.cfg, which is
				// written next.
				if (rel.StartsWith("obj") || rel == "WebIRC.cfg") continue;
				Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(WebRoot, rel)));
				File.Copy(f, Path.Combine(WebRoot, rel));
			}
			// Writes eighteen CR LF-ended lines in the order of AdminTests' field names: index 2
			// is the IRC port, 3 the server, 4 the log lines kept, and 15 the same code page the
			// Irc client uses.
			File.WriteAllText(Path.Combine(WebRoot, "WebIRC.cfg"), string.Join("\r\n", new[] { "test", "webirc", IrcPort.ToString(), "127.0.0.1",
				logs, "5", "", "", "./image/back.gif", "3", "black", "3", "black", "http://127.0.0.1:" + HttpPort, "admin@example", "50220", "", "" }) + "\r\n");
			// start.sh gets the web root and all ports from the environment; the FastCGI port is
			// also picked fresh.
			var psi = new ProcessStartInfo("bash", Path.Combine(Source, "start.sh")) { RedirectStandardOutput = true, RedirectStandardError = true };
			psi.Environment["WEBROOT"] = WebRoot;
			psi.Environment["HTTP_PORT"] = HttpPort.ToString();
			psi.Environment["IRC_PORT"] = IrcPort.ToString();
			psi.Environment["PING_TIMEOUT"] = pingTimeout;
			psi.Environment["FCGI_PORT"] = FreePort().ToString();
			start = Process.Start(psi);
			// Reading and discarding both redirected streams keeps the pipes drained, so the child
			// never blocks on a full pipe.
			start.OutputDataReceived += (s, e) => { };
			start.ErrorDataReceived += (s, e) => { };
			start.BeginOutputReadLine();
			start.BeginErrorReadLine();
			Web web = Client();
			// Polls every 0.5 s. Failures are swallowed while i is below 120; at i = 120, about 60
			// s in, the exception escapes and the fixture fails.
			for (int i = 0; ; i++)
			{
				try { web.Get("login1.aspx"); break; }
				catch (Exception) when (i < 120) { }
				Thread.Sleep(500);
			}
		}

		/// <summary>
		/// Each client has its own cookie container and therefore its own session.
		/// </summary>
		public Web Client() => new Web("http://127.0.0.1:" + HttpPort + "/");

		/// <summary>
		/// The client is connected and in the channel when this returns.
		/// </summary>
		public Irc Irc(string nick, string channel) => new Irc(IrcPort, nick, channel);

		public string Login(Web web, string nick, string channel)
		{
			web.Get("login1.aspx");
			return web.PostBack("login1.aspx", "Button1", ("TextBox1", nick), ("TextBox2", channel));
		}

		// Logs in as a new user and waits until the log frame shows that the robot joined the channel.
		public Web Enter(string nick, string channel)
		{
			Web web = Client();
			Login(web, nick, channel);
			// Waits until the robot's join line shows in the log frame.
			web.GetUntil("log1.aspx", "webircさんが入室しました。");
			return web;
		}

		/// <summary>
		/// Reads the file anew on each call; line is a zero-based index into the 18 lines.
		/// </summary>
		public string Config(int line) => File.ReadAllLines(Path.Combine(WebRoot, "WebIRC.cfg"))[line];

		public void SetConfig(int line, string value)
		{
			string[] lines = File.ReadAllLines(Path.Combine(WebRoot, "WebIRC.cfg"));
			lines[line] = value;
			// Rewrites every line with CR LF, in the same form the constructor wrote.
			File.WriteAllText(Path.Combine(WebRoot, "WebIRC.cfg"), string.Join("\r\n", lines) + "\r\n");
		}

		public void Dispose()
		{
			// Sends SIGTERM to the bash process, waits up to 20 s for it, then removes the copied
			// web root.
			Process.Start("kill", "-TERM " + start.Id).WaitForExit();
			start.WaitForExit(20000);
			Directory.Delete(WebRoot, true);
		}

		private static int FreePort()
		{
			// Port 0 lets the system choose a free port, which is released again before it is
			// returned.
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}
	}

	public class Web
	{
		private readonly HttpClient http;
		/// <summary>
		/// The body of the last Get or Post; PostBack takes its hidden fields from here.
		/// </summary>
		private string last = "";

		public Web(string baseUrl)
		{
			// The cookie container carries the session across requests; each request may take up
			// to 60 s.
			http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(baseUrl), Timeout = TimeSpan.FromSeconds(60) };
		}

		/// <summary>
		/// GetStringAsync throws on a non-success status, which the fixture's start-up loop relies
		/// on catching.
		/// </summary>
		public string Get(string page) => last = http.GetStringAsync(page).Result;

		// Reads the page again until it holds the text, for at most 30 seconds: every 1.5 seconds, as each read of
		// log1.aspx queues an empty line that the robot takes a second to pass.
		public string GetUntil(string page, string text)
		{
			for (int i = 0; ; i++)
			{
				string got = Get(page);
				// The 21st read, after 20 waits of 1.5 s (30 s), is returned even without the
				// text, so the caller's assert shows what was there.
				if (got.Contains(text) || i == 20) return got;
				Thread.Sleep(1500);
			}
		}

		public string Post(string page, params (string, string)[] fields)
		{
			var content = new FormUrlEncodedContent(Array.ConvertAll(fields, f => new KeyValuePair<string, string>(f.Item1, f.Item2)));
			// Unlike Get, this returns the body of any response, whatever its status.
			return last = http.PostAsync(page, content).Result.Content.ReadAsStringAsync().Result;
		}

		// A postback from the page last read: its __VIEWSTATE and __EVENTVALIDATION, the button's name, and the fields.
		public string PostBack(string page, string button, params (string, string)[] fields)
		{
			// ASP.NET Web Forms chooses the clicked button by the name posted, so any value will
			// do.
			var all = new List<(string, string)> { (button, "x") };
			foreach (string hidden in new[] { "__VIEWSTATE", "__EVENTVALIDATION" })
			{
				// Hidden values are HTML-encoded in the attribute, so they are decoded before
				// posting; a field the page lacks is left out.
				Match m = Regex.Match(last, "id=\"" + hidden + "\" value=\"([^\"]*)\"");
				if (m.Success) all.Add((hidden, WebUtility.HtmlDecode(m.Groups[1].Value)));
			}
			// The caller's fields come after the button and hidden fields.
			all.AddRange(fields);
			return Post(page, all.ToArray());
		}
	}

	public class Irc : IDisposable
	{
		private readonly TcpClient tcp;
		private readonly NetworkStream stream;
		/// <summary>
		/// Code page 50220 is used both ways, the same as the config's Enc line.
		/// </summary>
		private readonly Encoding enc = Encoding.GetEncoding(50220);
		/// <summary>
		/// Text after the last CR LF of a read, kept until a later read completes the line.
		/// </summary>
		private string pending = "";
		/// <summary>
		/// Every line received is kept here until a test clears it.
		/// </summary>
		public readonly List<string> Lines = new List<string>();

		public Irc(int port, string nick, string channel)
		{
			tcp = new TcpClient("127.0.0.1", port);
			stream = tcp.GetStream();
			// The three commands go out in one write; 366 ends the NAMES reply to JOIN, so the
			// client is in the channel when the constructor returns.
			Send("NICK " + nick + "\r\nUSER " + nick + " 0 * :" + nick + "\r\nJOIN " + channel);
			WaitFor(" 366 ");
		}

		public void Send(string lines) => stream.Write(enc.GetBytes(lines + "\r\n"));

		// Waits, at most 30 seconds, for a line that contains every one of the parts; returns it.
		public string WaitFor(params string[] parts)
		{
			DateTime end = DateTime.Now.AddSeconds(30);
			while (true)
			{
				// Lines already received are checked first, so a line read during an earlier wait
				// also satisfies a later one unless Lines was cleared.
				string found = Lines.Find(l => Array.TrueForAll(parts, l.Contains));
				if (found != null) return found;
				if (DateTime.Now > end) throw new TimeoutException("no IRC line with " + string.Join(" ", parts) + " in:\n" + string.Join("\n", Lines));
				// A 1-second read timeout brings the loop back to check the deadline; the
				// timeout's IOException just restarts it.
				stream.ReadTimeout = 1000;
				byte[] buf = new byte[4096];
				int n;
				try { n = stream.Read(buf, 0, buf.Length); } catch (IOException) { continue; }
				if (n == 0) throw new IOException("IRC connection closed");
				pending += enc.GetString(buf, 0, n);
				int eol;
				while ((eol = pending.IndexOf("\r\n")) >= 0)
				{
					string line = pending.Substring(0, eol);
					pending = pending.Substring(eol + 2);
					// Answers PING on the fly: "PING :x" gives "PONG :x", because Substring(4)
					// keeps " :x".
					if (line.StartsWith("PING")) Send("PONG" + line.Substring(4));
					Lines.Add(line);
				}
			}
		}

		public void Dispose() => tcp.Dispose();
	}
}
