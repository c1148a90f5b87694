/*
 * Drives the registration form through a Site to copy existing clients from the books into new
 * applications and to reopen saved applications and unsaved drafts for edit. Each test checks the
 * draft XML under Doc, the form's fields, and the rows in master_kycmain. Books seeds a branch of
 * clients with SQL and writes their image files. Form opens the page with its filter fields set.
 * Cb sends a callback and copies the inputs and paging globals from the reply back into the Site's
 * fields, so later callbacks carry what the page would. Each instance has its own tag, used in
 * branch codes, client ids and application numbers, and Dispose deletes the files that carry it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace KRA.Tests
{
    /// <summary>Existing clients: a client in the books copied into a new application; saved applications and unsaved drafts opened for edit.</summary>
    public class ExistingClientTests : IDisposable
    {
        /// <summary>
        /// Root/Documents holds the books' images by type; Doc holds drafts, document records,
        /// image copies and client lists.
        /// </summary>
        static readonly string Root = Site.SiteFolder, Doc = Site.KraDoc;
        /// <summary>
        /// Company id set on every form and part of every draft and records file name.
        /// </summary>
        const string Co = "COR0000001";
        /// <summary>
        /// "T" plus seven uppercase hex characters, new for each test instance.
        /// </summary>
        readonly string tag = "T" + Guid.NewGuid().ToString("N").Substring(0, 7).ToUpper();
        /// <summary>
        /// Ids of the branches Books made, whose client list files Dispose removes.
        /// </summary>
        readonly List<string> branches = new List<string>();

        // The files a test made: those named with its tag (drafts, documents, lists by client) and its branches' client lists.
        public void Dispose()
        {
            // Deletes, recursively, every file whose name contains the tag in both folders.
            // Database rows the tests insert are not removed.
            foreach (string dir in new[] { Doc, Path.Combine(Root, "Documents") })
                foreach (string f in Directory.GetFiles(dir, "*" + tag + "*", SearchOption.AllDirectories)) File.Delete(f);
            // The copies of the seeded client's images go.
            foreach (string f in Directory.GetFiles(Doc, "CLA0000001_*", SearchOption.AllDirectories)) File.Delete(f);
            // Removes the client lists last, after the tagged files.
            Lists();
        }

        /// <summary>Deletes the client lists the page keeps for the test's branches (also any an earlier database left under the same id).</summary>
        void Lists() { foreach (string b in branches) foreach (string f in Directory.GetFiles(Doc, "KRARecordExistingClient_*_" + b)) File.Delete(f); }

        /// <summary>A branch with n individual clients CX&lt;tag&gt;01… (two addresses, three documents with their files); its id.</summary>
        string Books(int n)
        {
            // Inserts a branch whose code and description are both the tag, and keeps its id as a
            // string.
            string b = Site.Sql("insert into tbl_master_branch (branch_code, branch_description) values (@p0, @p0) returning branch_id", tag).ToString();
            branches.Add(b);
            // Clears any client list already stored under this branch id before the page can build
            // one.
            Lists();
            // For n clients this gives ids CX<tag>01 to CX<tag>n, first name Fn<i>, last name the
            // tag, PAN<i>, date of birth 1980-01-01 plus i days, and profession 3. Each client
            // gets two addresses ("<id> Correspondence", "<id> Registered") and three documents
            // typed 1 to 3, with doc_source "t~t/<id>.png". For n = 12 that is 12 clients, 24
            // addresses and 36 documents; n = 0 leaves a bare branch.
            Site.Sql(@"insert into tbl_master_contact (cnt_internalid, cnt_contacttype, cnt_firstname, cnt_lastname, cnt_branchid, cnt_companyid, cnt_clienttype,
                cnt_dob, cnt_sex, cnt_pan, cnt_profession, createuser) select 'CX' || @p0 || lpad(i::text, 2, '0'), 'CL', 'Fn' || i, @p0, @p1, @p2, 'I',
                '1980-01-01'::date + i, 'M', 'PAN' || i, 3, 1 from generate_series(1, @p3) i;
                insert into tbl_master_address (add_cntid, add_addresstype, add_address1, add_city, add_state, add_country, add_pin) select cnt_internalid, t,
                cnt_internalid || ' ' || t, 1, 1, 1, '700001' from tbl_master_contact, unnest(array['Correspondence', 'Registered']) t where cnt_branchid = @p1;
                insert into tbl_master_document (doc_contactid, doc_documenttypeid, doc_documentname, doc_source) select cnt_internalid, t, 'Doc',
                t || '~' || t || '/' || cnt_internalid || '.png' from tbl_master_contact, generate_series(1, 3) t where cnt_branchid = @p1", tag, int.Parse(b), Co, n);
            // Writes Documents/<t>/<client>.png for each type and client, matching the seeded
            // doc_source paths.
            for (int t = 1; t <= 3; t++)
                for (int i = 1; i <= n; i++)
                    File.WriteAllBytes(Directory.CreateDirectory(Path.Combine(Root, "Documents", t.ToString())).FullName + "/" + Client(i) + ".png", new byte[] { 137, 80, 78, 71 });
            return b;
        }

        /// <summary>
        /// The number is two digits, so Client(5) is CX&lt;tag&gt;05 and ids sort in number order
        /// up to 99.
        /// </summary>
        string Client(int i) { return "CX" + tag + i.ToString("00"); }

        static Site Form(string login = "admin", string selection = "", string group = "Branch")
        {
            var s = new Site(login);
            s.Open("/KRA/RegistrationForm.aspx");
            // The record date range spans every seeded date. selection goes into the hidden
            // selection field and is read as branch ids or client ids according to group.
            Set(s, "ComboCompany", Co, "RecordFrmDt", "01-01-2000", "RecordToDt", "31-12-2099", "ddlGroup", group, "ddlGroup$T", group, "txtSelectionID_hidden", selection);
            return s;
        }

        /// <summary>
        /// Takes name and value pairs in turn; an odd count throws on the last name.
        /// </summary>
        static void Set(Site s, params string[] nv) { for (int i = 0; i < nv.Length; i += 2) s.Fields[nv[i]] = nv[i + 1]; }
        /// <summary>
        /// Reads the first name="…" attribute in the tag and HTML-decodes it; returns "" if there
        /// is none.
        /// </summary>
        static string Attr(string tag, string name) { return WebUtility.HtmlDecode(Regex.Match(tag, name + "=\"([^\"]*)\"").Groups[1].Value); }

        /// <summary>A callback as the page script sends it; the fields in the reply replace the form's, as the re-rendered HTML does.</summary>
        static string Cb(Site s, string id, string param)
        {
            // The globals are read from the raw reply before the input fields are copied.
            string r = s.Callback(id, param), g = Cp(r, "cpSetGlobalFields");
            // Each named input in the reply overwrites the field of that name. An unchecked
            // checkbox or radio is skipped, so the field keeps its current value.
            foreach (Match m in Regex.Matches(r, "<input\\b[^>]*name=[^>]*>"))
                if (!Regex.IsMatch(m.Value, "type=\"(checkbox|radio)\"") || m.Value.Contains("checked")) s.Fields[Attr(m.Value, "name")] = Attr(m.Value, "value");
            // The globals arrive as "pagesize~pagenumber" and become the hidden paging fields that
            // later callbacks send.
            if (g != null) Set(s, "Hdn_PageSize", g.Split('~')[0], "Hdn_PageNumber", g.Split('~')[1]);
            return r;
        }

        /// <summary>
        /// Custom grid commands go with a "C|" prefix. Paging ("P|"), edit ("E|"), delete ("D|")
        /// and filter ("F|") go through Cb directly.
        /// </summary>
        static string Grid(Site s, string param) { return Cb(s, "GridEntryRecord", "C|" + param); }
        /// <summary>
        /// Unlike the reader in DocumentTests, this one reads only quoted values, and returns null
        /// when the property is missing or unquoted.
        /// </summary>
        static string Cp(string reply, string name) { var m = Regex.Match(reply, "\"" + name + "\":\"([^\"]*)\""); return m.Success ? m.Groups[1].Value : null; }
        /// <summary>
        /// Singleline lets a data row span lines; each match ends at the row's first &lt;/tr&gt;.
        /// </summary>
        static List<string> Rows(string reply) { return Regex.Matches(reply, "<tr class=\"dxgvDataRow\".*?</tr>", RegexOptions.Singleline).Cast<Match>().Select(m => m.Value).ToList(); }
        /// <summary>
        /// Returns the first tagged client id in each row, or "" for a row without one.
        /// </summary>
        string[] Ids(string reply) { return Rows(reply).Select(x => Regex.Match(x, "CX" + tag + "\\d+").Value).ToArray(); }

        /// <summary>The grid's rows on every page, through the grid's pager.</summary>
        static List<string> AllRows(Site s)
        {
            var rows = new List<string>();
            // Walks pages from 0 and stops at the first reply without a "Next &gt;" link, which is
            // the HTML-encoded text of the pager's next link.
            for (int p = 0; ; p++)
            {
                string r = Cb(s, "GridEntryRecord", "P|" + p);
                rows.AddRange(Rows(r));
                if (!r.Contains("Next &gt;")) return rows;
            }
        }

        /// <summary>Visible indexes of the grid's rows showing text.</summary>
        static List<int> Find(Site s, string text) { return AllRows(s).Where(x => x.Contains(text)).Select(x => int.Parse(Attr(x, "data-vi"))).ToList(); }

        /// <summary>Opens the first client on page 2 of the branch and copies it into application no.</summary>
        void Copy(Site s, string branch, string no)
        {
            // Fetches page 1 (ten rows), then moves to page 2. With 11 or 12 clients, visible
            // index 0 there is client 11.
            Grid(s, "FetchClientDetail");
            Grid(s, "SearchByNavigation~2~PageNav");
            // The reply is ClientType!FormNo!BranchName!BranchID: "I", an empty form number, the
            // branch name (the tag) and its id.
            Assert.Equal("I!!" + tag + "!" + branch, CopyRow(s, 0, no));
        }

        /// <summary>Edit on row vi of the client list copies that client into application no, the callbacks chained as the page script does.</summary>
        static string CopyRow(Site s, int vi, string no)
        {
            // Edit on the row answers with the client's type, form number and branch, which the
            // page script puts into the form.
            string a = Cp(Cb(s, "GridEntryRecord", "E|" + vi), "cpExistClientBind");
            string[] c = a.Split('!');   // ClientType!FormNo!BranchName!BranchID
            // Sets the fields the page script fills in: client type, application number, branch
            // name and hidden id, and the existing-client radio on.
            Set(s, "ComboClType", c[0], "TxtAppliNo", no, "TxtBranch", c[2], "TxtBranch_hidden", c[3], "rdExCl", "1", "rdNwCl", "0");
            // First saves the common part under no, then binds identity, address and other details
            // from the client. The first three steps must answer "T"; the last is not checked.
            Chain(s, "CbpComon SaveCommon~" + no + " cpSaveCmn", "CbpIdntty ExistingClientBindIdntty~" + no + " cpFetchExistingIdntty",
                "CbpAdrs ExistingClientBindAdrs cpFetchExistingAdrs", "CbpOthrDtls ExistingClientBindOthrDtls cpFetchExistingOthrDtl");
            return a;
        }

        /// <summary>
        /// The unsaved draft of an application: KRA_&lt;no&gt;_&lt;Co&gt;_F_Inserting in Doc.
        /// </summary>
        static string Draft(string no) { return Path.Combine(Doc, "KRA_" + no + "_" + Co + "_F_Inserting"); }
        /// <summary>
        /// Returns one node value from the draft for each name, in the order given.
        /// </summary>
        static string[] Nodes(string no, params string[] names) { return names.Select(n => RegistrationTests.Node(Draft(no), n)).ToArray(); }
        /// <summary>
        /// Counts the KRADocRecord rows of the application's records file; loading throws if the
        /// file is absent.
        /// </summary>
        static int DocRecords(string no) { return XDocument.Load(Path.Combine(Doc, "KRADocRecords_" + no + "_" + Co + "_F")).Root.Elements("KRADocRecord").Count(); }

        /// <summary>Panel callbacks "panel param flag" in turn, each answering its flag with "T" (no flag: not checked).</summary>
        static void Chain(Site s, params string[] steps)
        {
            // Steps are split on spaces, so no parameter may contain one. A two-part step is sent
            // without checking its reply.
            foreach (var p in steps.Select(x => x.Split(' '))) { string r = Cb(s, p[0], p[1]); if (p.Length > 2) Assert.Equal("T", Cp(r, p[2])); }
        }

        static void SaveAndSubmit(Site s)
        {
            // The identity save carries the form's current ComboStatus. Only the identity, address
            // and submit replies are checked for "T".
            Chain(s, "CbpIdntty SaveIdntty~" + s.Fields["ComboStatus"] + " cpSaveIdntty", "CbpAdrs SaveAdrs cpSaveAdrs", "CbpOthrDtls SaveOthrDtls",
                "CbpImage CheckImage", "CbpOthrDtls SubmitOthrDtls cpSaved");
        }

        /// <summary>
        /// columns goes into the query text as an SQL expression, while no is passed as a
        /// parameter.
        /// </summary>
        static string Kyc(string no, string columns) { return Convert.ToString(Site.Sql("select " + columns + " from master_kycmain where kycmain_applicationno = @p0", no)); }

        [Fact]
        public void ExistingClientBecomesANewApplication()
        {
            // Twelve clients put 11 and 12 on page 2, so Copy takes client 11.
            string b = Books(12), no = "EX" + tag, cid = Client(11);
            var s = Form(selection: b);
            Copy(s, b, no);
            // The expected values trace to the seed: first name, last name (the tag), PAN, both
            // addresses, occupation 3 from cnt_profession, and the client id.
            Assert.Equal(new[] { "Fn11", tag, "PAN11", cid + " Correspondence", cid + " Registered", "3", cid },
                new[] { "TxtApplicntName", "TxtApplicntLstName", "TxtPan", "TxtAddress1", "TxtAddress1P", "ComboOccupation", "TxtClientID" }.Select(f => s.Fields[f]));
            // One record for each of the three seeded documents.
            Assert.Equal(3, DocRecords(no));
            // The type-1 image is now also in Doc's type folder.
            Assert.True(File.Exists(Path.Combine(Doc, "1", cid + ".png")));
            SaveAndSubmit(s);
            // The submitted row keeps the client id and first name and is entered as ADD.
            Assert.Equal(cid + "|Fn11|ADD", Kyc(no, "kycmain_clientid || '|' || kycmain_firstname || '|' || kycmain_entrytype"));
        }

        [Fact]
        public void SeededClientIsCopiedWithItsDocuments_EachValueInItsColumn()
        {
            string no = "SC" + tag;
            // Branch 1, whose list is expected to hold the seeded client CLA0000001.
            var s = Form(selection: "1");
            // Finds that client's row among the fetched rows and edits it by its data-vi index.
            CopyRow(s, int.Parse(Attr(Rows(Grid(s, "FetchClientDetail")).Single(x => x.Contains("CLA0000001")), "data-vi")), no);
            Assert.Equal(new[] { "M", "M", "9830000001", "", "1" }, Nodes(no, "Gender", "MrgStatus", "Mobile", "ResPhn", "Status"));
            Assert.Equal("1", s.Fields["rdMale"]);
            foreach (string f in new[] { "1/CLA0000001_pan.png", "2/CLA0000001_address.png", "3/CLA0000001_photo.png" })
                Assert.True(File.Exists(Path.Combine(Doc, f)) && File.Exists(Path.Combine(Root, "Documents", f)), f);   // copied: the client keeps its own
            // After saving, other details are bound again and the image check must answer
            // cpImageChecked "T".
            Chain(s, "CbpIdntty SaveIdntty~1 cpSaveIdntty", "CbpAdrs SaveAdrs cpSaveAdrs", "CbpOthrDtls SaveOthrDtls", "CbpOthrDtls BindForEditOthrDtls",
                "CbpImage CheckImage cpImageChecked");
            // Gender and mobile survive the save and the rebind.
            Assert.Equal(new[] { "M", "9830000001" }, Nodes(no, "Gender", "Mobile"));
        }

        [Fact]
        public void ClientWhoseAccountWasMadeFromAnApplicationIsCopiedWithWhatTheApplicationHeld()
        {
            // An empty branch, so the only client listed is the one the trading-account page
            // makes.
            string b = Books(0), no = "FN" + tag;
            // An approved application: three authorising users, a final authorisation time, docno
            // F<tag>, tax status '29', and both addresses.
            string id = Site.Sql(@"insert into master_kycmain (kycmain_companyid, kycmain_branchid, kycmain_clienttype, kycmain_docno, kycmain_firstname, kycmain_pan,
                kycmain_dob, kycmain_createuser, kycmain_authuser1, kycmain_authuser2, kycmain_authuser3, kycmain_authdatetime3, kycmain_taxstatus, kycmain_caddress1,
                kycmain_cpin, kycmain_ccountry, kycmain_cstate, kycmain_ccity, kycmain_paddress1, kycmain_ppin, kycmain_pcountry, kycmain_pstate, kycmain_pcity,
                kycmain_mobile, kycmain_emailid) values (@p0, @p1, 'I', @p2, 'Acc', @p2, '1980-02-03', 1, 1, 2, 3, now(), '29', '5 Lake Road', '700029', 1, 1, 1,
                '9 Hill Lane', '711102', 1, 1, 1, '9830012345', 'acc@example.com') returning kycmain_id", Co, int.Parse(b), "F" + tag).ToString();
            // The approved application is made into an account on the trading-account page: ticked, Next, Create.
            var t = new Site();
            t.Open("/KRA/KraCreateTradinAcc.aspx");
            var ticked = new Dictionary<string, string> { { "hdnstore", "" }, { "GvAuthRecord$DXK", "[\"" + id + "\"]" } };
            // The row's key is sent as ticked, with hdnstore empty for Next and then "next" for
            // create.
            t.Callback("GvAuthRecord", "C|Next", ticked);
            ticked["hdnstore"] = "next";
            t.Callback("GvAuthRecord", "C|create", ticked);
            var s = Form(selection: b);
            // The single client row shows "Non Resident" for the stored tax status.
            Assert.Contains(">Non Resident<", Rows(Grid(s, "FetchClientDetail")).Single());
            // The client's form number is the application's docno, and its branch is the tag's
            // branch.
            Assert.Equal("I!F" + tag + "!" + tag + "!" + b, CopyRow(s, 0, no));
            // The draft takes these values from the application row: form number, tax status, both
            // addresses and pins, mobile and email.
            Assert.Equal(new[] { "F" + tag, "29", "5 Lake Road", "700029", "9 Hill Lane", "711102", "9830012345", "acc@example.com" },
                Nodes(no, "FormNo", "Status", "Adrs1", "Pin", "PAdrs1", "PPin", "Mobile", "EmailID"));
            Chain(s, "CbpIdntty SaveIdntty~" + s.Fields["ComboStatus"] + " cpSaveIdntty", "CbpAdrs SaveAdrs cpSaveAdrs", "CbpOthrDtls SaveOthrDtls");
        }

        [Fact]
        public void NonIndividualClientIsCopiedWithItsOwnTaxStatusAndIncorporationDate()
        {
            string b = Books(0), no = "NI" + tag;
            // A non-individual client (type N) with prefix M/s, a tax status text and tax status
            // id 47.
            Site.Sql(@"insert into tbl_master_contact (cnt_internalid, cnt_contacttype, cnt_firstname, cnt_branchid, cnt_companyid, cnt_clienttype, cnt_dob,
                cnt_nameprefix, cnt_taxstatus, cnt_taxstatusid) values ('CN' || @p0, 'CL', 'Acme', @p1, @p2, 'N', '2001-08-15', 'M/s', 'Private Limited Co', '47')", tag, int.Parse(b), Co);
            var s = Form(selection: b);
            // Set before the fetch so the grid lists type N clients.
            s.Fields["ComboClType"] = "N";
            Assert.Contains(">Private Limited Co<", Rows(Grid(s, "FetchClientDetail")).Single());
            CopyRow(s, 0, no);
            // Status takes the tax status id, and DOB holds the incorporation date as dd-MMM-yyyy.
            Assert.Equal(new[] { "N", "47", "15-Aug-2001" }, Nodes(no, "ClientType", "Status", "DOB"));
            Assert.Equal("M/s", s.Fields["txtApplicantPrefix"]);
        }

        [Fact]
        public void ClearFilterOnPage2_ThenEditCopiesAPage1Client()
        {
            string b = Books(12), no = "CF" + tag;
            var s = Form(selection: b);
            // Fetch, go to page 2, open the filter row there, then clear it with "All".
            foreach (string p in new[] { "FetchClientDetail", "SearchByNavigation~2~PageNav", "BindFilter~2~s", "BindFilter~1~All" }) Grid(s, p);
            CopyRow(s, 4, no);   // page 2 holds two rows
            // After the filter is cleared, visible index 4 is the fifth client, on page 1.
            Assert.Equal(Client(5), s.Fields["TxtClientID"]);
        }

        [Fact]
        public void ReopeningADraftReadsItsDocumentsInOnce_AndResetDiscardsThem()
        {
            // Eleven clients put client 11 alone on page 2.
            string b = Books(11), no = "RO" + tag;
            var s = Form(selection: b);
            Copy(s, b, no);
            // Binding other details twice must not add the client's documents a second time: the
            // count stays 3.
            Chain(s, "CbpOthrDtls BindForEditOthrDtls", "CbpOthrDtls BindForEditOthrDtls");
            Assert.Equal(3, DocRecords(no));
            Assert.Equal("T", Cp(Cb(s, "CbpOthrDtls", "Reset"), "cpReset"));
            // Reset removes every file whose name holds the application number.
            Assert.Empty(Directory.GetFiles(Doc, "*_" + no + "_*"));
        }

        [Fact]
        public void SavedApplicationIsEditedAndUpdated()
        {
            string no = "ED" + tag;   // submitted earlier; only its database row is left
            // All eight date columns get 2020-02-03 from a one-row subquery.
            Site.Sql(@"insert into master_kycmain (kycmain_companyid, kycmain_clienttype, kycmain_applicationno, kycmain_firstname, kycmain_caddress1,
                kycmain_paddress1, kycmain_createuser, kycmain_entrytype, kycmain_applicationdate, kycmain_dob, kycmain_dateofincorp, kycmain_businesscomdate,
                kycmain_caddressproofvalidity, kycmain_paddressproofvalidity, kycmain_networthdate, kycmain_ipvdate)
                select @p0, 'I', @p1, 'Fn', 'C ' || @p1, 'P ' || @p1, 1, 'ADD', d, d, d, d, d, d, d, d from (select date '2020-02-03' d) x", Co, no);
            var e = Form();
            Grid(e, "FetchClientDetailForEdit");
            // Opens the filter row, and column 3 then gets the application number.
            Grid(e, "BindFilter~1~s");
            e.Fields["GridEntryRecord$DXF3"] = no;
            string row = Rows(Cb(e, "GridEntryRecord", "F|")).Single();
            // The correspondence address must appear at or after index 0 and before the permanent
            // one.
            Assert.InRange(row.IndexOf("C " + no), 0, row.IndexOf("P " + no));   // correspondence address first, under its caption
            string r = Cb(e, "GridEntryRecord", "E|0");
            Assert.Equal(new[] { "T", no }, new[] { Cp(r, "cpBindForEdit"), Cp(r, "cpAplicatnNo") });
            // Binds the common, identity, address and other-details panels from the saved row in
            // turn; only the common step is checked.
            Chain(e, "CbpComon BindForEditCmn~" + no + " cpBindForCmnEdit", "CbpIdntty BindForEditIdntty", "CbpAdrs BindForEditAdrs", "CbpOthrDtls BindForEditOthrDtls");
            Assert.Equal(new[] { no, "Fn", "C " + no }, new[] { "TxtAppliNo", "TxtApplicntName", "TxtAddress1" }.Select(f => e.Fields[f]));
            e.Fields["TxtAddress1"] = "7 New Road " + tag;
            Chain(e, "CbpAdrs SaveAdrs cpSaveAdrs", "CbpOthrDtls SubmitOthrDtls cpSaved");
            // count(*) over () being 1 shows the submit updated the existing row rather than
            // adding one, and the entry type becomes EDIT.
            Assert.Equal("1|7 New Road " + tag + "|EDIT", Kyc(no, "count(*) over () || '|' || kycmain_caddress1 || '|' || kycmain_entrytype"));
        }

        [Fact]
        public void SavedNonIndividualsPersonComesBackForEditWithItsIpvDate()
        {
            string no = "EN" + tag;   // submitted earlier with a related person who has no state
            object id = Site.Sql(@"insert into master_kycmain (kycmain_companyid, kycmain_clienttype, kycmain_applicationno, kycmain_docno, kycmain_firstname,
                kycmain_createuser, kycmain_entrytype, kycmain_applicationdate, kycmain_dob, kycmain_dateofincorp, kycmain_businesscomdate, kycmain_caddressproofvalidity,
                kycmain_paddressproofvalidity, kycmain_networthdate, kycmain_ipvdate) select @p0, 'N', @p1, @p1, 'Acme', 1, 'ADD', d, d, d, d, d, d, d, d
                from (select date '2020-02-03' d) x returning kycmain_id", Co, no);
            // One related person with an IPV date and no state; the controlling-person flag is
            // false.
            Site.Sql("insert into master_kycdetail (kycdetail_mainid, kycdetail_name, kycdetail_ipvdate, kycdetail_contrllingperson) values (@p0, 'Ravi', '2020-02-13', 'false')", id);
            var e = Form();
            e.Fields["ComboClType"] = "N";
            Grid(e, "FetchClientDetailForEdit");
            Grid(e, "BindFilter~1~s");
            e.Fields["GridEntryRecord$DXF3"] = no;
            Rows(Cb(e, "GridEntryRecord", "F|")).Single();
            Cb(e, "GridEntryRecord", "E|0");
            Chain(e, "CbpComon BindForEditCmn~" + no + " cpBindForCmnEdit");
            Assert.Contains("<td>Ravi</td>", Cb(e, "GvCHRecord", "C|BindForEditPartnerRecord"));
            // The partner draft stores the IPV date as MM-dd-yyyy.
            Assert.Equal("02-13-2020", RegistrationTests.Node(Path.Combine(Doc, "KRAPartnerRecords_" + no + "_" + Co + "_F_Inserting"), "IPVDate"));   // as saved rows have it
            // Editing the partner row returns its name.
            Assert.Contains("Ravi", Cb(e, "GvCHRecord", "E|0"));
        }

        [Fact]
        public void DraftWithOnlyItsCommonPartIsOpenedSavedAndSubmitted()
        {
            string no = "CO" + tag;
            var a = Form();
            a.Fields["TxtAppliNo"] = no;
            // Saving only the common part leaves an unsaved draft with just that part.
            Assert.Equal("T", Cp(Cb(a, "CbpComon", "SaveCommon~" + no), "cpSaveCmn"));
            var e = Form();
            Grid(e, "BindUnSavedEntries~" + Co);
            // Find asserts the draft has exactly one row in the unsaved list, and edit returns its
            // application number.
            Assert.Equal(no, Cp(Cb(e, "GridEntryRecord", "E|" + Find(e, no).Single()), "cpAplicatnNo"));
            Chain(e, "CbpComon BindForEditCmn~" + no + " cpBindForCmnEdit", "CbpIdntty BindForEditIdntty", "CbpAdrs BindForEditAdrs", "CbpOthrDtls BindForEditOthrDtls");
            // The unset combos read as "0".
            Assert.Equal(new[] { "0", "0" }, new[] { "ComboOccupation", "ComboAnnualIncm" }.Select(f => e.Fields[f]));   // their Select entries
            e.Fields["TxtAddress1"] = "9 Hill Road";
            Chain(e, "CbpAdrs SaveAdrs cpSaveAdrs", "CbpOthrDtls SubmitOthrDtls cpSaved");
            // The submitted row stores occupation 0.
            Assert.Equal("9 Hill Road|0", Kyc(no, "kycmain_caddress1 || '|' || kycmain_occupation"));
        }

        [Fact]
        public void UnsavedDraftIsDeletedOnlyByItsCreator()
        {
            string no = "UD" + tag, draft = Path.Combine(Doc, "KRA_" + no + "_" + Co + "_F_Inserting");
            var a = Form();
            a.Fields["TxtAppliNo"] = no;
            Assert.Equal("T", Cp(Cb(a, "CbpComon", "SaveCommon~" + no), "cpSaveCmn"));
            // A second login, not the draft's creator.
            var u = Form("user2");
            Grid(u, "BindUnSavedEntries~" + Co);
            int vi = Find(u, no).Single();
            // Another user's edit answers cpUserMatching "F".
            Assert.Equal("F", Cp(Cb(u, "GridEntryRecord", "E|" + vi), "cpUserMatching"));
            // Their delete answers cpAnotherUser "T" and the file stays.
            Assert.Equal("T", Cp(Cb(u, "GridEntryRecord", "D|" + vi), "cpAnotherUser"));
            Assert.True(File.Exists(draft));
            Grid(a, "BindUnSavedEntries~" + Co);
            // The creator's delete sends no cpAnotherUser; the file and its row are gone.
            Assert.Null(Cp(Cb(a, "GridEntryRecord", "D|" + Find(a, no).Single()), "cpAnotherUser"));
            Assert.False(File.Exists(draft));
            Assert.Empty(Find(a, no));
        }

        [Fact]
        public void UnsavedDraftsAreDeletedOneAfterAnotherFromOneList()
        {
            string[] no = Enumerable.Range(1, 4).Select(i => "U" + i + tag).ToArray();
            var a = Form();
            foreach (string n in no) { a.Fields["TxtAppliNo"] = n; Assert.Equal("T", Cp(Cb(a, "CbpComon", "SaveCommon~" + n), "cpSaveCmn")); }
            Grid(a, "BindUnSavedEntries~" + Co);
            // Deletes in the order 0, 3, 1 without rebinding the list. Find reads every page again
            // each time, so each index is current.
            foreach (int k in new[] { 0, 3, 1 })
            {
                Cb(a, "GridEntryRecord", "D|" + Find(a, no[k]).Single());
                Assert.False(File.Exists(Draft(no[k])));
            }
            // Only the third draft remains, listed once.
            Assert.Equal(new[] { 0, 0, 1, 0 }, no.Select(n => Find(a, n).Count));
            Assert.True(File.Exists(Draft(no[2])));
        }

        [Fact]
        public void FetchPagesByTenWithinTheDatesAndTheChosenClients()
        {
            string b = Books(12);
            var s = Form(selection: b);
            string r = Grid(s, "FetchClientDetail");
            // "ShowBtnClick~1~2~12" reads as page 1 of 2 with 12 records, and the page shows ten
            // rows.
            Assert.Equal(new object[] { "ShowBtnClick~1~2~12", 10 }, new object[] { Cp(r, "cpRefreshNavPanel"), Rows(r).Count });
            r = Grid(s, "SearchByNavigation~2~PageNav");
            Assert.Equal("PageNav~2~2~12", Cp(r, "cpRefreshNavPanel"));
            // Page 2 holds the last two clients.
            Assert.Equal(new[] { Client(11), Client(12) }, Ids(r));
            Assert.Equal(10, Rows(Grid(s, "SearchByNavigation~1~PageNav")).Count);
            // The filter row's fields appear in the reply.
            Assert.Contains("GridEntryRecord$DXF", Grid(s, "BindFilter~1~s"));
            s.Fields["RecordToDt"] = "01-01-2001";   // a new fetch lists what the database holds for the dates chosen now
            // With the narrowed dates no nav panel comes back.
            Assert.Null(Cp(Grid(s, "FetchClientDetail"), "cpRefreshNavPanel"));
            // By client: the selection as the lookup leaves it ('id','id' and five '~').
            r = Grid(Form(selection: "'" + Client(2) + "','" + Client(5) + "'~~~~~", group: "Client"), "FetchClientDetail");
            // One page holding the two chosen clients.
            Assert.Equal("ShowBtnClick~1~1~2", Cp(r, "cpRefreshNavPanel"));
            Assert.Equal(new[] { Client(2), Client(5) }, Ids(r));
        }

        [Fact]
        public void EditListMergesDatabaseRowsWithSavedDraftsOnce()
        {
            string[] no = { "DB" + tag, "BO" + tag, "BT" + tag, "SD" + tag, "SN" + tag };   // in the database, in both (two in a row), a saved draft only, one of type N
            // The first three go into the database.
            foreach (string n in no.Take(3))
                Site.Sql("insert into master_kycmain (kycmain_companyid, kycmain_clienttype, kycmain_applicationno, kycmain_firstname, kycmain_createuser) values (@p0, 'I', @p1, 'Db', 1)", Co, n);
            // The last four become saved drafts. The type N draft is marked by its ClientType, and
            // FName "Draft" marks the draft's rows.
            foreach (string n in no.Skip(1))
                new XElement("NewDataSet", new XElement("KRA", new[] { "RowID", "ClientType", "FormNo", "ApplicatnNo", "ClntID", "ClntUCC", "FName", "MName", "LName", "DOB",
                    "Adrs1", "Adrs2", "Adrs3", "PAdrs1", "PAdrs2", "PAdrs3", "Status", "CreatedBy", "CreateDateTime" }
                    .Select(f => new XElement(f, f == "ClientType" ? (n == no[4] ? "N" : "I") : f == "ApplicatnNo" ? n : f == "FName" ? "Draft" : f == "CreatedBy" ? "1" : ""))))
                    .Save(Path.Combine(Doc, "KRA_" + n + "_" + Co + "_F_Saved"));
            var e = Form();
            // The edit list is fetched and answers with a nav panel.
            Assert.NotNull(Cp(Grid(e, "FetchClientDetailForEdit"), "cpRefreshNavPanel"));
            // The other client type's draft leaves no empty row: each row shows more than its number.
            Assert.DoesNotContain(AllRows(e), x => Regex.IsMatch(Regex.Replace(x, "<[^>]*>|&nbsp;|Edit|Delete|\\s", ""), "^\\d*$"));
            Grid(e, "BindFilter~1~s");
            // Filtering column 3 on the tag matches every application number here.
            e.Fields["GridEntryRecord$DXF3"] = tag;
            var rows = Rows(Cb(e, "GridEntryRecord", "F|"));
            // Each application is listed once, whether it is in the database, a draft or both; the
            // type N draft is not listed.
            Assert.Equal(new[] { 1, 1, 1, 1, 0 }, no.Select(n => rows.Count(x => x.Contains(n))));
            // Where both exist, the row shows the draft's values.
            Assert.Contains("Draft", rows.Single(x => x.Contains(no[1])));
            // The draft's row opens the draft; the database's row is written into a draft of its own.
            string r = Cb(e, "GridEntryRecord", "E|" + rows.FindIndex(x => x.Contains(no[1])));
            // Edit on a draft's row answers cpUnsavedClientBind with its client type.
            Assert.Equal(new[] { "I", no[1] }, new[] { Cp(r, "cpUnsavedClientBind"), Cp(r, "cpAplicatnNo") });
            r = Cb(e, "GridEntryRecord", "E|" + rows.FindIndex(x => x.Contains(no[0])));
            Assert.Equal(new[] { null, no[0] }, new[] { Cp(r, "cpUnsavedClientBind"), Cp(r, "cpAplicatnNo") });
            // Edit on a database-only row answers no cpUnsavedClientBind but writes an _Inserting
            // draft for it.
            Assert.True(File.Exists(Path.Combine(Doc, "KRA_" + no[0] + "_" + Co + "_F_Inserting")));
        }
    }
}
