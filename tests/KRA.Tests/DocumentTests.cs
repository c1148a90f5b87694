/*
 * Builds application drafts and document-record XML files on disk, then drives the image viewer
 * and the delete page through a Site and checks what they render and what they write back.
 * Application writes the files and records each path in made, and Dispose deletes those paths
 * after the test. Viewer and DeletePage open a page for an application. Shown pulls the argument
 * list of the page's imageanchorset script, Cp reads one property from a callback reply, and Node
 * reads element values back from a file. Each test opens a page first and then sends its callbacks
 * through that same Site.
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
    /// <summary>The document viewer (verification) and the delete page of an application.</summary>
    public class DocumentTests : IDisposable
    {
        /// <summary>
        /// Every file Application writes lives under Folder: the draft and the records file at its
        /// top, and each image in a subfolder named by its document type id.
        /// </summary>
        static readonly string Folder = Site.KraDoc;
        readonly List<string> made = new List<string>();   // the files a test made, deleted after it

        /// <summary>
        /// xUnit makes a new instance for each test and disposes it afterwards, so made holds only
        /// this test's files. The type folders made by Directory.CreateDirectory are left in place.
        /// </summary>
        public void Dispose() { foreach (string f in made) File.Delete(f); }

        /// <summary>
        /// These fill the first six of the draft's 80 numbered nodes, in order. Only node 6
        /// (ApplicatnNo) gets a value, the application number.
        /// </summary>
        static readonly string[] DraftFields = { "ClientSource", "ClientType", "CompanyID", "FormNo", "ClntID", "ApplicatnNo" };
        /// <summary>
        /// These are the columns of every KRADocRecord after its RowID. Only doc_documentTypeId,
        /// doc_source and ApplicableFor get values; the rest stay empty.
        /// </summary>
        static readonly string[] DocFields = { "doc_contactId", "doc_documentTypeId", "doc_documentName", "doc_source", "doc_buildingId", "doc_Floor",
            "doc_RoomNo", "doc_CellNo", "doc_FileNo", "CreateDate", "CreateUser", "doc_receivedate", "doc_Note1", "doc_Note2", "ApplicableFor" };

        /// <summary>
        /// An application's files as the registration form writes them: its submitted draft (RowID, then the fields, with
        /// IsDocVerified and IsDocVerifiedContactPerson at nodes 77 and 78, both "-1") and its document records, one row per
        /// type id given ("c" a contact person's); an image file for each type but those in missing. Returns &lt;no&gt;_&lt;company&gt;_F.
        /// </summary>
        string Application(string[] types, params string[] missing)
        {
            // no is "DT" plus eight uppercase hex characters of a new Guid, so repeated runs do
            // not share files. name adds the fixed company part, giving a name of the form
            // DT1A2B3C4D_DOCTEST_F.
            string no = "DT" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper(), name = no + "_DOCTEST_F";
            var kra = new XElement("KRA", new XElement("RowID", "1"));
            // Nodes 1 to 6 come from DraftFields and nodes 77 and 78 are the two verification
            // flags. The others are empty placeholders named F7 to F76, F79 and F80.
            for (int i = 1; i <= 80; i++)
                kra.Add(i == 77 ? new XElement("IsDocVerified", "-1") : i == 78 ? new XElement("IsDocVerifiedContactPerson", "-1")
                    : new XElement(i <= DraftFields.Length ? DraftFields[i - 1] : "F" + i, i == 6 ? no : ""));
            // Both paths go into made before either file is written, so made[made.Count - 2] is
            // the draft path on the next save, and the records file is cleaned up even if a later
            // step throws.
            made.Add(Path.Combine(Folder, "KRA_" + name + "_Saved"));
            made.Add(Path.Combine(Folder, "KRADocRecords_" + name));
            new XElement("NewDataSet", kra).Save(made[made.Count - 2]);
            var docs = new XElement("NewDataSet");
            for (int r = 0; r < types.Length; r++)
            {
                // TrimStart removes the contact-person marker, so "c6" gives type 6. The image is
                // named by the row index r: row 1 of type 2 is 2/<no>_1.png, and doc_source holds
                // "type~file".
                string type = types[r].TrimStart('c'), file = type + "/" + no + "_" + r + ".png";
                var row = new XElement("KRADocRecord", new XElement("RowID", r + 1));
                foreach (string f in DocFields)
                    row.Add(new XElement(f, f == "doc_documentTypeId" ? type : f == "doc_source" ? type + "~" + file
                        : f == "ApplicableFor" ? (types[r][0] == 'c' ? "ContactPerson" : "Customer/Client") : ""));
                docs.Add(row);
                // The type folder is made even when the image is to be missing, so only the file
                // itself is absent.
                Directory.CreateDirectory(Path.Combine(Folder, type));
                // missing is compared with the raw entry, so a contact person's missing image must
                // be given with its "c" prefix.
                if (missing.Contains(types[r])) continue;
                made.Add(Path.Combine(Folder, file));
                File.WriteAllBytes(made[made.Count - 1], new byte[] { 137, 80, 78, 71 });
            }
            docs.Save(Path.Combine(Folder, "KRADocRecords_" + name));
            return name;
        }

        static Site Viewer(string name, string appFor = "Customer/Client")
        {
            var site = new Site();
            // parentF points the viewer at the _Saved draft and docF at the records file. appFor
            // picks which rows, Customer/Client or ContactPerson, the page counts and which draft
            // flag it shows.
            site.Open("/KRA/ImageViewer.aspx?parentF=../KRA/KRADoc/KRA_" + name + "_Saved&docF=KRADocRecords_" + name + "&appFor=" + appFor);
            return site;
        }

        static Site DeletePage(string name)
        {
            var site = new Site();
            // The delete page gets only the records file; no draft is passed.
            site.Open("/KRA/Imagedelete.aspx?docF=KRADocRecords_" + name + "&appFor=Customer/Client");
            return site;
        }

        /// <summary>
        /// Returns the text inside the parentheses of the page's imageanchorset call, or "" when
        /// the page emits none. The lazy .*? stops at the first ");&lt;/script&gt;".
        /// </summary>
        static string Shown(Site site) { return Regex.Match(site.Html, @"<script language='javascript'>imageanchorset\((.*?)\);</script>").Groups[1].Value; }

        static string Cp(string reply, string name)
        {
            // After the name and colon, an optional quote lets both quoted strings and bare
            // numbers match. The value runs up to the next quote, comma or brace. No match, or a
            // bare null, gives null.
            var m = Regex.Match(reply, "\"" + name + "\":\"?([^\",}]*)");
            return m.Success && m.Groups[1].Value != "null" ? m.Groups[1].Value : null;
        }

        static string[] Node(string name, string element)
        {
            // Loads the file afresh and returns every element of that name at any depth, in
            // document order.
            return XElement.Load(Path.Combine(Folder, name)).Descendants(element).Select(e => e.Value).ToArray();
        }

        [Fact]
        public void ViewerShowsTheImagesWithTheirTypeNames_AMissingOneAsNoImage()
        {
            // Rows 0 to 2 are client types 1, 2 and 3, with type 3's image left out. Row 3 is
            // contact person type 6, which the client viewer does not list. Expected: the image
            // paths joined by ~ with "No Image" for the missing one, the type names, the draft's
            // IsDocVerified "-1", and an empty wrong-image list.
            string name = Application(new[] { "1", "2", "3", "c6" }, "3");
            string no = name.Split('_')[0];
            Assert.Equal("'1/" + no + "_0.png~2/" + no + "_1.png~No Image','PAN Card~Address Proof~Photograph','-1',''", Shown(Viewer(name)));
        }

        [Fact]
        public void VerifyingWithAnImageMarkedWrong_IsStoredInTheDraftAndShownOnTheNextOpening()
        {
            string name = Application(new[] { "1", "2", "3" });
            var site = Viewer(name);
            // Marking img2 wrong gives a reply of 3 documents with 2 verified (3 minus 1).
            string reply = site.Callback("CbpSuggestdocument", "openpopup~1~img2");
            Assert.Equal(new[] { "3", "2" }, new[] { Cp(reply, "cptotaldoc"), Cp(reply, "cpverifieddoc") });
            // The proceed parameters pass back the verified count (2) and the total (3).
            Assert.Equal("close", Cp(site.Callback("CbpSuggestdocument", "proceed~2~3"), "cpupdatedoc"));

            // With an image marked wrong, the flag is stored as "0_" followed by the list of wrong
            // images.
            Assert.Equal(new[] { "0_img2" }, Node("KRA_" + name + "_Saved", "IsDocVerified"));
            // A fresh Viewer reads the draft again and splits that value into the flag '0' and the
            // wrong list 'img2'.
            Assert.EndsWith("'0','img2'", Shown(Viewer(name)));
        }

        [Fact]
        public void DeletePageShowsTheImagesWithTheirTypeNames()
        {
            string name = Application(new[] { "2", "c6", "4" });
            string no = name.Split('_')[0];
            // Only client rows 0 and 2 are listed, and the delete page's call has two arguments,
            // without the verification ones.
            Assert.Equal("'2/" + no + "_0.png~4/" + no + "_2.png','Address Proof~Identity Proof'", Shown(DeletePage(name)));
        }

        [Fact]
        public void ProceedDeletesTheRowsOfTheImagesMarkedInvalid()
        {
            // img1 and img3 are the first and third of the client's documents: records 2 and 5, not the contact persons' 1 and 3.
            string name = Application(new[] { "c6", "1", "c7", "2", "3" });
            var site = DeletePage(name);
            string reply = site.Callback("CbpSuggestdocument", "openpopup~2~img1$img3");
            Assert.Equal(new[] { "3", "2" }, new[] { Cp(reply, "cptotaldoc"), Cp(reply, "cpverifieddoc") });
            // Proceed names the records file and the same marked list.
            Assert.Equal("close", Cp(site.Callback("CbpSuggestdocument", "proceed~KRADocRecords_" + name + "~img1$img3"), "cpupdatedoc"));

            // The remaining RowIDs are 1, 3 and 4. The rows are removed without renumbering the
            // others.
            Assert.Equal(new[] { "1", "3", "4" }, Node("KRADocRecords_" + name, "RowID"));

            // img10 is the tenth record, not the first.
            name = Application(Enumerable.Repeat("1", 10).ToArray());
            site = DeletePage(name);
            site.Callback("CbpSuggestdocument", "openpopup~1~img10");
            site.Callback("CbpSuggestdocument", "proceed~KRADocRecords_" + name + "~img10");
            // RowIDs 1 to 9 remain, so only the tenth record went.
            Assert.Equal(Enumerable.Range(1, 9).Select(i => i.ToString()), Node("KRADocRecords_" + name, "RowID"));
        }

        [Fact]
        public void ATypeNameWithAQuoteReachesBothPagesWhole()
        {
            // The quote is doubled in the SQL literal. The statement returns the new type's id.
            object type = Site.Sql("insert into tbl_master_documentType (dty_documentType) values ('Owner''s Declaration') returning dty_id");
            try
            {
                string name = Application(new[] { "1", type.ToString() });
                foreach (Site site in new[] { Viewer(name), DeletePage(name) })
                    Assert.Equal("PAN Card~Owner's Declaration", Regex.Unescape(Regex.Matches(Shown(site), @"'((?:[^'\\]|\\.)*)'")[1].Groups[1].Value));
            }
            finally
            {
                // Runs even when an assertion fails, so the inserted type does not stay in the
                // table.
                Site.Sql("delete from tbl_master_documentType where dty_id = @p0", type);
            }
        }

        [Fact]
        public void Verification_CountsAndStoresPerApplicableFor()
        {
            // Contact persons: only their rows count, and a check with none marked wrong sets their column alone.
            string name = Application(new[] { "1", "c6", "2", "c7" });
            var site = Viewer(name, "ContactPerson");
            // Nothing is marked wrong; only the two "c" rows are counted.
            string reply = site.Callback("CbpSuggestdocument", "openpopup~0~");
            Assert.Equal(new[] { "2", "2" }, new[] { Cp(reply, "cptotaldoc"), Cp(reply, "cpverifieddoc") });
            // The proceed parameters pass 2 verified of 2.
            site.Callback("CbpSuggestdocument", "proceed~2~2");

            // The client flag keeps its "-1" while the contact person's flag becomes "1".
            Assert.Equal(new[] { "-1" }, Node("KRA_" + name + "_Saved", "IsDocVerified"));
            Assert.Equal(new[] { "1" }, Node("KRA_" + name + "_Saved", "IsDocVerifiedContactPerson"));
            Assert.EndsWith("'1',''", Shown(Viewer(name, "ContactPerson")));
            // Each appFor reads its own flag from the same draft.
            Assert.EndsWith("'-1',''", Shown(Viewer(name)));
        }

        [Fact]
        public void MissingFiles_ShowNothing()
        {
            // No files exist under this name. The viewer shows 'none' and three empty arguments,
            // and the delete page shows 'none' and one empty argument.
            Assert.Equal("'none','','',''", Shown(Viewer("NOAPP_DOCTEST_F")));
            Assert.Equal("'none',''", Shown(DeletePage("NOAPP_DOCTEST_F")));
            var site = new Site();
            // Without a docF parameter the delete page shows the same empty result.
            site.Open("/KRA/Imagedelete.aspx?appFor=Customer/Client");
            Assert.Equal("'none',''", Shown(site));
        }
    }
}
