using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace EldaTec.Tests
{
	// reads the library's XML replies
	static class Reply
	{
		// the rows named table of an OK reply
		public static List<XElement> Rows(string reply, string table)
		{
			return Parse(reply, "OK").Descendants(table).ToList();
		}

		// the column's values of an OK reply's rows named table
		public static List<string> Values(string reply, string table, string column)
		{
			return Rows(reply, table).Select(r => r.Element(column).Value).ToList();
		}

		// the data of an OK reply
		public static string Data(string reply)
		{
			return Parse(reply, "OK").Descendants("data").Single().Value;
		}

		// the message of an ERROR reply
		public static string Error(string reply)
		{
			return Parse(reply, "ERROR").Descendants("data").Single().Value;
		}

		// the reply, after checking that its result is the one expected
		static XDocument Parse(string reply, string result)
		{
			XDocument doc = XDocument.Parse(reply);
			Assert.True(doc.Descendants("result").Single().Value == result, reply);
			return doc;
		}
	}
}
