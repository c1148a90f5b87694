/*
 * Drives the KRA authorization page the way a browser would, through a Site that signs in and
 * posts the GvAuthRecord grid's callbacks. Each test inserts its own applications whose numbers
 * begin with a fresh tag. It opens the page as a user and types that tag into the Application No
 * filter, so records of other tests and runs stay out of the rows it checks. Results are read from
 * the reply HTML and from the grid's client properties (cpmsgshow, cpEmpty, cpEmptyoth). The
 * approvers stored in KYCMain_AuthUser1..3 are read back straight from the database. The tests
 * cover listing, once-per-user approval, completion at the third approval, the partner popup and
 * the record-type filter.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace KRA.Tests
{
    /// <summary>The authorization page (Kra_KraAuthentication, procedure KraAuthentication), and the
    /// rules they rest on: once per user, completion at the third approval, the record-type filter.</summary>
    public class AuthTests
    {
        const string Page = "/KRA/KraAuthentication.aspx";

        /// <summary>A new application of today in a company of the three users; returns its id.</summary>
        static int Add(string appNo, string clientType)
        {
            // The arguments fill @p0..@p2 in order: the client type, the doc number "F"+appNo and
            // appNo. localtimestamp dates the record today, so the page's default date range,
            // which starts on the database date, includes it.
            return Convert.ToInt32(Site.Sql("insert into Master_KYCMain(KYCMain_ClientType, KYCMain_CompanyID, KYCMain_DocNo, KYCMain_ApplicationNo, " +
                "KYCMain_FirstName, KYCMain_PAN, KYCMain_CreateDateTime) values (@p0, 'COR0000001', @p1, @p2, 'Auth Test', 'AUTHT1234K', localtimestamp) returning KYCMain_ID",
                clientType, "F" + appNo, appNo));
        }

        /// <summary>
        /// This gives "AT" plus the first 10 hex digits of a new GUID, such as "AT3f9a1c0b2d". A
        /// tag is unique per test, so the filter matches only that test's records.
        /// </summary>
        static string Tag() { return "AT" + Guid.NewGuid().ToString("N").Substring(0, 10); }

        /// <summary>Performs the grid's callback (GvAuthRecord.PerformCallback) and keeps the grid's new state, as the browser does.</summary>
        static string Grid(Site site, string param, Dictionary<string, string> values = null)
        {
            string html = site.Callback("GvAuthRecord", "C|" + param, values);
            // When a reply has no GvAuthRecord$DXS field, the state already held in Fields stays
            // and is sent again with the next callback.
            var m = Regex.Match(html, "name=\"GvAuthRecord\\$DXS\" value=\"([^\"]*)\"");
            if (m.Success) site.Fields["GvAuthRecord$DXS"] = m.Groups[1].Value;
            return html;
        }

        /// <summary>Signs in, opens the page, turns the filter row on and types the tag into the Application No filter,
        /// so that the user's list holds only this test's records.</summary>
        static Site Open(string login, string tag)
        {
            var site = new Site(login);
            site.Open(Page);
            Grid(site, "s");
            // Fields are posted with the next callback, so the filter takes effect from the first
            // Show.
            site.Fields["GvAuthRecord$DXF3"] = tag;
            return site;
        }

        static string Show(Site site, string type = "L")
        {
            // The combo box is posted as L, U or A, and the callback argument is "Show" for L and
            // the letter itself otherwise.
            site.Fields["CmbRecordChoser"] = type;
            return Grid(site, type == "L" ? "Show" : type);
        }

        static string Authorize(Site site, params int[] ids)
        {
            // The selected keys are sent as a JSON array of quoted ids, so ids 5 and 7 give
            // ["5","7"] in GvAuthRecord$DXK.
            var keys = "[" + string.Join(",", Array.ConvertAll(ids, i => "\"" + i + "\"")) + "]";
            return Grid(site, "Update", new Dictionary<string, string> { { "GvAuthRecord$DXK", keys } });
        }

        static string Row(string html, int id)
        {
            // The non-greedy match takes the first row whose data-key equals the id, up to its
            // closing tr. A null result is what the tests use to show that a record is not listed.
            var m = Regex.Match(html, "<tr[^>]*data-key=\"" + id + "\"[^>]*>.*?</tr>", RegexOptions.Singleline);
            return m.Success ? System.Net.WebUtility.HtmlDecode(m.Value) : null;
        }

        static bool HasCheckBox(string html, int id) { return Row(html, id).Contains("type=\"checkbox\""); }

        static string Users(int id)
        {
            // concat_ws skips nulls, so a record no one has approved gives "" and one approved
            // only by user id 1 gives "1".
            return Convert.ToString(Site.Sql("select concat_ws(',', KYCMain_AuthUser1, KYCMain_AuthUser2, KYCMain_AuthUser3) from Master_KYCMain where KYCMain_ID = @p0", id));
        }

        [Fact]
        public void ShowListsTheRangeWithFilterRowAndEmptyNotice()
        {
            string tag = Tag();
            int a = Add(tag + "-1", "I"), b = Add(tag + "-2", "I");
            var site = new Site();
            // The page opens with its date range on the database date.
            string today = ((DateTime)Site.Sql("select now()::timestamp")).ToString("dd-MM-yyyy");
            Assert.Contains("name=\"dtDate\" value=\"" + today + "\"", site.Open(Page));
            string html = Grid(site, "s");
            Assert.Contains("dxgvFilterRow", html);
            site.Fields["GvAuthRecord$DXF3"] = tag;
            html = Show(site);
            Assert.Contains(tag + "-1", html);
            Assert.True(HasCheckBox(html, a) && HasCheckBox(html, b));
            // Exactly two data rows appear because the tag filter leaves only this test's two
            // records.
            Assert.Equal(2, Regex.Matches(html, "class=\"dxgvDataRow\"").Count);
            Assert.DoesNotContain("\"cpEmpty\":\"nullvalue\"", html);

            // "All" turns the filter row off again.
            html = Grid(site, "All");
            Assert.DoesNotContain("dxgvFilterRow", html);

            // No record falls in a 1990 range, so the reply carries the cpEmpty marker and the
            // grid's empty text.
            html = Grid(site, "Show", new Dictionary<string, string> { { "dtDate", "01-01-1990" }, { "dtToDate", "02-01-1990" } });
            Assert.Contains("\"cpEmpty\":\"nullvalue\"", html);
            Assert.Contains("No data to display", html);
        }

        [Fact]
        public void AuthorizeMakesTheUserNextApproverAndHidesTheirCheckBoxes()
        {
            string tag = Tag();
            int a = Add(tag + "-1", "I"), b = Add(tag + "-2", "I"), c = Add(tag + "-3", "I");
            var site = Open("admin", tag);
            Assert.True(HasCheckBox(Show(site), a));

            string reply = Authorize(site, a, b);
            Assert.Contains("\"cpmsgshow\":\"2 record(s) authorized successfully.\"", reply);
            // Admin's approval is stored as user id 1 in the first approver column, while c, which
            // was not selected, stays without approvers.
            Assert.Equal("1", Users(a));
            Assert.Equal("1", Users(b));
            Assert.Equal("", Users(c));

            string html = Show(site);
            Assert.False(HasCheckBox(html, a));
            Assert.False(HasCheckBox(html, b));
            Assert.True(HasCheckBox(html, c));
            // Once a user has approved, the row shows the once-only notice in place of the check
            // box and names the approver, here Administrator.
            Assert.Contains("You Can Authorize Only Once.", Row(html, a));
            Assert.Contains("Administrator", Row(html, b));
        }

        [Fact]
        public void PartnerCellOpensThePopupWithTheRelatedPersons()
        {
            string tag = Tag();
            int n = Add(tag + "-N", "N"), i = Add(tag + "-I", "I");
            foreach (var name in new[] { tag + " Ravi", tag + " Mina" })
                Site.Sql("insert into Master_KYCDetail(KYCDetail_MainID, KYCDetail_Name, KYCDetail_RPersonMiddleName, KYCDetail_RPersonLastName, KYCDetail_PAN) values (@p0, @p1, 'K', 'Das', 'PRTNR1234P')", n, name);
            var site = Open("admin", tag);
            string html = Show(site);
            Assert.Contains("openpopupgrid('" + n + "')", Row(html, n));
            Assert.DoesNotContain("openpopupgrid", Row(html, i));

            // The popup grid's callback takes the record id, and each related person appears as
            // name, middle name and last name joined by spaces.
            string popup = site.Callback("gridpartner", "C|" + n);
            Assert.Contains(tag + " Ravi K Das", popup);
            Assert.Contains(tag + " Mina K Das", popup);
            Assert.Contains("\"cpopencontrol\":\"open\"", popup);
        }

        [Fact]
        public void EachUserAuthorizesARecordOnlyOnce()
        {
            string tag = Tag();
            int a = Add(tag + "-1", "I");
            var admin = Open("admin", tag);
            Authorize(admin, a);
            // A second approval by the same user authorizes nothing and leaves the approver
            // columns unchanged.
            string reply = Authorize(admin, a);
            Assert.Contains("No record authorized", reply);
            Assert.Equal("1", Users(a));

            var user2 = Open("user2", tag);
            // The same record is still open to another user, whose id goes into the next free
            // column, giving "1,2".
            Assert.True(HasCheckBox(Show(user2), a));
            Assert.Contains("1 record(s) authorized", Authorize(user2, a));
            Assert.Equal("1,2", Users(a));
        }

        [Fact]
        public void TheThirdApprovalCompletesTheRecord()
        {
            string tag = Tag();
            int a = Add(tag + "-1", "I"), full = Add(tag + "-2", "I");
            Authorize(Open("admin", tag), a);
            Authorize(Open("user2", tag), a);
            var user3 = Open("user3", tag);
            // As seen by the third approver, a record with two approvals is shown in red.
            Assert.Contains("color:Red", Row(Show(user3), a));
            Assert.Contains("completed (three authorizations)", Authorize(user3, a));
            Assert.Equal("1,2,3", Users(a));
            // "U" lists authorized records, where a completed one shows Authorized in green with
            // the success icon.
            string html = Show(user3, "U");
            Assert.Contains("Authorized", Row(html, a));
            Assert.Contains("color:Green", Row(html, a));
            Assert.Contains("success_16.png", Row(html, a));

            // Nothing pending: no check box even for a user who is not among the approvers, and no fourth approval.
            Site.Sql("update Master_KYCMain set KYCMain_AuthUser1 = 2, KYCMain_AuthUser2 = 3, KYCMain_AuthUser3 = 99 where KYCMain_ID = @p0", full);
            var admin = Open("admin", tag);
            Assert.False(HasCheckBox(Show(admin, "A"), full));
            Assert.Contains("No record authorized", Authorize(admin, full));
            Assert.Equal("2,3,99", Users(full));
        }

        [Fact]
        public void RecordTypeFilterListsPendingAuthorizedOrAll()
        {
            string tag = Tag();
            int pending = Add(tag + "-P", "I"), done = Add(tag + "-D", "I");
            // Filling all three approver columns makes this record count as authorized.
            Site.Sql("update Master_KYCMain set KYCMain_AuthUser1 = 1, KYCMain_AuthUser2 = 2, KYCMain_AuthUser3 = 3 where KYCMain_ID = @p0", done);
            var site = Open("admin", tag);
            // L lists pending records, U authorized ones and A both, which the assertions below
            // check pair by pair.
            string l = Show(site, "L"), u = Show(site, "U"), all = Show(site, "A");
            Assert.NotNull(Row(l, pending));
            Assert.Null(Row(l, done));
            Assert.Null(Row(u, pending));
            Assert.NotNull(Row(u, done));
            Assert.NotNull(Row(all, pending));
            Assert.NotNull(Row(all, done));

            // With the authorized type selected, an empty range sets cpEmptyoth instead of
            // cpEmpty.
            var empty = new Dictionary<string, string> { { "dtDate", "01-01-1990" }, { "dtToDate", "02-01-1990" }, { "CmbRecordChoser", "U" } };
            string html = Grid(site, "U", empty);
            Assert.Contains("\"cpEmptyoth\":\"nullvalue\"", html);
            Assert.DoesNotContain("\"cpEmpty\":\"nullvalue\"", html);
        }
    }
}
