/*
 * Tests the create-trading-accounts page: which applications it lists, the Next step with its UCC
 * column, UCC suggestion and typed UCC, and creating contacts for ticked rows. NewApplication
 * inserts a Master_KYCMain row directly with one to three approvals and optionally a contact.
 * Tests then drive grid callbacks with the hidden store and selected-keys fields built by Ticked,
 * and check the replies and database rows. Two tests change the UCC-pattern global setting and
 * restore it in finally, so the change shows to anything reading that setting until then.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace KRA.Tests
{
    /// <summary>The create-trading-accounts page lists approved applications and makes their accounts.</summary>
    public class TradingAccountTests
    {
        const string Page = "/KRA/KraCreateTradinAcc.aspx";

        /// <summary>An application of today approved three times (unless told otherwise); returns its id.</summary>
        static int NewApplication(string name, int approvals = 3, string contactId = null)
        {
            // "T" plus 9 uppercased hex characters, unique per call; also used in the doc number
            // "TF" plus PAN.
            string pan = "T" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpper();
            // AuthUser1 is always set, AuthUser2 when approvals is 2 or more and AuthUser3 when 3
            // or more, so approvals 2 leaves AuthUser3 null; a null contactId is sent as DBNull.
            return Convert.ToInt32(Site.Sql(
                "insert into Master_KYCMain (KYCMain_ClientType, KYCMain_CompanyID, KYCMain_BranchID, KYCMain_DocNo, KYCMain_FirstName, KYCMain_LastName, KYCMain_PAN," +
                " KYCMain_AuthUser1, KYCMain_AuthDateTime1, KYCMain_AuthUser2, KYCMain_AuthDateTime2, KYCMain_AuthUser3, KYCMain_AuthDateTime3, KYCMain_ContactID)" +
                " values ('I', 'COR0000001', 1, @p0, @p1, 'Trader', @p2, 1, now(), case when @p3 >= 2 then 2 end, now(), case when @p3 >= 3 then 3 end, now(), @p4) returning KYCMain_ID",
                "TF" + pan, name, pan, approvals, (object)contactId ?? DBNull.Value));
        }

        static string Unique(string prefix) { return prefix + Guid.NewGuid().ToString("N").Substring(0, 8); }

        /// <summary>
        /// hdnstore is "" before Next and "next" after, as these tests send it; the keys field is a
        /// JSON array of the ids as strings, e.g. 5 and 6 give ["5","6"].
        /// </summary>
        static Dictionary<string, string> Ticked(string hdnstore, params int[] ids)
        {
            return new Dictionary<string, string> { { "hdnstore", hdnstore }, { "GvAuthRecord$DXK", "[\"" + string.Join("\",\"", ids) + "\"]" } };
        }

        /// <summary>
        /// Picks the UCC-pattern setting row of segment 998, the row the setting tests change.
        /// </summary>
        const string Where = " where GlobalSettings_SegmentID = 998 and GlobalSettings_Name = 'GS_UCCPATTERN'";

        [Fact]
        public void ListsApprovedApplicationsWithoutAccount()
        {
            string name = Unique("Lst");
            // ready has three approvals and no contact, twice only two, done already a contact;
            // only ready may be listed.
            int ready = NewApplication(name), twice = NewApplication(name, 2), done = NewApplication(name, 3, "CLX" + ready);
            var site = new Site();
            // The page opens with its date range on the database date.
            string today = ((DateTime)Site.Sql("select now()::timestamp")).ToString("dd-MM-yyyy");
            // The expected date comes from the database clock, not the test machine's.
            Assert.Contains("name=\"dtDate\" value=\"" + today + "\"", site.Open(Page));
            // "C|s" turns on the filter row, whose reply holds the DXF5 filter input.
            string reply = site.Callback("GvAuthRecord", "C|s");
            Assert.Contains("$DXF5", reply);
            // The browser keeps the grid's state from the reply (filter row on).
            site.Fields["GvAuthRecord$DXS"] = Regex.Match(reply, "name=\"GvAuthRecord\\$DXS\" value=\"([^\"]*)\"").Groups[1].Value;
            // Show filters column 5 by the shared name.
            reply = site.Callback("GvAuthRecord", "C|Show", new Dictionary<string, string> { { "GvAuthRecord$DXF5", name } });
            Assert.Contains("data-key=\"" + ready + "\"", reply);
            Assert.DoesNotContain("data-key=\"" + twice + "\"", reply);
            Assert.DoesNotContain("data-key=\"" + done + "\"", reply);
            // All removes the filter row.
            reply = site.Callback("GvAuthRecord", "C|All");
            Assert.DoesNotContain("$DXF5", reply);

            // A 1991 range has no applications: "L" answers cpEmpty "nullvalue", and with
            // CmbRecordChoser "A" the "A" callback answers cpEmptyoth.
            var past = new Dictionary<string, string> { { "dtDate", "01-01-1991" }, { "dtToDate", "01-01-1991" } };
            Assert.Contains("\"cpEmpty\":\"nullvalue\"", site.Callback("GvAuthRecord", "C|L", past));
            past["CmbRecordChoser"] = "A";
            Assert.Contains("\"cpEmptyoth\":\"nullvalue\"", site.Callback("GvAuthRecord", "C|A", past));
        }

        [Fact]
        public void NextSuggestTypeAndCreate()
        {
            int a = NewApplication(Unique("Nxa")), b = NewApplication(Unique("Nxb"));
            var site = new Site();
            site.Open(Page);
            // Both ticked rows come back with a UCC column and no Branch column.
            string reply = site.Callback("GvAuthRecord", "C|Next", Ticked("", a, b));
            Assert.Contains("data-key=\"" + a + "\"", reply);
            Assert.Contains("data-key=\"" + b + "\"", reply);
            Assert.Contains("<th>UCC</th>", reply);
            Assert.DoesNotContain("<th>Branch</th>", reply);
            // The seeded narration is Auto: the system's UCC is shown, none is typed by hand.
            Assert.Contains("<th>System UCC</th>", reply);
            Assert.DoesNotContain("<th>Enter UCC</th>", reply);

            // The system suggestion is KL followed by digits.
            Assert.Matches("\"cpSystemucc\":\"Systemucc~KL[0-9]+\"", site.Callback("CbpSuggestdocument", "Systemucc~" + a));
            string typed = Unique("KT");
            // Generated stores the typed UCC for a and answers "Succ~".
            Assert.Contains("Succ~", site.Callback("CbpSuggestdocument", "Generated~" + typed + "~" + a, Ticked("next", a, b)));

            // Creating gives a a contact with the typed UCC and an exchange row of the same code,
            // and b a system UCC starting with KL.
            site.Callback("GvAuthRecord", "C|create", Ticked("next", a, b));
            Assert.Equal(typed, Site.Sql("select c.cnt_ucc from Master_KYCMain k join tbl_master_contact c on c.cnt_internalId = k.KYCMain_ContactID" +
                " join tbl_master_contactExchange x on x.crg_cntid = c.cnt_internalId and x.crg_tcode = c.cnt_ucc where k.KYCMain_ID = @p0", a));
            Assert.StartsWith("KL", (string)Site.Sql("select cnt_ucc from tbl_master_contact where cnt_kycMainId = @p0", b));
            // With contacts made, neither row is listed any more.
            reply = site.Callback("GvAuthRecord", "C|back", Ticked(""));
            Assert.DoesNotContain("data-key=\"" + a + "\"", reply);
            Assert.DoesNotContain("data-key=\"" + b + "\"", reply);
        }

        [Fact]
        public void CreateSkipsRowsDeselectedAfterNext()
        {
            int keep = NewApplication(Unique("Dsa")), drop = NewApplication(Unique("Dsb"));
            var site = new Site();
            site.Open(Page);
            // drop is ticked at Next but not at create, so only keep gets a contact; drop keeps a
            // null ContactID and no contact points to it.
            site.Callback("GvAuthRecord", "C|Next", Ticked("", keep, drop));
            site.Callback("GvAuthRecord", "C|create", Ticked("next", keep));
            Assert.Equal(Site.Sql("select cnt_internalId from tbl_master_contact where cnt_kycMainId = @p0", keep), Site.Sql("select KYCMain_ContactID from Master_KYCMain where KYCMain_ID = @p0", keep));
            Assert.Equal(DBNull.Value, Site.Sql("select KYCMain_ContactID from Master_KYCMain where KYCMain_ID = @p0", drop));
            Assert.Equal(0L, Site.Sql("select count(*) from tbl_master_contact where cnt_kycMainId = @p0", drop));
        }

        [Fact]
        public void TypedUccInUseIsRefused()
        {
            int id = NewApplication(Unique("Dup"));
            var site = new Site();
            site.Open(Page);
            // RM0001 is a seeded client's UCC.
            Assert.Contains("This UCC has already used for others~RM0001", site.Callback("CbpSuggestdocument", "Generated~RM0001~" + id));
            Assert.Equal(DBNull.Value, Site.Sql("select KYCMain_UCC from Master_KYCMain where KYCMain_ID = @p0", id));
        }

        [Fact]
        public void ManualNarrationAsksForTheUccOfEachRow()
        {
            int id = NewApplication(Unique("Nar"));
            // finally puts Auto back even when an assert fails.
            Site.Sql("update config_Globalsettings set GlobalSettings_DefaultNarration = 'Manual'" + Where);
            try
            {
                var site = new Site();
                site.Open(Page);
                // Manual narration shows an Enter UCC column and a popup call keyed by each row's
                // id.
                string reply = site.Callback("GvAuthRecord", "C|Next", Ticked("", id));
                Assert.Contains("<th>Enter UCC</th>", reply);
                Assert.DoesNotContain("<th>System UCC</th>", reply);
                Assert.Contains("openpopupgrid(&#39;" + id + "&#39;)", reply);
            }
            finally
            {
                Site.Sql("update config_Globalsettings set GlobalSettings_DefaultNarration = 'Auto'" + Where);
            }
        }

        [Fact]
        public void WithoutUccPatternThePageSaysSo()
        {
            var site = new Site();
            string html;
            // Renaming the setting row hides it; it is renamed back before the asserts run.
            Site.Sql("update config_Globalsettings set GlobalSettings_Name = 'GS_UCCPATTERN_OFF'" + Where);
            try { html = site.Open(Page); }
            finally { Site.Sql("update config_Globalsettings set GlobalSettings_Name = 'GS_UCCPATTERN' where GlobalSettings_Name = 'GS_UCCPATTERN_OFF'"); }
            // Without a UCC pattern the page emits a callpage script instead of PageLoad.
            Assert.Contains("<script>callpage();</script>", html);
            Assert.DoesNotContain("PageLoad();", html);
        }
    }
}
