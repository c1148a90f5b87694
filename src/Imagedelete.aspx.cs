/*
 * Backs a page that shows the document images recorded in a session-held XML file for one
 * ApplicableFor value and lets client script remove the records whose images were flagged.
 * Page_Load takes the XML file name and the ApplicableFor value from the query string on first
 * load and keeps both in session. It then reads the matching records and passes the client two
 * parallel tilde-joined lists, one of image paths and one of document type names. The callback
 * panel then runs in two steps: "openpopup" counts matching records and saves the client's flagged
 * image list in session, and "proceed" maps that list to record RowIDs and deletes those rows from
 * the XML file. File paths built from request or session input are checked with IsInsideFolder
 * before they are read.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Xml.Serialization;
using System.IO;
using DevExpress.Web.ASPxGridView.Export;
using DevExpress.Web.ASPxClasses; 
using DevExpress.Web.ASPxEditors;
using ServicesWEB;

    
    public partial class Kra_KraDoc_Imagedelete : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
    {
        protected DevExpress.Web.ASPxEditors.ASPxButton btnok;
        protected DevExpress.Web.ASPxEditors.ASPxButton btncancel;
        protected System.Web.UI.HtmlControls.HtmlGenericControl B_cptotaldoc;
        protected System.Web.UI.HtmlControls.HtmlGenericControl B_cpverifieddoc;
        protected DevExpress.Web.ASPxEditors.ASPxButton btnproceed;
        protected DevExpress.Web.ASPxEditors.ASPxButton btncancelpopup;
        /// <summary>
        /// Callback panel whose JSProperties cptotaldoc, cpverifieddoc and cpupdatedoc return
        /// results to client script after each callback.
        /// </summary>
        protected DevExpress.Web.ASPxCallbackPanel.ASPxCallbackPanel CbpSuggestdocument;
        protected DevExpress.Web.ASPxPopupControl.ASPxPopupControl PopUp_ScripAlert;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        // Setting Memeber Variables
        GenericMethod OGenericMethod;

        protected System.Web.Profile.DefaultProfile Profile
        {
            get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
        }

        protected ASP.global_asax ApplicationInstance
        {
            get { return (ASP.global_asax)this.Context.ApplicationInstance; }
        }

        #region "Property"
        /// <summary>
        /// Held in session so the value stored on the first request stays available to later
        /// postbacks and callbacks, where IsPostBack is true and the query string is not copied
        /// again.
        /// </summary>
        public string DocXmlFileName
        {
            get
            {
                return (string)Session["P_DocXmlFileName"];
            }

            set
            {
                Session["P_DocXmlFileName"] = value;
            }
        }

        public string ApplicableFor
        {
            get
            {
                return (string)Session["P_ApplicableFor"];
            }
            set
            {
                Session["P_ApplicableFor"] = value;
            }
        }
        /// <summary>
        /// Saved by the "openpopup" callback and split on '$' by "proceed", so "proceed" relies on
        /// an earlier "openpopup" in the same session; if it was never set, the Split call throws
        /// on null.
        /// </summary>
        public string errorimage
        {
            get
            {
                return (string)Session["errorimage"];
            }
            set
            {
                Session["errorimage"] = value;
            }
        }
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            // The client Page_Load function is queued on every request, postbacks included.
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "pageload", "<script>Page_Load();</script>");
            
            OGenericMethod = new GenericMethod();
            // Without a session user id the client SignOff script is queued, but the rest of this
            // method still runs.
            if (HttpContext.Current.Session["userid"] == null)
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "SighOff", "<script>SignOff();</script>");
            }
            // Query values are copied to session only on the first request; later postbacks keep
            // whatever was stored then.
            if (!IsPostBack)
            {
                if (Request.QueryString["docF"] != null)
                {
                    DocXmlFileName = Request.QueryString["docF"];
                }
                if (Request.QueryString["appFor"] != null)
                {
                    ApplicableFor =Request.QueryString["appFor"];
                }
            }
            // This check reads docF straight from the query string, while the file parsed below
            // comes from the session value under the current page's KRADoc folder; both checks
            // must pass or the client gets 'none'.
            string strDocPath = Server.MapPath("../KRA/KRADOC/" + Request.QueryString["docF"]);
            if (IsInsideFolder(Server.MapPath("../KRA/KRADOC/"), strDocPath) && File.Exists(strDocPath))
            {
                string strImage = null;
                System.IO.FileInfo docFile = new System.IO.FileInfo(Server.MapPath(".") + "\\KRADoc\\" + DocXmlFileName);
                if (IsInsideFolder(Server.MapPath(".") + "\\KRADoc", docFile.FullName) && docFile.Exists)
                {
                    string[] Filelist = new string[] { docFile.FullName };

                    GenericXML oGenericXML = new GenericXML();
                    // AppendXMLFiles is given a one-element list and returns the name of the file
                    // that is then loaded; the DataSet's first table holds the records.
                    string strFileName = oGenericXML.AppendXMLFiles(Server.MapPath(".") + "\\KRADoc", Filelist);

                    DataSet Doc_Info = new DataSet();
                    Doc_Info.ReadXml(strFileName);

                    if (Doc_Info != null)
                    {
                        if (Doc_Info.Tables.Count > 0)
                        {
                            if (Doc_Info.Tables[0].Rows.Count > 0)
                            {
                                for (int i = 0; i < Doc_Info.Tables[0].Rows.Count; i++)
                                {
                                    // Only records whose ApplicableFor text equals the session
                                    // value are kept, and their doc_source values are joined with
                                    // '!' in table order, so two matches "a" and "b" give "a!b".
                                    if (Doc_Info.Tables[0].Rows[i]["ApplicableFor"].ToString() == ApplicableFor)
                                    {
                                        if (strImage == null)
                                        {
                                            strImage = Doc_Info.Tables[0].Rows[i]["doc_source"].ToString();
                                        }
                                        else
                                        {
                                            strImage = strImage + "!" + Doc_Info.Tables[0].Rows[i]["doc_source"].ToString();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (strImage != null)
                {
                    string[] aryImage = strImage.Split('!');
                    string strPath = "";
                    string strDocTypeNames = "";

                    for (int j = 0; j < aryImage.Length; j++)
                    {
                        DataTable docs = new DataTable();
                        // The first entry starts both lists and each later entry is appended after
                        // a '~', so strPath and strDocTypeNames stay parallel with one slot per
                        // matching record.
                        if (strPath == "")
                        {
                            // The text after the first '~' in a doc_source entry is treated as an
                            // image path under KRADOC: for "X~DT01/f.jpg" the '~' becomes '^',
                            // Split('^')[1] yields "DT01/f.jpg", and its first '/' segment "DT01"
                            // is looked up as dty_id. An entry with no '~' makes index 1 throw.
                            if (File.Exists(Server.MapPath("..\\KRA\\KRADOC\\" + aryImage[j].Replace("~", "^").Split('^')[1])))
                            {
                                strPath = aryImage[j].Replace("~", "^").Split('^')[1];
                            }
                            else
                            {
                                strPath = "No Image";
                            }
                            // For the first entry the type lookup is skipped when the file is
                            // missing, which leaves docs empty and the name "No Image Available";
                            // later entries are looked up whether or not their file exists.
                            if (strPath != "No Image")
                            {
                                // Single quotes are doubled so the path segment stays inside the
                                // SQL string literal.
                                docs = OGenericMethod.GetDataTable("select ltrim(rtrim(isnull(dty_documentType,''))) from tbl_master_documentType where dty_id in ('" + strPath.Split('/')[0].Replace("'", "''") + "')");
                            }
                            if (docs.Rows.Count > 0)
                            {
                                strDocTypeNames = docs.Rows[0][0].ToString();
                            }
                            else
                            {
                                strDocTypeNames = "No Image Available";
                            }
                        }
                        else
                        {

                            if (File.Exists(Server.MapPath("..\\KRA\\KRADOC\\" + aryImage[j].Replace("~", "^").Split('^')[1])))
                            {
                                strPath = strPath + "~" + aryImage[j].Replace("~", "^").Split('^')[1];
                            }
                            else
                            {
                                strPath = strPath + "~" + "No Image";
                            }
                           
                            string strDocSource= aryImage[j].Replace("~", "^").Split('^')[1];
                            string Dtypecode = strDocSource.Split('/')[0];
                            docs = OGenericMethod.GetDataTable("select ltrim(rtrim(isnull(dty_documentType,''))) from tbl_master_documentType where dty_id='" + Dtypecode.Replace("'", "''") + "'");
                            if (docs.Rows.Count > 0)
                            {
                                strDocTypeNames = strDocTypeNames + "~" + docs.Rows[0][0].ToString();
                            }
                            else
                            {
                                strDocTypeNames = strDocTypeNames + "~" + "No Image Available";
                            }

                        }

                    }
                    if (strPath == "")
                    {
                        strPath = "none";
                    }
                    // JavaScriptStringEncode escapes both lists so quotes or backslashes in paths
                    // or type names cannot end the single-quoted JavaScript literals.
                    this.Page.ClientScript.RegisterStartupScript(this.GetType(), "jScript", "<script language='javascript'>imageanchorset('" + HttpUtility.JavaScriptStringEncode(strPath) + "','" + HttpUtility.JavaScriptStringEncode(strDocTypeNames) + "');</script>");
                }
                else
                {
                    // Reached when no record matches ApplicableFor, so the client receives 'none'
                    // and an empty name list.
                    this.Page.ClientScript.RegisterStartupScript(this.GetType(), "jScript1", "<script language='javascript'>imageanchorset('none','');</script>");
                }
            }
            else
            {
                // Reached when either file check above fails.
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "jScript2", "<script language='javascript'>imageanchorset('none','');</script>");
            }
            
        }

        protected void CbpSuggestdocument_Callback(object source, DevExpress.Web.ASPxClasses.CallbackEventArgsBase e)
        {
            GenericXML oGenericXML = new GenericXML();
            // Reset first so a command that sets none of them returns nulls rather than values
            // left from an earlier callback.
            CbpSuggestdocument.JSProperties["cptotaldoc"] = null;
            CbpSuggestdocument.JSProperties["cpverifieddoc"] = null;
            CbpSuggestdocument.JSProperties["cpupdatedoc"] = null;
            int totalDocCount = 0;

            // The parameter is '~'-separated with the command first; "openpopup" expects the
            // verified count at index 1 and the '$'-separated flagged image list at index 2, and a
            // parameter with fewer fields throws on indexing.
            string strCommand = e.Parameter.Split('~')[0];
            // If the session file name resolves outside KRADOC the callback returns with all three
            // properties left null.
            if (!IsInsideFolder(Server.MapPath("../KRA/KRADOC/"), Server.MapPath("../KRA/KRADOC/" + DocXmlFileName)))
            {
                return;
            }
            if (strCommand == "openpopup")
            {

                DataSet Doc_Info = new DataSet();
                Doc_Info.ReadXml(Server.MapPath("../KRA/KRADOC/" + DocXmlFileName));

                if (Doc_Info != null)
                {
                    if (Doc_Info.Tables.Count > 0)
                    {
                        if (Doc_Info.Tables[0].Rows.Count > 0)
                        {
                            for (int i = 0; i < Doc_Info.Tables[0].Rows.Count; i++)
                            {
                                if (Doc_Info.Tables[0].Rows[i]["ApplicableFor"].ToString() == ApplicableFor)
                                {
                                    // Counts the same records Page_Load listed, using the same
                                    // ApplicableFor comparison against the XML file in KRADOC.
                                    totalDocCount = totalDocCount + 1;
                                }
                            }
                        }
                    }
                }
                errorimage = e.Parameter.Split('~')[2];
                oGenericXML.XmlMethods(GenericXML.XWhichMethod.OpenDocument, "../KRA/KRADOC/", DocXmlFileName, "NewDataSet/KRADocRecord");
                CbpSuggestdocument.JSProperties["cptotaldoc"] = totalDocCount;
                // The client's verified count is parsed and echoed back beside the server's total;
                // Convert.ToInt32 throws on non-numeric text.
                int verifiedDocCount = Convert.ToInt32(e.Parameter.Split('~')[1]);
                CbpSuggestdocument.JSProperties["cpverifieddoc"] = verifiedDocCount;
            }
            if (strCommand == "proceed")
            {
                int NodeID = 0;
                string strInvalidRowIds = "";
                string strFileName = e.Parameter.Split('~')[1];
                string strImageid = e.Parameter.Split('~')[2];
                // Each '$'-separated entry identifies one flagged image by its position among the
                // matching records, as matched through NodeID below.
                string[] aryErrorImages = errorimage.Split('$');

                DataSet Doc_Info = new DataSet();
                Doc_Info.ReadXml(Server.MapPath("../KRA/KRADOC/" + DocXmlFileName));

                // The matching rows are copied in by ItemArray, so the XML table's columns must
                // come in this order with RowID first; more source columns than the 16 defined
                // here would make Rows.Add throw.
                DataTable dt = new System.Data.DataTable();
                dt.Columns.Add(new DataColumn("RowID", System.Type.GetType("System.String")));
                dt.Columns.Add(new DataColumn("doc_contactId", System.Type.GetType("System.String")));
                dt.Columns.Add(new DataColumn("doc_documentTypeId", System.Type.GetType("System.String")));
                dt.Columns.Add(new DataColumn("doc_documentName", System.Type.GetType("System.String")));
                dt.Columns.Add(new DataColumn("doc_source", System.Type.GetType("System.String")));
                dt.Columns.Add(new DataColumn("doc_buildingId", System.Type.GetType("System.String")));
                dt.Columns.Add(new DataColumn("doc_Floor", System.Type.GetType("System.String")));
                dt.Columns.Add(new DataColumn("doc_RoomNo", System.Type.GetType("System.String")));
                dt.Columns.Add(new DataColumn("doc_CellNo", System.Type.GetType("System.String")));
                dt.Columns.Add(new DataColumn("doc_FileNo", System.Type.GetType("System.String")));
                dt.Columns.Add(new DataColumn("CreateDate", System.Type.GetType("System.String")));
                dt.Columns.Add(new DataColumn("CreateUser", System.Type.GetType("System.String")));
                dt.Columns.Add(new DataColumn("doc_receivedate", System.Type.GetType("System.String")));
                dt.Columns.Add(new DataColumn("doc_Note1", System.Type.GetType("System.String")));
                dt.Columns.Add(new DataColumn("doc_Note2", System.Type.GetType("System.String")));
                dt.Columns.Add(new DataColumn("ApplicableFor", System.Type.GetType("System.String")));

                for (int i = 0; i < Doc_Info.Tables[0].Rows.Count; i++)
                {
                    if (Doc_Info.Tables[0].Rows[i]["ApplicableFor"].ToString() == ApplicableFor)
                    {
                        dt.Rows.Add(Doc_Info.Tables[0].Rows[i].ItemArray);
                    }
                }
                dt.AcceptChanges();

                // NodeID numbers the filtered rows 1, 2, 3 and onward in table order, which is
                // what a flagged entry's trailing number is matched against.
                dt.Columns.Add(new DataColumn("NodeID", System.Type.GetType("System.String")));
                for (int Count = 0; Count < dt.Rows.Count; Count++)
                {
                    NodeID = NodeID + 1;

                    dt.Rows[Count]["NodeID"] = NodeID;
                }
                dt.AcceptChanges();

                foreach (string errorImageEntry in aryErrorImages)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // The first three characters of each entry are skipped and the rest is
                        // compared with NodeID, so "abc2" selects the second filtered row; an
                        // entry shorter than three characters throws, and break keeps at most one
                        // RowID per entry.
                        if (errorImageEntry.Substring(3) == dr["NodeID"].ToString())
                        {
                            if (strInvalidRowIds == "")
                            {
                                strInvalidRowIds = dr["RowID"].ToString();
                            }
                            else
                            {
                                strInvalidRowIds = strInvalidRowIds + "," + dr["RowID"].ToString();
                            }
                            break;
                        }
                    }
                }
                // With no match strInvalidRowIds is empty and Split yields one empty string, so
                // Delete_Row_XML is still called once with an empty id.
                string[] Invalidaryrowid = strInvalidRowIds.Split(',');


                for (int j = 0; j < Invalidaryrowid.Length; j++)
                {

                    // All RowIDs are gathered before the first deletion, so the matching above
                    // works on the rows as they were read.
                    oGenericXML.Delete_Row_XML("../KRA/KRADOC/" + DocXmlFileName, Invalidaryrowid[j]);
                }
                // Set only after the deletion loop completes; an exception earlier leaves
                // cpupdatedoc null.
                CbpSuggestdocument.JSProperties["cpupdatedoc"] = "close";
            }

        }

        /// <summary>
        /// Both paths are made absolute, so ".." segments are resolved before comparing. A
        /// separator is appended to the root so a sibling such as "KRADOC2" does not pass as inside
        /// "KRADOC", and the root folder itself, lacking that trailing separator, returns false.
        /// The prefix test ignores case.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            string root = Path.GetFullPath(baseFolder).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
