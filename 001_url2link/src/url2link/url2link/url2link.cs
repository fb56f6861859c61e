using System;

namespace url2link
{
	public class url2link
	{
		public static string Convert(string str)
		{
			return Convert(str, "_blank");
		}
		public static string Convert(string str, string target)
		{
			int iPos = 0;
			int iNxtChrPos;
			string strURL,insStart,insEnd;
			int iOffset;
			int iPrefix;
			int iLength;

			iPos = str.IndexOf("ttp://", iPos);
			// A marker at index 0 moves to 1 so the substring starting one character earlier stays
			// in range.
			if (iPos == 0) iPos = 1;

			while (iPos != -1)
			{
				iNxtChrPos = str.IndexOf('\n', iPos);
				if (iNxtChrPos == -1) iNxtChrPos = str.Length;

				// Takes text from the character before the marker up to the next newline or the
				// end.
				strURL = str.Substring(iPos-1, iNxtChrPos - iPos + 1);
				iOffset = 1;
				iPrefix = 1;
				if (strURL.StartsWith("t"))
				{
					iPrefix = 2;
					strURL = "h" + strURL;
				}
				else if (strURL.StartsWith("\n"))
				{
					iOffset = 0;
					strURL = "h" + strURL.Substring(1, strURL.Length - 1);
				}
				if (strURL.IndexOf("?", 1) == -1)
				{
					iNxtChrPos = strURL.IndexOf(" ", 1);
					if (iNxtChrPos == -1) iNxtChrPos = strURL.IndexOf("\u3000", 1);
					if (iNxtChrPos == -1) iNxtChrPos = strURL.IndexOf("&nbsp", 1);

					if (iNxtChrPos != -1) strURL = strURL.Substring(0, iNxtChrPos);
				}

				insStart = "<a href='" + QuoteAttribute(strURL) + "' target='" + QuoteAttribute(target) + "'>";
				insEnd = "</a>";

				iLength = (strURL.Length + insStart.Length);
				str = str.Insert(iPos - iOffset, insStart);
				// iLength moves the closing tag past the opening tag and the URL; iPrefix removes
				// the "h" added for a leading "t".
				str = str.Insert(iPos - iPrefix + iLength, insEnd);
				iPos = str.IndexOf("ttp://", iPos + iLength);
			}
			return str;
		}

		private static string QuoteAttribute(string value)
		{
			// Quotes and angle brackets become entities, so the value cannot end the attribute.
			if (value == null) return value;
			return value.Replace("'", "&#39;").Replace("\"", "&quot;").Replace("<", "&lt;").Replace(">", "&gt;");
		}
	}
}
