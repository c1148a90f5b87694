/*
 * Shows the supporting documents of one KRA record and records whether they were verified. On
 * first load, the query string names a parent XML file, a document XML file and an applicability
 * value, and these are kept in session so later callbacks can use them. Page_Load reads the
 * record's status from the parent file, collects the matching document sources and their type
 * names from the database, and passes them to the client function imageanchorset. The callback
 * counts documents for a popup and, on proceed, writes "1" or "0_" plus the stored error images
 * back into the parent file, where the next Page_Load reads them.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DevExpress.Web.ASPxEditors;

using System.IO;
using DevExpress.Web.ASPxTreeList;




public partial class Kra_KraAuthentication_ImageViewer : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Created fresh in every Page_Load and used there for the document-type lookups.
    /// </summary>
    GenericMethod OGenericMethod;

    /// <summary>
    /// Session-backed, so the value outlives the request that set it; the getter returns null until
    /// something assigns it.
    /// </summary>
    public string ParentXmlFileName
    {
        get { return (string)Session["P_ParentXmlFileName"]; }
        set { Session["P_ParentXmlFileName"] = value; }
    }

    public string DocXmlFileName
    {
        get { return (string)Session["P_DocXmlFileName"]; }
        set { Session["P_DocXmlFileName"] = value; }
    }

    /// <summary>
    /// Compared exactly against each row's ApplicableFor column and against "Customer/Client" to
    /// pick the status column.
    /// </summary>
    public string ApplicableFor
    {
        get { return (string)Session["P_ApplicableFor"]; }
        set { Session["P_ApplicableFor"] = value; }
    }

    /// <summary>
    /// Holds the third '~' part of the last "openpopup" callback; "proceed" reads it, so without an
    /// earlier openpopup in the session it is null and becomes "".
    /// </summary>
    public string errorimage
    {
        get { return (string)Session["errorimage"]; }
        set { Session["errorimage"] = value; }
    }

    /// <summary>
    /// Builds the client-side image list. Postbacks and callbacks skip the query-string block and
    /// rely on the session values set on first load.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        
        OGenericMethod = new GenericMethod();
        // With no user id in session, the page still renders but queues the client SignOff() call.
        if (System.Web.HttpContext.Current.Session["userid"] == null)
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "SighOff", "<script>SignOff();</script>");
        }
        if (!IsPostBack)
        {
            if (Request.QueryString["parentF"] != null)
            {
                ParentXmlFileName = Request.QueryString["parentF"];
            }
            if (Request.QueryString["docF"] != null)
            {
                // Only the file-name part of docF is kept, so any folders in it are dropped.
                DocXmlFileName = Path.GetFileName(Request.QueryString["docF"]);
            }
            if (Request.QueryString["appFor"] != null)
            {
                ApplicableFor = Request.QueryString["appFor"];
            }


            // Keeps only the text after the last '/', e.g. "../KRA/KRADOC/p1.xml" becomes
            // "p1.xml". The null guard turns a missing value into "".
            ParentXmlFileName = Path.GetFileName((ParentXmlFileName ?? "").Substring((ParentXmlFileName ?? "").LastIndexOf('/') + 1));


        }
        // Needs parentF in this request and both XML files on disk; otherwise the client gets the
        // 'none' placeholder call.
        if (Request.QueryString["parentF"] != null && File.Exists(Server.MapPath(Request.QueryString["parentF"])) && File.Exists(Server.MapPath("../KRA/KRADOC/" + Path.GetFileName(Request.QueryString["docF"]))))
        {
             int statusColumn = 0;

             // The status node's column index depends only on ApplicableFor: 77 for
             // "Customer/Client", 78 for any other value.
             if (ApplicableFor == "Customer/Client")
                 {
                     statusColumn = 77;
                 }
             else
             {
                 statusColumn = 78;

             }


            GenericXML xml = new GenericXML();
            string[,] statusNode = xml.XmlMethods(GenericXML.XWhichMethod.GetNode, "../KRA/KRADOC/", ParentXmlFileName, "NewDataSet/KRA", null, -1, statusColumn);
                // The stored status has the form "status_rest", for example "0_a.jpg$b.jpg" as
                // written by the proceed callback. The part before '_' is sent as the status.
                string kraidandkrastatus = statusNode[0, 0].Split('_')[0];

                string rejectedreason = "";


                // The reason is the text after the first '_' and before any '^'. "0_a.jpg$b.jpg"
                // gives "a.jpg$b.jpg", and "1" gives "".
                if (statusNode[0, 0].Split('_').Length > 1)
                {
                    string rejectionPart = statusNode[0, 0].Split('_')[1];
                    rejectedreason = rejectionPart.Split('^')[0];
                }
                string imagestr = null;

                // This reads the document file from KRADoc under the page's own folder, not from
                // the ../KRA/KRADOC path checked above.
                FileInfo fl = new FileInfo(Server.MapPath(".") + "\\KRADoc\\" + DocXmlFileName);

                if (fl.Exists)
                {

                    string[] tmpXml = new string[1];
                    tmpXml[0] = fl.FullName;
                    // The single file goes through AppendXMLFiles, and the DataSet is loaded from
                    // the path it returns.
                    string newFilePath = xml.AppendXMLFiles(Server.MapPath(".") + "\\KRADoc", tmpXml);
                    DataSet dts = new DataSet();
                    dts.ReadXml(newFilePath);
                    if (dts != null && dts.Tables.Count > 0)
                    {
                        if (dts.Tables[0].Rows.Count > 0)
                        {


                            // Matching rows' doc_source values are joined with '!'; imagestr stays
                            // null when no row matches.
                            for (int jj = 0; jj < dts.Tables[0].Rows.Count; jj++)
                            {
                                if (dts.Tables[0].Rows[jj]["ApplicableFor"].ToString() == ApplicableFor)
                                {
                                    if (imagestr == null)
                                    {
                                        imagestr = dts.Tables[0].Rows[jj]["doc_source"].ToString();
                                    }
                                    else
                                    {
                                        imagestr = imagestr + "!" + dts.Tables[0].Rows[jj]["doc_source"].ToString();
                                    }
                                }
                            }
                        }
                    }
                }
                if (imagestr != null)
                {
                    
                    // Each source is cut at its first '~' or '^' and only the second segment is
                    // used, e.g. "a~5/scan.jpg" gives "5/scan.jpg". sourcepath and documentNames
                    // grow as '~'-separated lists kept in the same order.
                    string[] src = imagestr.Split('!');
                    string sourcepath = "";
                    string documentNames = "";
                    
                    for (int x= 0; x < src.Length; x++)
                    {


                        DataTable dt = new DataTable();

                        // The first item is handled here. A missing file still sets sourcepath to
                        // "No Image", so every later item takes the else branch.
                        if (sourcepath == "")
                        {
                            if (File.Exists(Server.MapPath("..\\KRA\\KRADOC\\" + src[x].Replace('~', '^').Split('^')[1])))
                            {
                                sourcepath = src[x].Replace('~', '^').Split('^')[1];
                            }
                            else
                            {
                                sourcepath = "No Image";
                            }


                            if (sourcepath != "No Image")
                            {

                                // The text before the first '/' is the dty_id, "5" in the example
                                // above. When no row is found, or the lookup was skipped, the name
                                // becomes "No Image Available".
                                dt = OGenericMethod.GetDataTable("select ltrim(rtrim(isnull(dty_documentType,''))) from tbl_master_documentType where dty_id in ('" + sourcepath.Split('/')[0].Replace("'", "''") + "')");
                            }
                            if (dt.Rows.Count > 0)
                            {
                                documentNames = dt.Rows[0][0].ToString();
                            }
                            else
                            {
                                documentNames = "No Image Available";
                            }
                        }
                        else
                        {
                            // Later items are appended with '~'. A missing file adds "No Image" in
                            // its place so both lists keep the same length.
                            if (File.Exists(Server.MapPath("..\\KRA\\KRADOC\\" + src[x].Replace('~', '^').Split('^')[1])))
                            {
                                sourcepath = sourcepath + "~" + src[x].Replace('~', '^').Split('^')[1];
                            }
                            else
                            {
                                sourcepath = sourcepath + "~" + "No Image";
                            }
                            // Unlike the first item, the type lookup here runs even when the file
                            // is missing.
                            string docSource = src[x].Replace('~', '^').Split('^')[1];
                            string docTypeId = docSource.Split('/')[0];
                            dt = OGenericMethod.GetDataTable("select ltrim(rtrim(isnull(dty_documentType,''))) from tbl_master_documentType where dty_id='" + docTypeId.Replace("'", "''") + "'");
                            if (dt.Rows.Count > 0)
                            {
                                documentNames = documentNames + "~" + dt.Rows[0][0].ToString();
                            }
                            else
                            {
                                documentNames = documentNames + "~" + "No Image Available";
                            }
                        }
                    
                }

                    // An empty path is sent as "none", the same placeholder the other branches
                    // use.
                    if (sourcepath == "")
                    {
                        sourcepath = "none";
                    }

                    // Every value is JavaScript-string encoded before it is placed inside the
                    // quoted arguments of the script.
                    this.Page.ClientScript.RegisterStartupScript(this.GetType(), "jScript4", "<script language='javascript'>imageanchorset('" + HttpUtility.JavaScriptStringEncode(sourcepath) + "','" + HttpUtility.JavaScriptStringEncode(documentNames) + "','" + HttpUtility.JavaScriptStringEncode(kraidandkrastatus) + "','" + HttpUtility.JavaScriptStringEncode(rejectedreason) + "');</script>");
                }
                else
                {
                    this.Page.ClientScript.RegisterStartupScript(this.GetType(), "jScript1", "<script language='javascript'>imageanchorset('none','','','');</script>");
                }
        }
        else
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "jScript2", "<script language='javascript'>imageanchorset('none','','','');</script>");
        }

    }

    /// <summary>
    /// The callback parameter is '~'-separated and its first part is the command. Results go back
    /// to the client through JSProperties.
    /// </summary>
    protected void CbpSuggestdocument_Callback(object source, DevExpress.Web.ASPxClasses.CallbackEventArgsBase e)
    {
       
        GenericXML genericXML = new GenericXML();

        // All three properties are reset first, so the client sees null for any value the current
        // command does not set.
        CbpSuggestdocument.JSProperties["cptotaldoc"] = null;
        CbpSuggestdocument.JSProperties["cpverifieddoc"] = null;
        CbpSuggestdocument.JSProperties["cpupdatedoc"] = null;

        string command = e.Parameter.Split('~')[0];


        int totaldoc = 0;
        // totaldoc counts the rows in the document file whose ApplicableFor matches the session
        // value.
        if (command == "openpopup")
        {
            DataSet dataset1 = new DataSet();
            dataset1.ReadXml(Server.MapPath("../KRA/KRADOC/" + DocXmlFileName));
            if (dataset1 != null && dataset1.Tables.Count > 0)
            {
                if (dataset1.Tables[0].Rows.Count > 0)
                {
                    for (int hh = 0; hh < dataset1.Tables[0].Rows.Count; hh++)
                    {
                        if (dataset1.Tables[0].Rows[hh]["ApplicableFor"].ToString() == ApplicableFor)
                        {
                            totaldoc++;
                        }
                    }
                }
            }

            int verifiedCount = 0;

            errorimage = e.Parameter.Split('~')[2];
            genericXML.XmlMethods(GenericXML.XWhichMethod.GetNode, "../KRA/KRADOC/", DocXmlFileName, "NewDataSet/KRADocRecord", null, -1, 4);

            CbpSuggestdocument.JSProperties["cptotaldoc"] = totaldoc;
            // The second part is subtracted from the total. With 5 matching rows and
            // "openpopup~2~x", cpverifieddoc is 3.
            verifiedCount = Convert.ToInt32(e.Parameter.Split('~')[1]);
            verifiedCount = totaldoc - verifiedCount;
            CbpSuggestdocument.JSProperties["cpverifieddoc"] = verifiedCount;
        }

        // "proceed" compares its second and third parts to decide which status to write into the
        // parent file.
        if (command == "proceed")
        {
            string verificationstatus = e.Parameter.Split('~')[1];
            string verificationstatus1 = e.Parameter.Split('~')[2];

            string joinedErrorImages = "";

                int statusColumn = 0;


                            // This uses the same column choice as Page_Load, so the value written
                            // here is the one Page_Load reads back.
                            if (ApplicableFor == "Customer/Client")
                 {
                     statusColumn = 77;
                 }
             else
             {
                 statusColumn = 78;

             }

            // When the two parts are equal, "1" is stored, and Page_Load then shows status "1"
            // with an empty reason.
            if (verificationstatus == verificationstatus1)
            {
                string[,] statusValue = new string[1, 1];
                statusValue[0, 0] = "1";
                genericXML.XmlMethods(GenericXML.XWhichMethod.SetNode, "../KRA/KRADOC/", ParentXmlFileName, "NewDataSet/KRA", statusValue, statusColumn, 4);
            }
            else
            {
                // Splitting on '$' and rejoining with '$' gives back the stored string, with null
                // turned into "".
                string[] errorimages = (errorimage ?? "").Split('$');
                for (int m = 0; m < errorimages.Length; m++)
                {
                    if (joinedErrorImages == "")
                    {
                        joinedErrorImages = errorimages[m];
                    }
                    else
                    {
                        joinedErrorImages = joinedErrorImages + "$" + errorimages[m];
                    }
                }
                string[,] statusValue = new string[1, 1];
                // Stored as "0_" plus the images, which Page_Load splits into status "0" and the
                // image list as the reason.
                statusValue[0, 0] = "0_" + joinedErrorImages;
                genericXML.XmlMethods(GenericXML.XWhichMethod.SetNode, "../KRA/KRADOC/", ParentXmlFileName, "NewDataSet/KRA", statusValue, statusColumn, 4);
            }

            // Tells the client the update is finished.
            CbpSuggestdocument.JSProperties["cpupdatedoc"] = "close";
        }
    }
}
