/*
 * Checks the track-and-trace and invoice jobs against the sample rows. It covers the detail calls
 * and their log entries, quick searches by number list, and advanced searches by party, date
 * range, province and status. It also covers their error replies and the invoice report. Requests
 * are built as XML text and sent through the search classes, and replies are read with the Reply
 * helpers.
 */
using Xunit;

namespace EldaTec.Tests
{
	// track-and-trace and invoice jobs, on the rows of db/sample.sql: alice sees customers 1001
	// and 1002, pro bill 5004 and statement 9003 belong to bob's customer 2001
	public class ShipmentJobTests
	{
		/// <summary>
		/// Wraps children as the content of root, inside one outer element. For example, root "tnt"
		/// and children "&lt;SearchType&gt;Quick&lt;/SearchType&gt;" give the tnt element holding
		/// that one tag.
		/// </summary>
		internal static string Request(string root, string children)
		{
			return "<minovio><" + root + ">" + children + "</" + root + "></minovio>";
		}

		/// <summary>
		/// Tnt uses the constructor with a password and Inv the one without, so both constructor
		/// forms are exercised.
		/// </summary>
		static string Tnt(string children)
		{
			return new SearchTnt("alice", "alice-pw", Request("tnt", children), "1").GetData();
		}

		static string Inv(string children)
		{
			return new SearchInvoice("alice", Request("inv", children), "1").GetData();
		}

		/// <summary>
		/// NOVEMBER spans one calendar month, a range the date checks accept. ALL_PARTIES leaves
		/// the customer list empty and sets all three party flags to Y.
		/// </summary>
		const string NOVEMBER = "<BeginDate>20261101</BeginDate><EndDate>20261130</EndDate>";
		const string ALL_PARTIES = "<CustomerList></CustomerList><ShipCust>Y</ShipCust><ConsCust>Y</ConsCust><BillCust>Y</BillCust>";

		[Fact]
		public void TntDetailAnswersTheHistoryAndLogsTheCall()
		{
			// The test counts log rows before and after the call and expects exactly one more,
			// because earlier runs change the total.
			long logged = Db.Logged(Comm.METHOD_TNT);
			string reply = new GetTntDetail().GetData("alice", "5001", "CLK", "1");
			Assert.Equal(new[] { "Picked up", "Arrived at terminal", "Delivered" }, Reply.Values(reply, "Table", "description"));
			Assert.Equal(logged + 1, Db.Logged(Comm.METHOD_TNT));
		}

		[Fact]
		public void InvDetailAnswersTheChargesAndLogsTheCall()
		{
			long logged = Db.Logged(Comm.METHOD_INV_DTL);
			string reply = new GetInvDetail().GetData("alice", "5001", "CLK", "1");
			// The charges are compared in the order the reply lists them.
			Assert.Equal(new[] { "200.00", "30.00", "20.00" }, Reply.Values(reply, "Table", "charge"));
			Assert.Equal(logged + 1, Db.Logged(Comm.METHOD_INV_DTL));
		}

		[Fact]
		public void QuickTntSearchFindsTheUsersProBills()
		{
			// Pro bill 5004 belongs to another user's customer, so only two of the three numbers
			// come back.
			string reply = Tnt("<SearchType>Quick</SearchType><SearchBy>ProBill</SearchBy><NumberList>5001,5003,5004</NumberList>");
			Assert.Equal(new[] { "5001", "5003" }, Reply.Values(reply, "SearchTnt", "pro_bill"));
		}

		[Fact]
		public void QuickTntSearchByPoOrBolFindsEachNumbersProBills()
		{
			string reply = Tnt("<SearchType>Quick</SearchType><SearchBy>PO</SearchBy><NumberList>4501,4502</NumberList>");
			// Each PO number yields its own pro bill, so two POs give two pro bills.
			Assert.Equal(new[] { "5001", "5003" }, Reply.Values(reply, "SearchTnt", "pro_bill"));
			reply = Tnt("<SearchType>Quick</SearchType><SearchBy>BOL</SearchBy><NumberList>8802</NumberList>");
			Assert.Equal(new[] { "5002" }, Reply.Values(reply, "SearchTnt", "pro_bill"));
		}

		[Fact]
		public void AdvancedTntSearchFiltersByPartyDateProvinceAndStatus()
		{
			string reply = Tnt("<SearchType>Advanced</SearchType>" + ALL_PARTIES + NOVEMBER + "<StatusType1>All</StatusType1>");
			Assert.Equal(new[] { "5001", "5002", "5003" }, Reply.Values(reply, "SearchTnt", "pro_bill"));
			// This narrows the search to one customer, as bill-to party only, with one origin
			// province and delivered status only, which leaves one pro bill.
			reply = Tnt("<SearchType>Advanced</SearchType><CustomerList>1001</CustomerList><ShipCust>N</ShipCust><ConsCust>N</ConsCust><BillCust>Y</BillCust>"
				+ NOVEMBER + "<FromProv>ON</FromProv><StatusType1>Delivered</StatusType1>");
			Assert.Equal(new[] { "5001" }, Reply.Values(reply, "SearchTnt", "pro_bill"));
		}

		[Theory]
		[InlineData("<BeginDate>20261001</BeginDate><EndDate>20261101</EndDate><StatusType1>All</StatusType1>", Comm.MSG_DAY_MORE_30)]
		[InlineData("<BeginDate>20261130</BeginDate><EndDate>20261101</EndDate><StatusType1>All</StatusType1>", Comm.MSG_DAY_LESS_0)]
		[InlineData("<BeginDate>2026-11-01</BeginDate><EndDate>20261130</EndDate><StatusType1>All</StatusType1>", null)]
		[InlineData(NOVEMBER + "<StatusType1>Lost</StatusType1>", Comm.MSG_STATUS_ERR)]
		[InlineData(NOVEMBER + "<StatusType1>All</StatusType1><Sort>1</Sort>", "Unknown Tag!")]
		public void AdvancedTntSearchRefusesWrongInput(string children, string message)
		{
			// The cases are a range that is too long, an end before the begin, a date not written
			// as digits only, an unknown status and an unexpected tag. A null message checks only
			// that the reply is an error, for the one case whose message the test does not fix.
			string error = Reply.Error(Tnt("<SearchType>Advanced</SearchType>" + ALL_PARTIES + children));
			if (message != null) Assert.Equal(message, error);
		}

		[Fact]
		public void QuickSearchRefusesAWrongSearchBy()
		{
			// Invoice is not a quick-search key for track-and-trace, and ProBill is not one for
			// invoices.
			Assert.Equal(Comm.MSG_SEARCH_BY_ERR, Reply.Error(Tnt("<SearchType>Quick</SearchType><SearchBy>Invoice</SearchBy><NumberList>5001</NumberList>")));
			Assert.Equal(Comm.MSG_SEARCH_BY_ERR, Reply.Error(Inv("<SearchType>Quick</SearchType><SearchBy>ProBill</SearchBy><NumberList>9001</NumberList>")));
		}

		[Fact]
		public void InvoiceSearchFindsTheUsersInvoices()
		{
			// Statement 9003 belongs to another user's customer, so both invoices come from the
			// statement this user may see. In the second search only 7002 of the three numbers is
			// returned.
			Assert.Equal(new[] { "7001", "7002" }, Reply.Values(Inv("<SearchType>Quick</SearchType><SearchBy>Stmnt</SearchBy><NumberList>9001,9003</NumberList>"), "SearchInvoice", "invoice_no"));
			Assert.Equal(new[] { "7002" }, Reply.Values(Inv("<SearchType>Quick</SearchType><SearchBy>Invoice</SearchBy><NumberList>7002,7003,7004</NumberList>"), "SearchInvoice", "invoice_no"));
			string advanced = "<SearchType>Advanced</SearchType><CustomerList></CustomerList>" + NOVEMBER + "<StatusType1>Shipment</StatusType1>";
			Assert.Equal(new[] { "7001", "7002" }, Reply.Values(Inv(advanced + "<StatusType2>All</StatusType2>"), "SearchInvoice", "invoice_no"));
			// Open narrows the All result to one invoice, and Closed is not an accepted status.
			Assert.Equal(new[] { "7002" }, Reply.Values(Inv(advanced + "<StatusType2>Open</StatusType2>"), "SearchInvoice", "invoice_no"));
			Assert.Equal(Comm.MSG_STATUS_ERR, Reply.Error(Inv(advanced + "<StatusType2>Closed</StatusType2>")));
		}

		[Fact]
		public void InvoiceReportTotalsTheUsersStatements()
		{
			// The report's quick search has no SearchBy. Its numbers are statements, and the reply
			// lists the bill-to codes of the user's customers.
			string reply = new ReportInvoice("alice", "alice-pw", Request("inv", "<SearchType>Quick</SearchType><NumberList>9001,9003</NumberList>"), "1").GetData();
			Assert.Equal(new[] { "1001", "1002" }, Reply.Values(reply, "ReportInvoice", "billto_code"));
			reply = new ReportInvoice("alice", Request("inv", "<SearchType>Advanced</SearchType><CustomerList></CustomerList>" + NOVEMBER + "<StatusType1>Open</StatusType1>"), "1").GetData();
			// The advanced report with Open status gives one row, and the test checks its balance.
			Assert.Equal(new[] { "180.00" }, Reply.Values(reply, "ReportInvoice", "balance"));
		}
	}
}
