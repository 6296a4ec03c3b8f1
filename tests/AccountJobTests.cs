/*
 * Checks user lookup, the province list and customer codes against the sample rows. Each call is
 * run in both the password form and the no-password form where it has both. It also checks the
 * error replies for a wrong password, an account without customer codes and a bad output type.
 */
using System.Linq;
using Xunit;

namespace EldaTec.Tests
{
	// user info, provinces and customer codes, on the rows of db/sample.sql
	public class AccountJobTests
	{
		[Fact]
		public void UserInfoAnswersTheUsersRowForTheRightPasswordOnly()
		{
			var row = Reply.Rows(new UserObj().GetUserInfo("alice", "alice-pw", "1"), "UserInfo").Single();
			Assert.Equal("U1", row.Element("g_user_id").Value);
			Assert.Equal("C100", row.Element("company_id").Value);
			Assert.Equal(Comm.MSG_INCORRECT_ACCOUNT, Reply.Error(new UserObj().GetUserInfo("alice", "wrong", "1")));
		}

		[Fact]
		public void ProvincesComeInCountryOrderInBothForms()
		{
			foreach (string reply in new[] { new GetProvinces().GetData("alice", "alice-pw", "1"), new GetProvinces().GetData("alice", "1") })
			{
				var codes = Reply.Values(reply, "Provinces", "prov_code");
				// The first two codes belong to one country and the next two to another. Order
				// within a country isn't fixed, so each pair is sorted before comparing.
				Assert.Equal(new[] { "ON", "QC" }, codes.Take(2).OrderBy(c => c));
				Assert.Equal(new[] { "MI", "NY" }, codes.Skip(2).OrderBy(c => c));
			}
			Assert.Equal(Comm.MSG_INCORRECT_ACCOUNT, Reply.Error(new GetProvinces().GetData("alice", "wrong", "1")));
		}

		[Fact]
		public void CustomersAreTheUsersCodesInBothForms()
		{
			Assert.Equal(new[] { "1001", "1002" }, Reply.Values(new GetCustomers().GetData("alice", "alice-pw", "1"), "Customers", "cust_code"));
			Assert.Equal(new[] { "1001", "1002" }, Reply.Values(new GetCustomers().GetData("alice", "1"), "Customers", "cust_code"));
			// An account with no customer codes gets the no-data error, not an empty list.
			Assert.Equal(Comm.MSG_NO_DATA, Reply.Error(new GetCustomers().GetData("carol", "1")));
		}

		[Fact]
		public void OutputTypeOtherThanZeroToThreeIsRefused()
		{
			// Four is the first value past the accepted range of zero to three.
			Assert.Equal(Comm.MSG_OUT_DATA_TYPE_ERR, Reply.Error(new GetCustomers().GetData("alice", "4")));
			// Reply.Error itself asserts that the result is ERROR, so this line needs no Assert.
			Reply.Error(new GetCustomers().GetData("alice", "x")); // not a number: Convert's own message
		}
	}
}
