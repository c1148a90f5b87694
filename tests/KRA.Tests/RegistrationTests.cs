/*
 * Drives the KRA registration form through Site callbacks and checks both the draft XML files kept
 * in the KraDoc folder and the rows written to master_kycmain. Draft, partner and document file
 * names combine the application number, company code, profile and status, as Draft, Partners and
 * Docs build them, and Node reads a single element of such a file. A test sets company and client
 * type with Form, then saves the common part under a fresh number with Common before section
 * callbacks act on that draft. Numbers handed out by No are recorded, so Dispose deletes their
 * files and master_kycmain rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace KRA.Tests
{
    /// <summary>A new application on the registration form, from its first section to the database.</summary>
    public class RegistrationTests : IDisposable
    {
        /// <summary>
        /// Read once per class: the KraDoc folder, the first company by cmp_id, and the admin's
        /// user id as text, which drafts store in CreatedBy.
        /// </summary>
        static readonly string Folder = Site.KraDoc;
        static readonly string Co = Site.Sql("select cmp_internalid from tbl_master_company order by cmp_id limit 1").ToString();
        static readonly string Admin = Site.Sql("select user_id::text from tbl_master_user where user_loginId = 'admin'").ToString();
        readonly List<string> nos = new List<string>();   // application numbers of this test: their files and rows go after it

        public void Dispose()
        {
            foreach (string no in nos)
            {
                // The pattern *_no_* matches the draft, partner and document files of every
                // profile and status, since each name holds the number between underscores.
                foreach (string f in Directory.GetFiles(Folder, "*_" + no + "_*")) File.Delete(f);
                Site.Sql("delete from master_kycmain where kycmain_applicationno = @p0", no);
            }
        }

        /// <summary>
        /// RT plus eight hex characters; the number is recorded before it is returned, so Dispose
        /// cleans up even if the test fails right after.
        /// </summary>
        string No() { nos.Add("RT" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper()); return nos.Last(); }
        static string F(string name) { return Path.Combine(Folder, name); }
        /// <summary>
        /// With the defaults, number RT1A2B3C4D and company code X give
        /// KRA_RT1A2B3C4D_X_F_Inserting; status Saved or profile M name other files for the same
        /// number.
        /// </summary>
        static string Draft(string no, string status = "Inserting", string profile = "F") { return F("KRA_" + no + "_" + Co + "_" + profile + "_" + status); }
        static string Partners(string no) { return F("KRAPartnerRecords_" + no + "_" + Co + "_F_Inserting"); }
        /// <summary>
        /// Loads the whole file and returns the text of the first element of that name at any
        /// depth; First throws when there is none.
        /// </summary>
        internal static string Node(string file, string element) { return XElement.Load(file).Descendants(element).First().Value; }

        static string Cp(string reply, string name)
        {
            // Uses the first match only, its value running to the next quote, comma or closing
            // brace whether quoted or not; a literal null or no match gives C# null.
            var m = Regex.Match(reply, "\"" + name + "\":\"?([^\",}]*)");
            return m.Success && m.Groups[1].Value != "null" ? m.Groups[1].Value : null;
        }

        /// <summary>A new form with the first company and client type I or N chosen, as the browser posts it.</summary>
        static Site Form(string type = "I")
        {
            var site = new Site();
            site.Open("/KRA/RegistrationForm.aspx");
            site.Fields["ComboCompany"] = Co;
            site.Fields["ComboClType"] = type;
            return site;
        }

        /// <summary>The common part saved (or renumbered) under the application number typed in the form.</summary>
        static string Common(Site site, string no, string cmd = "SaveCommon")
        {
            // The number goes both into TxtAppliNo and into the callback parameter after the
            // tilde.
            site.Fields["TxtAppliNo"] = no;
            return site.Callback("CbpComon", cmd + "~" + no);
        }

        static void HandDraft(string path, string by)
        {
            // One KRA row with RowID, FormNo and CreatedBy; the number-check test passes the
            // admin's id or -1 as its creator.
            new XElement("NewDataSet", new XElement("KRA", new XElement("RowID", "1"), new XElement("FormNo", "77"), new XElement("CreatedBy", by))).Save(path);
        }

        /// <summary>Document records of the application: one row per type id ("c" before it: a contact person's).</summary>
        static void Docs(string no, params string[] types)
        {
            // A "c" prefix marks a contact person's document: "c6" writes type id 6, source
            // 6~x.png and ApplicableFor ContactPerson. RowID counts from 1, and the file name has
            // no status suffix.
            new XElement("NewDataSet", types.Select((t, i) => new XElement("KRADocRecord", new XElement("RowID", i + 1),
                new XElement("doc_documentTypeId", t.TrimStart('c')), new XElement("doc_source", t.TrimStart('c') + "~x.png"),
                new XElement("ApplicableFor", t[0] == 'c' ? "ContactPerson" : "Customer/Client")))).Save(F("KRADocRecords_" + no + "_" + Co + "_F"));
        }

        [Fact]
        public void NewFormOpensWithItsListsAndTheDatabaseDate()
        {
            // Each list must show the first row its query returns.
            string html = new Site().Open("/KRA/RegistrationForm.aspx");
            foreach (string sql in new[] { "cmp_name from tbl_master_company", "pro_professionName from tbl_master_profession",
                "IdentityProof_Description from Master_IdentityProof", "dty_documentType from tbl_master_documentType where dty_mandatory = 1" })
                Assert.Contains(">" + Site.Sql("select " + sql + " limit 1") + "</option>", html);
            // AppliDt must carry the database's date from now(), not the test machine's, in
            // dd-MM-yyyy.
            Assert.Matches("name=\"AppliDt\"[^>]*value=\"" + ((DateTime)Site.Sql("select now()::timestamp")).ToString("dd-MM-yyyy") + "\"", html);
            // The IPV type shows Sub Broker, whose list the IPV-by box offers; the load-time list of tax statuses keeps the incomes' NetWorth.
            Assert.Contains("<option value=\"SB\" selected=\"selected\">Sub Broker</option>", html);
            Assert.Contains(">NetWorth</option>", html);
            // Signed out, the form sends the browser to sign in.
            Assert.Contains("<script>SignOff();</script>", new Site("nobody" + Guid.NewGuid().ToString("N")).Open("/KRA/RegistrationForm.aspx"));
        }

        [Fact]
        public void FormNumberAndTheListsThatDependOnAChoice()
        {
            var site = Form();
            string reply = site.Callback("CbpFormNo", "FormNoGenerate~" + Co);
            // FormNoGenerate replies with a TxtFormNo input whose digits are the form number,
            // which trans_kradocid must tie to the company.
            string formNo = Regex.Match(Regex.Match(reply, "<input[^>]*name=\"TxtFormNo\"[^>]*>").Value, "value=\"(\\d+)\"").Groups[1].Value;
            Assert.Equal(Co, Site.Sql("select kradoc_companyid from trans_kradocid where kradoc_docno = @p0", formNo));
            // A fresh number answers no cpAppliNoCheck at all.
            Assert.Null(Cp(site.Callback("CbpAppliNo", "CheckAppliNoExist~" + No()), "cpAppliNoCheck"));
            foreach (var c in new[] {   // control, parameter, an item of the list it gets, an item it must not get
                new[] { "ComboStatus", "NonIndividualBind~Non-Individual", "Private Limited Co", "Resident Individual" },
                new[] { "ComboStatus", "IndividualBind~Individual", "Resident Individual", "Private Limited Co" },
                new[] { "ComboStatus", "E_NonIndividualBind", "\"cpStopAfteOneBind\":\"Yes\"", "Sole Proprietorship" },
                new[] { "ComboAnnualIncm", "N", "value=\"27\"", "value=\"17\"" }, new[] { "ComboAnnualIncm", "I", "value=\"17\"", "value=\"27\"" },
                new[] { "cmbAccHolderType", "1", "US Person", "Not Applicable" }, new[] { "ddlgrouptype", "GroupTypeBind", "Relationship", "Branch" },
                new[] { "CbpIpvBy", "BindIPVBy~BO", "BO\\&#39; and", "Partner~" }, new[] { "CbpCHIpvBy", "BindIPVCHBy~BO", "Partner~", "Main~" } })
            {
                // Each row's callback reply must hold the expected item and lack the other one.
                reply = site.Callback(c[0], c[1]);
                Assert.Contains(c[2], reply);
                Assert.DoesNotContain(c[3], reply);
            }
        }

        [Fact]
        public void NumberCheck_InTheDatabase_SubmittedByTheUser_UnderAnotherProfile_OrAnotherUsersDraft()
        {
            var site = Form();
            string inDb = No(), mine = No(), otherProfile = No(), otherUser = No();
            Site.Sql("insert into master_kycmain (kycmain_companyid, kycmain_applicationno) values (@p0, @p1)", Co, inDb);
            HandDraft(Draft(mine, "Saved"), Admin);
            HandDraft(Draft(otherProfile, "Saved", "M"), Admin);
            HandDraft(Draft(otherUser), "-1");
            // Answers in order: a row in master_kycmain gives Exist, the admin's own saved draft
            // UserSaved, a saved draft under profile M Invalid, and an Inserting draft created by
            // user -1 Final.
            Assert.Equal(new[] { "Exist", "UserSaved", "Invalid", "Final" },
                new[] { inDb, mine, otherProfile, otherUser }.Select(n => Cp(site.Callback("CbpAppliNo", "CheckAppliNoExist~" + n), "cpAppliNoCheck")));
        }

        [Fact]
        public void SectionsAreSavedIntoTheDraft_AndResetDiscardsIt()
        {
            var site = Form();
            string no = No();
            string[] flags = { "Identitys", "Gender", "OtherDetails", "IPVDone" };   // a section's flag and codes reach the draft when it is saved
            // Saving the common part answers number!relative draft path and creates the draft with
            // all four flags empty.
            Assert.Equal(no + "!../KRA/KRADoc/KRA_" + no + "_" + Co + "_F_Inserting", Cp(Common(site, no), "cpSetAplinoXML"));
            Assert.Equal(new[] { "", "", "", "" }, flags.Select(e => Node(Draft(no), e)));
            site.Fields["TxtApplicntName"] = "Meera";
            site.Fields["TxtPan"] = "ABCPM1234K";
            // With the female radio chosen, the identity save writes Gender F and Identitys Y.
            site.Fields["rdMale"] = "0";
            site.Fields["rdFemale"] = "1";
            Assert.Equal("T", Cp(site.Callback("CbpIdntty", "SaveIdntty~1"), "cpSaveIdntty"));
            Assert.Equal(new[] { "Y", "F", "", "" }, flags.Select(e => Node(Draft(no), e)));
            site.Fields["TxtAddress1"] = "4 Lake Road";
            Assert.Equal("T", Cp(site.Callback("CbpAdrs", "SaveAdrs"), "cpSaveAdrs"));
            // A jurisdiction address typed apart: its state comes back into the state combo.
            site.Fields["cmbJDAddressType"] = "3";
            site.Fields["cmbJDState"] = "4";
            site.Fields["txtJDDistrict"] = "Mysuru";
            site.Callback("CbpAdrs", "SaveAdrs");
            // The identity rebind must show cmbJDState with the value 4 saved with the
            // jurisdiction address.
            Assert.Contains("name=\"cmbJDState\" id=\"cmbJDState_V\" value=\"4\"", site.Callback("CbpIdntty", "BindForEditIdntty"));
            // One taken from the permanent address, which has no proof chosen.
            site.Fields["cmbJDAddressType"] = "2";
            site.Fields["ComboRegAdrs"] = "";
            Assert.Equal("T", Cp(site.Callback("CbpAdrs", "SaveAdrs"), "cpSaveAdrs"));
            site.Fields["ComboOccupation"] = "2";
            // Other details save answers cpShowSubmit T, with OtherDetails Y and IPVDone N in the
            // draft.
            Assert.Equal("T", Cp(site.Callback("CbpOthrDtls", "SaveOthrDtls"), "cpShowSubmit"));
            Assert.Equal(new[] { "Y", "F", "Y", "N" }, flags.Select(e => Node(Draft(no), e)));
            // The draft must hold the typed values and the admin's id in CreatedBy.
            Assert.Equal(new[] { no, "Meera", "ABCPM1234K", "1", "4 Lake Road", "2", Admin },
                new[] { "ApplicatnNo", "FName", "PanNo", "Status", "Adrs1", "Occupation", "CreatedBy" }.Select(e => Node(Draft(no), e)));
            // Reset answers T and deletes the draft file.
            Assert.Equal("T", Cp(site.Callback("CbpOthrDtls", "Reset"), "cpReset"));
            Assert.False(File.Exists(Draft(no)));
        }

        [Fact]
        public void UpdtCommonRenamesTheDraftWithItsPartnerAndDocumentFiles()
        {
            var site = Form("N");
            string a = No(), b = No();
            Common(site, a);
            File.WriteAllText(Partners(a), "<NewDataSet />");
            Docs(a, "1");
            // Renumbering from a to b leaves no file with _a_ in its name; the draft's ApplicatnNo
            // becomes b and the partner and document files move to b's names.
            Assert.StartsWith(b + "!", Cp(Common(site, b, "UpdtCommon"), "cpSetAplinoXML"));
            Assert.Empty(Directory.GetFiles(Folder, "*_" + a + "_*"));
            Assert.Equal(b, Node(Draft(b), "ApplicatnNo"));
            Assert.True(File.Exists(Partners(b)) && File.Exists(F("KRADocRecords_" + b + "_" + Co + "_F")));
        }

        [Fact]
        public void SavingOtherDetailsReadsInTheDocumentsOfTheFormNumber()
        {
            var site = Form();
            string reply = site.Callback("CbpFormNo", "FormNoGenerate~" + Co);
            // The form number is read from the reply and posted back in TxtFormNo, so the
            // documents inserted under it belong to this form.
            string formNo = site.Fields["TxtFormNo"] = Regex.Match(Regex.Match(reply, "<input[^>]*name=\"TxtFormNo\"[^>]*>").Value, "value=\"(\\d+)\"").Groups[1].Value;
            foreach (int t in new[] { 1, 2, 3 })   // as the larger program's document upload leaves them
                Site.Sql("insert into tbl_master_document (doc_contactid, doc_documenttypeid, doc_documentname, doc_source) values (@p0, @p1, 'Doc', @p1 || '~x.png')", formNo, t);
            Site.Sql("insert into tbl_master_document (doc_contactid, doc_documenttypeid, doc_documentname, doc_source) values (@p0, 4, 'Doc', '')", formNo);   // no file yet
            Common(site, No());
            Assert.Equal("T", Cp(site.Callback("CbpOthrDtls", "SaveOthrDtls"), "cpBindForEditOthrDtls"));
            // The page answers the flag with the rebind, which reads the documents in.
            site.Callback("CbpOthrDtls", "BindForEditOthrDtls");
            // After the rebind, the image check must pass.
            Assert.Equal("T", Cp(site.Callback("CbpImage", "CheckImage"), "cpImageChecked"));
        }

        /// <summary>
        /// Arguments are client type, whether a partner file exists, the cp flag read, its expected
        /// answer, and the document types written, where none means no document file.
        /// </summary>
        [Theory]
        [InlineData("I", false, "cpDocumentCheckng", "F")]   // no document file
        [InlineData("I", false, "cpDocumentCheckng", "Less", "1", "2")]
        [InlineData("I", false, "cpDocumentCheckng", "Less", "1", "2", "5")]
        [InlineData("I", false, "cpDocumentCheckng", "Exist", "1", "2", "2")]
        [InlineData("I", false, "cpImageChecked", "T", "1", "2", "3")]
        [InlineData("N", false, "cpPartnerCheckng", "F", "1", "2", "3")]
        [InlineData("N", true, "cpPartnerDocumentCheckng", "F", "1", "2", "3")]
        [InlineData("N", true, "cpImageChecked", "T", "1", "2", "3", "c6")]
        public void DocumentsCheckAnswers(string type, bool partners, string flag, string answer, params string[] docs)
        {
            var site = Form(type);
            string no = No();
            Common(site, no);
            if (docs.Length > 0) Docs(no, docs);
            if (partners) File.WriteAllText(Partners(no), "<NewDataSet />");
            Assert.Equal(answer, Cp(site.Callback("CbpImage", "CheckImage"), flag));
        }

        [Fact]
        public void SubmitMakesTheDraftSaved_WritesTheApplication_AndAuthorizationListsIt()
        {
            var site = Form();
            string no = No();
            Common(site, no);
            site.Fields["TxtApplicntName"] = "Nisha";
            site.Fields["TxtMobileNo"] = "9830099999";
            site.Callback("CbpIdntty", "SaveIdntty~1");
            site.Callback("CbpAdrs", "SaveAdrs");
            site.Callback("CbpOthrDtls", "SaveOthrDtls");
            // Submit answers cpSaved T and turns the Inserting draft into the Saved one with the
            // same content.
            Assert.Equal("T", Cp(site.Callback("CbpOthrDtls", "SubmitOthrDtls"), "cpSaved"));
            Assert.False(File.Exists(Draft(no)));
            Assert.Equal("Nisha", Node(Draft(no, "Saved"), "FName"));
            // Other details saved again after the submit are bound again from the saved draft.
            site.Callback("CbpOthrDtls", "SaveOthrDtls");
            Assert.Equal("T", Cp(site.Callback("CbpOthrDtls", "BindForEditOthrDtls"), "cpBindForEditOthrDtls"));
            // The row must hold first name, mobile, entry type ADD and the admin as creator,
            // joined by | for one comparison.
            Assert.Equal("Nisha|9830099999|ADD|" + Admin, Site.Sql("select concat_ws('|', kycmain_firstname, kycmain_mobile, kycmain_entrytype, kycmain_createuser) from master_kycmain where kycmain_applicationno = @p0", no));

            var auth = new Site();   // its list, with the filter row on and the number typed in the Application No filter
            auth.Open("/KRA/KraAuthentication.aspx");
            // C|s turns on the filter row; its GvAuthRecord$DXS state is posted back with the
            // number in filter field DXF3, so Show lists the new application.
            auth.Fields["GvAuthRecord$DXS"] = Regex.Match(auth.Callback("GvAuthRecord", "C|s"), "name=\"GvAuthRecord\\$DXS\" value=\"([^\"]*)\"").Groups[1].Value;
            auth.Fields["GvAuthRecord$DXF3"] = no;
            Assert.Contains(">" + no + "<", auth.Callback("GvAuthRecord", "C|Show"));
        }
    }
}
