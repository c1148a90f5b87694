/*
 * Drives the registration form through a signed-in Site to test the related persons of a
 * non-individual application and the page's type-ahead and selection lookups. NewApplication
 * generates a form number, saves the common part under a random application number and adds each
 * named person through grid callbacks. Cb sends a callback and copies the reply's re-rendered
 * inputs into the site's fields, so the grid state goes back with the next callback; Flag reads
 * one string property from a reply. Tests then edit, delete and submit persons and check the grid
 * markup, the saved XML file and the database. The lookup tests take the query the page embeds and
 * post it to the list handler.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace KRA.Tests
{
    /// <summary>Related persons of a non-individual application, and the lookup lists (selection and type-ahead).</summary>
    public class RelatedPersonTests
    {
        /// <summary>
        /// Company id used for every application these tests create and in their database checks.
        /// </summary>
        const string Company = "COR0000001";

        /// <summary>
        /// First 8 hex characters of a new GUID, appended to names so this run's rows can be told
        /// apart in replies and queries.
        /// </summary>
        static string Uniq() { return Guid.NewGuid().ToString("N").Substring(0, 8); }

        /// <summary>A control callback whose re-rendered inputs (grid state, edit form) go back with the next one.</summary>
        static string Cb(Site site, string id, string param, Dictionary<string, string> values = null)
        {
            // The leading '|' is stripped before the markup is scanned.
            string reply = site.Callback(id, param, values).TrimStart('|');
            // Each named input in the reply overwrites the field of that name; inputs absent from
            // the reply keep their earlier values.
            foreach (Match m in Regex.Matches(reply, @"<input\b[^>]*\bname=""([^""]+)""[^>]*>"))
            {
                // Checkbox, radio and button inputs are skipped, since their value attribute
                // doesn't say whether they are set.
                if (Regex.IsMatch(m.Value, @"type=""(checkbox|radio|button)""")) continue;
                var v = Regex.Match(m.Value, @"\bvalue=""([^""]*)""");
                // An input with no value attribute stores an empty string, so a stale value isn't
                // sent again.
                site.Fields[m.Groups[1].Value] = v.Success ? WebUtility.HtmlDecode(v.Groups[1].Value) : "";
            }
            return reply;
        }

        /// <summary>
        /// Finds "name":"value" in the reply and returns the value, or null when the property is
        /// absent; the name goes into the pattern unescaped, so it must hold no regex characters.
        /// </summary>
        static string Flag(string reply, string name)
        {
            var m = Regex.Match(reply, "\"" + name + "\":\"([^\"]*)\"");
            return m.Success ? m.Groups[1].Value : null;
        }

        /// <summary>A new non-individual application with its common part saved and these related persons added.</summary>
        static Site NewApplication(out string appNo, params string[] persons)
        {
            var site = new Site();
            site.Open("/KRA/RegistrationForm.aspx");
            site.Fields["ComboCompany"] = Company;
            site.Fields["ComboClType"] = "N";
            // The form number is generated before the common part is saved; only the reply's
            // inputs are kept.
            Cb(site, "CbpFormNo", "FormNoGenerate~" + Company);
            // Random 8-digit application number from 10000000 to 99999998, since Next's upper
            // bound is exclusive; a clash with an earlier run is not checked.
            appNo = (new Random().Next(10000000, 99999999)).ToString();
            site.Fields["TxtAppliNo"] = appNo;
            // "T" in cpSaveCmn means the common part was saved, which the person grid needs before
            // rows are added.
            Assert.Equal("T", Flag(Cb(site, "CbpComon", "SaveCommon~" + appNo), "cpSaveCmn"));
            foreach (string name in persons)
            {
                // Every person gets the same PAN, address and IPV details; only the name differs.
                // The hidden IPV field's last "~" part is the id later read back from the saved
                // file.
                var f = new Dictionary<string, string> { { "TxtCHName", name }, { "TxtCHPan", "ABCDE1234F" }, { "TxtCHAddress1", "1 Park Street" },
                    { "TxtCHPin", "700001" }, { "TxtCHMobileNo", "9830000000" }, { "ComboCHCountry", "1" }, { "ComboCHState", "1" }, { "ComboCHCity", "1" },
                    { "ComboRelWthapli", "1" }, { "ComboCHIPVConType", "SB" }, { "rdCHPep", "4" }, { "CHIpvDt", "01-02-2024" },
                    { "TxtCHIPVby", "Suresh K Das" }, { "TxtCHIPVby_hidden", "Partner~Partner~SBA0000001" } };
                // Set on the site rather than passed as values, so they stay in the fields for
                // later callbacks.
                foreach (var kv in f) site.Fields[kv.Key] = kv.Value;
                // Each person must be acknowledged with cpRecordAdded "T".
                Assert.Equal("T", Flag(Cb(site, "GvCHRecord", "C|SaveRecords~4~" + appNo), "cpRecordAdded"));
            }
            return site;
        }

        [Fact]
        public void RelatedPersons_AddEditDelete_SubmittedWithTheApplication()
        {
            string a = "Ravi" + Uniq(), b = "Sita" + Uniq(), a2 = "Ravindra" + Uniq(), appNo;
            var site = NewApplication(out appNo, a, b);

            // "E|0" opens row 0's edit form, whose name input holds the first person's name.
            string form = Cb(site, "GvCHRecord", "E|0");
            Assert.Contains("value=\"" + a + "\"", form);
            // Edit-form fields carry the GvCHRecord$DXEF$ prefix and an E suffix; the city becomes
            // id 3 with text Mumbai, the text the updated row must show.
            site.Fields["GvCHRecord$DXEF$TxtCHNameE"] = a2;
            site.Fields["GvCHRecord$DXEF$ComboCHCityE"] = "3";
            site.Fields["GvCHRecord$DXEF$ComboCHCityE$T"] = "Mumbai";
            // cpUpdated "U" marks success; the row must show the new name, the unchanged PAN and
            // address, and the new city.
            string updated = Cb(site, "GvCHRecord", "C|Update~1~1~3~4~SB~1");
            Assert.Equal("U", Flag(updated, "cpUpdated"));
            Assert.Contains("<td>" + a2 + "</td><td>ABCDE1234F</td><td>1 Park Street</td><td>Mumbai</td>", updated);
            // The pattern takes the table row holding a2 without crossing an earlier </tr>, and
            // checks it shows the IPV person's name.
            Assert.Contains(">Suresh K Das</td>", Regex.Match(updated, "<tr[^>]*>(?:(?!</tr>).)*" + a2 + ".*?</tr>", RegexOptions.Singleline).Value);   // the IPV person by name, as the edit form showed it
            // The in-progress partner file under KraDoc, named from appNo and company, must store
            // the id from the hidden IPV field.
            Assert.Equal("SBA0000001", XElement.Load(Path.Combine(Site.KraDoc, "KRAPartnerRecords_" + appNo + "_" + Company + "_F_Inserting")).Descendants("IPVDoneBy").First().Value);   // and by id

            // "D|1" deletes the second row, b, confirmed by cpAfterRowDeleted "D".
            string deleted = Cb(site, "GvCHRecord", "D|1");
            Assert.Equal("D", Flag(deleted, "cpAfterRowDeleted"));
            Assert.DoesNotContain(b, deleted);

            // Submitting writes the persons to the database; aggregating this application's detail
            // names must give just a2, so both the delete and the rename reached the saved rows.
            Assert.Equal("T", Flag(Cb(site, "CbpOthrDtls", "SubmitOthrDtls"), "cpSaved"));
            Assert.Equal(a2, Site.Sql("select string_agg(d.KYCDetail_Name, ',') from Master_KYCDetail d join master_kycmain m on m.kycmain_id = d.KYCDetail_MainID" +
                " where m.kycmain_applicationno = @p0 and m.kycmain_companyid = @p1", appNo, Company));
        }

        [Fact]
        public void BindForEditPartnerRecord_SavedApplicationsPersonsComeBackForEdit()
        {
            string a = "Anil" + Uniq(), appNo;
            var site = NewApplication(out appNo, a);
            // After the submit, BindForEditPartnerRecord reloads the saved persons; that reply
            // carries cpRecordAdded "F" and shows the saved name.
            Assert.Equal("T", Flag(Cb(site, "CbpOthrDtls", "SubmitOthrDtls"), "cpSaved"));
            string bound = Cb(site, "GvCHRecord", "C|BindForEditPartnerRecord");
            Assert.Equal("F", Flag(bound, "cpRecordAdded"));
            Assert.Contains("<td>" + a + "</td>", bound);
            // Edits go to the file prepared for edit.
            Cb(site, "GvCHRecord", "E|0");
            site.Fields["GvCHRecord$DXEF$TxtCHAddress1E"] = "2 Lake Road";
            // The update reply must show the new address.
            Assert.Contains("2 Lake Road", Cb(site, "GvCHRecord", "C|Update~1~1~1~4~SB~1"));
        }

        [Fact]
        public void Update_BlankNameRefused_DeletingLastRowEmptiesGrid()
        {
            string a = "Mina" + Uniq(), appNo;
            var site = NewApplication(out appNo, a);
            Cb(site, "GvCHRecord", "E|0");
            // A blank name is refused with cpUpdtAlrt "Name" and no cpUpdated.
            site.Fields["GvCHRecord$DXEF$TxtCHNameE"] = "";
            string refused = Cb(site, "GvCHRecord", "C|Update~1~1~1~4~SB~1");
            Assert.Equal("Name", Flag(refused, "cpUpdtAlrt"));
            Assert.Null(Flag(refused, "cpUpdated"));
            // "X|" cancels the edit, so rebinding still shows the original name.
            Cb(site, "GvCHRecord", "X|");
            Assert.Contains("<td>" + a + "</td>", Cb(site, "GvCHRecord", "C|BindForEditPartnerRecord"));

            // Deleting row 0, the only row, leaves a grid without the name.
            string empty = Cb(site, "GvCHRecord", "D|0");
            Assert.DoesNotContain(a, empty);
        }

        /// <summary>What the page's CallAjax posts for the typed letters: the lines of matches.</summary>
        static string Ajax(Site site, string query, string letter)
        {
            // The reply holds one line per match; the tests read each line as tab-separated text
            // and id.
            return site.PostTo("/KRA/GenericAjaxList.ashx", new Dictionary<string, string> { { "method", "GenericAjaxList" }, { "query", query }, { "letter", letter } });
        }

        /// <summary>
        /// Undoes the HTML encoding and the script's \' escaping, turning the query quoted in an
        /// onkeyup attribute into what the page's script posts.
        /// </summary>
        static string Unscript(string attr) { return WebUtility.HtmlDecode(attr).Replace("\\'", "'"); }

        [Fact]
        public void TypeAhead_BranchAndIpvBy_OfferMatchesWithTheirIds()
        {
            var site = new Site();
            string html = site.Open("/KRA/RegistrationForm.aspx");
            // The query is the fourth argument of TxtBranch's CallAjax handler; "owra" must match
            // only Howrah Branch, id 2.
            string branchQuery = Unscript(Regex.Match(html, @"id=""TxtBranch"" onkeyup=""CallAjax\(this,&#39;GenericAjaxList&#39;,event,&#39;([^""]*)&#39;\)""").Groups[1].Value);
            Assert.Equal("Howrah Branch [HWH]\t2", Ajax(site, branchQuery, "owra").Trim());

            string first = "Ipv" + Uniq();
            // A contact of type SB with a unique first name and internal id "SBT" plus that name.
            Site.Sql("insert into tbl_master_contact (cnt_internalid, cnt_contacttype, cnt_firstname, cnt_lastname) values (@p0, 'SB', @p1, 'Rao')", "SBT" + first, first);
            // BindIPVBy~SB renders the panel whose CallAjax query starts with tbl_master_contact;
            // the name without its first letter must find the contact, text as first name, two
            // spaces, last name, and id ending in the internal id.
            string panel = Cb(site, "CbpIpvBy", "BindIPVBy~SB");
            string ipvQuery = Unscript(Regex.Match(panel, @"&#39;(tbl_master_contact[^""]*)&#39;\)""").Groups[1].Value);
            string[] cols = Ajax(site, ipvQuery, first.Substring(1)).Trim().Split('\t');
            Assert.Equal(first + "  Rao", cols[0]);
            Assert.Equal("Main~~SBT" + first, cols[1]);
        }

        [Fact]
        public void TypeAhead_TypedTextIsOnlyMatched_SignedOutGetsNothing()
        {
            var site = new Site();
            site.Open("/KRA/RegistrationForm.aspx");
            // The page callback replies "AjaxQuery!" followed by the query; the prefix is cut off.
            string query = site.Callback("__Page", "CallAjax-Branch").TrimStart('|').Substring("AjaxQuery!".Length);
            // Quotes in the typed text are matched as text and find nothing; a Site signed in with
            // an unknown login id also gets an empty reply.
            Assert.Equal("", Ajax(site, query, "x' or '1'='1"));
            Assert.Equal("", Ajax(new Site("nobody" + Uniq()), query, "HWH"));
        }

        [Fact]
        public void BranchSelection_TwoBranchesPicked_ExistingClientFetchListsTheirClients()
        {
            var site = new Site();
            site.Open("/KRA/RegistrationForm.aspx");
            string u = Uniq();
            var ids = new List<string>();
            foreach (string n in new[] { "One", "Two" })
            {
                // Each pass inserts a branch and a client of that branch and company, keeping the
                // branch id returned as text.
                string id = Site.Sql("insert into tbl_master_branch (branch_code, branch_description) values (@p0, @p1) returning branch_id::text", "B" + n + u, "Branch" + n + u).ToString();
                Site.Sql("insert into tbl_master_contact (cnt_internalid, cnt_contacttype, cnt_firstname, cnt_ucc, cnt_branchid, cnt_companyid, cnt_clienttype) values (@p0, 'CL', @p1, @p2, @p3, @p4, 'I')",
                    "CLT" + n + u, "Client" + n + u, "U" + n + u, int.Parse(id), Company);
                ids.Add(id);
            }
            string query = site.Callback("__Page", "CallAjax-Branch").TrimStart('|').Substring("AjaxQuery!".Length);
            // Each branch is found by its full description; its id and text become "id;text", and
            // the two pairs are comma-joined, the form the selection callback takes.
            string picked = string.Join(",", new[] { "One", "Two" }.Select(n => Ajax(site, query, "Branch" + n + u).Trim().Split('\t')).Select(c => c[1] + ";" + c[0]));
            string selection = site.Callback("__Page", "Branch~" + picked).TrimStart('|');
            // The reply is "Branch!" then the ids in the order picked.
            Assert.Equal("Branch!" + ids[0] + "," + ids[1], selection);

            site.Fields["ComboCompany"] = Company;
            site.Fields["ddlGroup"] = "Branch";
            // The ids after the prefix go into the hidden selection field with group Branch, so
            // FetchClientDetail lists both branches' clients.
            site.Fields["txtSelectionID_hidden"] = selection.Substring("Branch!".Length);
            string grid = Cb(site, "GridEntryRecord", "C|FetchClientDetail");
            Assert.Contains("ClientOne" + u, grid);
            Assert.Contains("ClientTwo" + u, grid);
        }

        [Fact]
        public void SelectionReplies_GroupAndClientForms()
        {
            var site = new Site();
            site.Open("/KRA/RegistrationForm.aspx");
            string query = site.Callback("__Page", "CallAjax-Group~Family").TrimStart('|').Substring("AjaxQuery!".Length);
            Assert.Equal("Kolkata Retail\t1", Ajax(site, query, "Kolkata").Trim());
            // Group ids keep the given order: "3;Premium,1;Kolkata Retail" gives "Group!3,1".
            // Client selection keeps the part of each id before '-', quoted: "CLA0000001-RM0001;…"
            // gives 'CLA0000001'.
            Assert.Equal("Group!3,1", site.Callback("__Page", "Group~3;Premium,1;Kolkata Retail").TrimStart('|'));
            Assert.Equal("Client!'CLA0000001','CLA0000002'", site.Callback("__Page", "Client~CLA0000001-RM0001;Rahul [RM0001],CLA0000002-PB0001;Priya [PB0001]").TrimStart('|'));
        }
    }
}
