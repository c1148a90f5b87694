/*
 * Drives the KRA export page through a Site session against a real database. Each test seeds
 * approved applications for a company the constructor creates, opens the page with company, client
 * type and KRA fields set, and issues callbacks whose replies are checked for listed records and
 * for cp values. Cb copies hidden inputs from each reply back into the session fields, so grid
 * state carries from one callback to the next. Export chains Show, Next with ticked keys, and
 * Export with the batch Next proposed, while NextBatch reads the expected batch straight from
 * Trans_ExportFiles. Dispose deletes the seeded detail, main, user-company and company rows in
 * that order.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace KRA.Tests
{
    /// <summary>The export page lists approved applications, exports them in numbered batches, cancels batches.</summary>
    public class ExportTests : IDisposable
    {
        const string Page = "/KRA/Kra_Export.aspx";
        // Each test works on a company of its own (with a KRA intermediary id), so its lists hold only its records.
        readonly string company = "EXT" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();

        public ExportTests()
        {
            // Creates the company with intermediary id 'IN-' plus its code (|| is SQL string
            // concatenation) and links it to the admin user through tbl_trans_userCompany; the
            // Download test expects that id in the exported line, and the intermediary-id test
            // relies on it being present.
            Site.Sql("insert into tbl_master_company (cmp_internalid, cmp_Name, cmp_KRAIntermediaryID) values (@p0, @p0, 'IN-' || @p0);" +
                " insert into tbl_trans_userCompany (ucm_userId, ucm_companyId) select user_id, @p0 from tbl_master_user where user_loginId = 'admin'", company);
        }

        public void Dispose()
        {
            // Detail rows must go first, because they are found through a subquery on the
            // company's main rows, which would return nothing once those rows are deleted.
            Site.Sql("delete from Master_KYCDetail where KYCDetail_MainID in (select KYCMain_ID from Master_KYCMain where KYCMain_CompanyID = @p0);" +
                " delete from Master_KYCMain where KYCMain_CompanyID = @p0; delete from tbl_trans_userCompany where ucm_companyId = @p0;" +
                " delete from tbl_master_company where cmp_internalid = @p0", company);
        }

        /// <summary>An approved (three times) application of today; returns its id and its application number.</summary>
        int Approved(string type, out string appliNo, int persons = 0)
        {
            // The twelve-character number also serves as document number and last name, and its
            // ten characters after "EX" serve as the PAN (@p2), so each seeded record is distinct
            // and can be found as text in a reply.
            appliNo = "EX" + Guid.NewGuid().ToString("N").Substring(0, 10).ToUpper();
            // All three authorization users and times are filled and the application date is
            // localtimestamp, giving an approved record of today; "returning KYCMain_ID" yields
            // the id that Tick sends as a grid key.
            int id = Convert.ToInt32(Site.Sql(
                "insert into Master_KYCMain (KYCMain_ClientType, KYCMain_CompanyID, KYCMain_DocNo, KYCMain_ApplicationNo, KYCMain_ApplicationDate, KYCMain_FirstName," +
                " KYCMain_LastName, KYCMain_PAN, KYCMain_AuthUser1, KYCMain_AuthDateTime1, KYCMain_AuthUser2, KYCMain_AuthDateTime2, KYCMain_AuthUser3, KYCMain_AuthDateTime3)" +
                " values (@p0, @p3, @p1, @p1, localtimestamp, 'Exp', @p1, @p2, 1, now(), 2, now(), 3, now()) returning KYCMain_ID",
                type, appliNo, appliNo.Substring(2, 10), company));
            // Each related person is named appliNo plus "P" and its index with last name Sen, e.g.
            // appliNo + "P0" and "Sen", which the partner popup test looks for.
            for (int i = 0; i < persons; i++)
                Site.Sql("insert into Master_KYCDetail (KYCDetail_MainID, KYCDetail_Name, KYCDetail_RPersonLastName) values (@p0, @p1, 'Sen')", id, appliNo + "P" + i);
            return id;
        }

        /// <summary>The signed-in page on the test's company, the client type and KRA given.</summary>
        Site Open(string type = "I", string kra = "2")
        {
            var site = new Site();
            site.Open(Page);
            // These fields are only posted with later callbacks; the page itself opens before they
            // are chosen.
            site.Fields["ddlcompanytype"] = company;
            site.Fields["ddlClientType"] = type;
            site.Fields["ddlExportType"] = kra;
            return site;
        }

        /// <summary>A callback (fields set first, name=value pairs); the browser keeps the reply's hidden inputs (grid state).</summary>
        static string Cb(Site site, string id, string param, params string[] values)
        {
            // Values come as name/value pairs, with values[0] a field name and values[1] its
            // value, so the count must be even.
            for (int i = 0; i < values.Length; i += 2) site.Fields[values[i]] = values[i + 1];
            string reply = site.Callback(id, param);
            // Takes each hidden input's name and value, with or without an id attribute between
            // them, and HTML-decodes the value, so the next callback posts back the grid state the
            // server just sent.
            foreach (Match m in Regex.Matches(reply, "<input type=\"hidden\" name=\"([^\"]+)\"(?: id=\"[^\"]*\")? value=\"([^\"]*)\""))
                site.Fields[m.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(m.Groups[2].Value);
            return reply;
        }

        /// <summary>
        /// Builds the grid's selected-keys field as a JSON array of strings: ids 5 and 7 give
        /// ["5","7"], while no ids give [""].
        /// </summary>
        static string[] Tick(params int[] ids) { return new[] { "GvAuthRecord$DXK", "[\"" + string.Join("\",\"", ids) + "\"]" }; }

        static string Cp(string reply, string name)
        {
            // The last match wins because a reply, or replies joined as in the empty-export test,
            // can carry a name more than once. A quoted value yields its text, e.g.
            // "cptotaldoc":"3" gives 3, while a bare null or no match gives C# null.
            var m = Regex.Matches(reply, "\"" + name + "\":(?:\"([^\"]*)\"|([^,}]*))").Cast<Match>().LastOrDefault();
            return m == null || m.Groups[2].Value == "null" ? null : m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value;
        }

        static string NextBatch(string kra, int width)
        {
            // Highest batch for segment '1' and type KRA_ plus the name, plus one (1 when none
            // exists), left-padded with zeros: max 41 at width 8 gives 00000042.
            return Site.Sql("select coalesce(max(ExportFiles_BatchNumber), 0) + 1 from Trans_ExportFiles where ExportFiles_Segment = '1' and ExportFiles_Type = @p0",
                "KRA_" + kra).ToString().PadLeft(width, '0');
        }

        /// <summary>Show, tick the records, Next, Export with the batch Next proposed; returns the batch.</summary>
        string Export(Site site, params int[] ids) { string next; return Export(site, out next, ids); }

        string Export(Site site, out string next, params int[] ids)
        {
            // Show must come first so the grid holds the records before Next ticks them; Next's
            // reply carries the proposed batch in cpbatchnumber and the counts that callers read
            // from the out parameter.
            Cb(site, "GvAuthRecord", "C|Show");
            next = Cb(site, "GvAuthRecord", "C|Next", Tick(ids));
            string batch = Cp(next, "cpbatchnumber");
            // The batch goes in the Export parameter and in both hdnbatch and hdnbatchnumber; the
            // assertion makes every caller fail right here when the export is not completed.
            string reply = Cb(site, "CbpSuggestdocument", "Export~" + batch, "hdnbatch", batch, "hdnbatchnumber", batch);
            Assert.Equal("downloadcomplete", Cp(reply, "cpdownload"));
            return batch;
        }

        [Fact]
        public void OpenListsRolesCompaniesAndKrasUnlocked()
        {
            // Opened without choosing anything, the page must already list a company, a KRA and a
            // role, and contain no message( call, which is how the lock test sees a locked page.
            string html = new Site().Open(Page);
            Assert.Contains(">Eastern Commodities Ltd</option>", html);
            Assert.Contains(">DOTEX</option>", html);
            Assert.Contains(">Mutual Fund</option>", html);
            Assert.DoesNotContain("message('", html);
        }

        [Fact]
        public void ShowListsTheRecordsOfCompanyTypeAndKraWithRolesAndFilterRow()
        {
            string mine, other;
            Approved("N", out mine);
            Approved("I", out other);
            // Both records are approved and belong to the test's company, but with client type N
            // only the non-individual one may be listed.
            var site = Open("N");
            string reply = Cb(site, "GvAuthRecord", "C|Show");
            Assert.Contains(mine, reply);
            Assert.DoesNotContain(other, reply);

            // The intermediary-role callback for this parameter must return a role list that has
            // Depository Participant but lacks Mutual Fund.
            reply = Cb(site, "ddlimtype", "Intermediary Role~1");
            Assert.Contains(">Depository Participant</option>", reply);
            Assert.DoesNotContain("Mutual Fund", reply);

            // C|s makes the filter row appear, as its field GvAuthRecord$DXF3 shows; C|All removes
            // it while the record stays listed.
            reply = Cb(site, "GvAuthRecord", "C|s");
            Assert.Contains("GvAuthRecord$DXF3", reply);
            reply = Cb(site, "GvAuthRecord", "C|All");
            Assert.DoesNotContain("GvAuthRecord$DXF3", reply);
            Assert.Contains(mine, reply);
        }

        [Fact]
        public void NextCountsAndExportWritesRecordsAndMarksTheRecords()
        {
            string a, b, c;
            int ida = Approved("I", out a), idb = Approved("I", out b);
            Approved("I", out c);
            var site = Open();
            // The default KRA '2' is expected to number like NDML, padded to eight digits.
            string expected = NextBatch("NDML", 8), next;
            Assert.Equal(expected, Export(site, out next, ida, idb));
            // Next counts three listed records and two ticked ones; the third stays unexported and
            // is still listed by the Show further down.
            Assert.Equal("3", Cp(next, "cptotaldoc"));
            Assert.Equal("2", Cp(next, "cpexportdoc"));
            // The path ends in the client type, today's date as yyyyMMdd and ".T" plus the padded
            // batch, e.g. batch 00000042 gives .T00000042; int.Parse strips the padding for the
            // integer column.
            Assert.Equal("KRA/ExportFiles/NEWKRA/KYC_I_" + DateTime.Now.ToString("yyyyMMdd") + ".T" + expected, Site.Sql(
                "select ExportFiles_Path from Trans_ExportFiles where ExportFiles_Type = 'KRA_NDML' and ExportFiles_BatchNumber = @p0", int.Parse(expected)));
            // Both exported records must carry the batch number and KRA id 2.
            Assert.Equal(2L, Site.Sql("select count(*) from Master_KYCMain where KYCMain_ID in (@p0, @p1) and KYCMain_BatchNumber = @p2 and Kycmain_kraID = 2",
                ida, idb, int.Parse(expected)));
            string after = Cb(site, "GvAuthRecord", "C|Show");
            Assert.DoesNotContain(a, after);
            Assert.Contains(c, after);
        }

        [Fact]
        public void DownloadReturnsTheFileOfTheBatch()
        {
            string a;
            int id = Approved("I", out a);
            var site = Open();
            string batch = Export(site, id);
            // A post with only BtnForExportEvent=Download returns the file text, starting with SB,
            // the company's intermediary id, the batch and the application number.
            string file = site.Post(null, null, new System.Collections.Generic.Dictionary<string, string> { { "BtnForExportEvent", "Download" } });
            Assert.StartsWith("SB|IN-" + company + "|" + batch + "|" + a + "|", file);
            // RemoveEmptyEntries drops a trailing newline, so one exported record must give
            // exactly one line.
            Assert.Single(file.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void ExportedBatchesShowTheirRecordsAndCancelBringsThemBack()
        {
            string a;
            int id = Approved("I", out a);
            var site = Open();
            string batch = Export(site, id);
            // CmbRecordChoser L makes BatchCancelGrid list exported batches; after U, set further
            // down, the record grid lists the cancelled record again.
            site.Fields["CmbRecordChoser"] = "L";
            string reply = Cb(site, "BatchCancelGrid", "C|Show");
            // The row's visible index comes from the data-vi of the row whose data-key is the
            // batch; R|index then opens that row's detail, and if no such row exists vi is empty.
            string vi = Regex.Match(reply, "data-vi=\"(\\d+)\" data-key=\"" + batch + "\"").Groups[1].Value;
            // &#39; is the HTML-encoded quote around the popup's arguments.
            Assert.Contains("openpopupgrid(&#39;" + batch + "&#39;,&#39;1&#39;)", reply);
            reply = Cb(site, "BatchCancelGrid", "R|" + vi);
            Assert.Contains("DETAIL VIEW OF CANCEL BATCHES", reply);
            Assert.Contains(a, reply);

            reply = Cb(site, "CbpSuggestdocument", "Cancelbatch~" + batch);
            Assert.Equal("successfullycancel", Cp(reply, "cpcancelbatch"));
            site.Fields["CmbRecordChoser"] = "U";
            Assert.Contains(a, Cb(site, "GvAuthRecord", "C|Show"));
        }

        [Fact]
        public void PartnerPopupListsTheRelatedPersons()
        {
            string a;
            int id = Approved("N", out a, 2);
            var site = Open("N");
            // Two related persons are seeded, so the row links to openpopupgridc with the record
            // id, and gridpartner must list both as name plus last name.
            Assert.Contains("openpopupgridc(&#39;" + id + "&#39;)", Cb(site, "GvAuthRecord", "C|Show"));
            string reply = Cb(site, "gridpartner", "C|" + id);
            Assert.Equal("open", Cp(reply, "cpopencontrol"));
            Assert.Contains(a + "P0 Sen", reply);
            Assert.Contains(a + "P1 Sen", reply);
        }

        [Fact]
        public void BatchNumbersCountPerKraAndAUsedNumberIsRefused()
        {
            var site = Open("I", "3");
            // KRA 3 has its own counter, expected to follow DOTEX and to be padded to three
            // digits, apart from the eight-digit numbers used by KRA 2.
            string expected = NextBatch("DOTEX", 3);
            Assert.Equal(expected, Cp(Cb(site, "GvAuthRecord", "C|Next"), "cpbatchnumber"));

            string a;
            site = Open();
            string batch = Export(site, Approved("I", out a));
            // After an export the next proposal is that batch plus one, e.g. 00000042 then
            // 00000043.
            Assert.Equal((int.Parse(batch) + 1).ToString("00000000"), Cp(Cb(site, "GvAuthRecord", "C|Next"), "cpbatchnumber"));

            int again = Approved("I", out a);
            Cb(site, "GvAuthRecord", "C|Show");
            Cb(site, "GvAuthRecord", "C|Next", Tick(again));
            // Exporting a new record under the batch just used must answer Exist and leave its
            // batch number NULL in the database.
            string reply = Cb(site, "CbpSuggestdocument", "Export~" + batch, "hdnbatchnumber", batch);
            Assert.Equal("Exist", Cp(reply, "cpbatchexist"));
            Assert.Equal(DBNull.Value, Site.Sql("select KYCMain_BatchNumber from Master_KYCMain where KYCMain_ID = @p0", again));
        }

        [Fact]
        public void ACompanyWithoutIntermediaryIdIsRefused()
        {
            string a;
            Approved("I", out a);
            var site = Open();
            // The company COR0000003 must get imidnotexist and an empty grid; switching back to
            // the test's company clears cpvalidate to an empty string and lists the record.
            string reply = Cb(site, "GvAuthRecord", "C|Show", "ddlcompanytype", "COR0000003");
            Assert.Equal("imidnotexist", Cp(reply, "cpvalidate"));
            Assert.Contains("No data to display", reply);
            reply = Cb(site, "GvAuthRecord", "C|Show", "ddlcompanytype", company);
            Assert.Equal("", Cp(reply, "cpvalidate"));
            Assert.Contains(a, reply);
        }

        [Fact]
        public void AnotherUserWorkingInTheExportMenuLocksThePage()
        {
            var admin = new Site();
            var user2 = new Site("user2");
            string menu = admin.Html;
            // Opens a menu link of the admin's menu by its text under /SignIn/, in whichever
            // session is given.
            Func<Site, string, string> click = (site, name) => site.Open("/SignIn/" + Regex.Match(menu, "href=\"([^\"]+)\">" + name + "<").Groups[1].Value);
            try
            {
                click(admin, "Export KYC Data For KRAs");
                // While admin works in the export menu, user2 opening it gets a message naming
                // admin; once admin moves to another menu, the message is gone.
                Assert.Contains("message('Administrator [ admin ] ');", click(user2, "Export KYC Data For KRAs"));
                click(admin, "KYC Authorization");
                Assert.DoesNotContain("message('", click(user2, "Export KYC Data For KRAs"));
            }
            finally
            {
                // Clears every user's activity, even when an assert fails, so the lock does not
                // reach other tests.
                Site.Sql("update tbl_master_user set user_activity = null");
            }
        }

        [Fact]
        public void AnEmptyExportsMessageDoesNotComeBackWithTheNextExport()
        {
            string a;
            int id = Approved("I", out a);
            var site = Open();
            Cb(site, "GvAuthRecord", "C|Show");
            string batch = Cp(Cb(site, "GvAuthRecord", "C|Next"), "cpbatchnumber");
            // Export with nothing ticked answers cpmessage "message".
            string reply = Cb(site, "CbpSuggestdocument", "Export~" + batch, "hdnbatch", batch, "hdnbatchnumber", batch);
            Assert.Equal("message", Cp(reply, "cpmessage"));
            Cb(site, "GvAuthRecord", "C|Next", Tick(id));
            // The client keeps the cp values that a reply leaves out.
            reply += Cb(site, "CbpSuggestdocument", "Export~" + batch);
            // With the two replies joined, a second reply that left cpmessage out would let the
            // first reply's "message" win; so the second reply must send cpmessage as null.
            Assert.Equal("downloadcomplete", Cp(reply, "cpdownload"));
            Assert.Null(Cp(reply, "cpmessage"));
        }

        [Fact]
        public void ANonIndividualsLineCarriesItsIncorporationDate()
        {
            string a;
            int id = Approved("N", out a);
            // DOB is set to today as well, so the line must carry the incorporation date, as
            // 15/08/2001.
            Site.Sql("update Master_KYCMain set KYCMain_DOB = localtimestamp, KYCMain_DateOfInCorp = '2001-08-15' where KYCMain_ID = @p0", id);
            var site = Open("N");
            Export(site, id);
            Assert.Contains("|15/08/2001|", site.Post(null, null, new System.Collections.Generic.Dictionary<string, string> { { "BtnForExportEvent", "Download" } }));
        }

        [Fact]
        public void AnEmptyBatchRangeEmptiesTheListAndSaysSo()
        {
            string a;
            var site = Open();
            string batch = Export(site, Approved("I", out a));
            site.Fields["CmbRecordChoser"] = "L";
            Assert.Contains("data-key=\"" + batch + "\"", Cb(site, "BatchCancelGrid", "C|Show"));
            // The batch is listed under the default range, but a range in 1990 excludes it and
            // must set cpEmpty to nullvalue.
            string reply = Cb(site, "BatchCancelGrid", "C|Show", "dtDate", "01-01-1990", "dtToDate", "02-01-1990");
            Assert.DoesNotContain("data-key=\"" + batch + "\"", reply);
            Assert.Equal("nullvalue", Cp(reply, "cpEmpty"));
        }

        [Fact]
        public void CancelUnmarksOnlyTheBatchOfTheChosenKra()
        {
            string a, b;
            int ida = Approved("I", out a), idb = Approved("I", out b);
            var site = Open();
            string batch = Export(site, ida);
            // idb is marked by hand with the same batch number but KRA id 1, so cancelling from
            // the page on KRA 2 must clear only ida's number.
            Site.Sql("update Master_KYCMain set KYCMain_BatchNumber = @p0, Kycmain_kraID = 1 where KYCMain_ID = @p1", int.Parse(batch), idb);
            string reply = Cb(site, "CbpSuggestdocument", "Cancelbatch~" + batch);
            Assert.Equal("successfullycancel", Cp(reply, "cpcancelbatch"));
            Assert.Equal(DBNull.Value, Site.Sql("select KYCMain_BatchNumber from Master_KYCMain where KYCMain_ID = @p0", ida));
            Assert.Equal(int.Parse(batch), Site.Sql("select KYCMain_BatchNumber from Master_KYCMain where KYCMain_ID = @p0", idb));
            // A second cancel finds nothing of KRA 2 for that batch and leaves cpcancelbatch null.
            Assert.Null(Cp(Cb(site, "CbpSuggestdocument", "Cancelbatch~" + batch), "cpcancelbatch"));
        }
    }
}
