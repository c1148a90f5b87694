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
    GenericMethod OGenericMethod;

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

    public string ApplicableFor
    {
        get { return (string)Session["P_ApplicableFor"]; }
        set { Session["P_ApplicableFor"] = value; }
    }

    public string errorimage
    {
        get { return (string)Session["errorimage"]; }
        set { Session["errorimage"] = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        
        OGenericMethod = new GenericMethod();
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
                DocXmlFileName = Path.GetFileName(Request.QueryString["docF"]);
            }
            if (Request.QueryString["appFor"] != null)
            {
                ApplicableFor = Request.QueryString["appFor"];
            }


            ParentXmlFileName = Path.GetFileName((ParentXmlFileName ?? "").Substring((ParentXmlFileName ?? "").LastIndexOf('/') + 1));


        }
        if (Request.QueryString["parentF"] != null && File.Exists(Server.MapPath(Request.QueryString["parentF"])) && File.Exists(Server.MapPath("../KRA/KRADOC/" + Path.GetFileName(Request.QueryString["docF"]))))
        {
             int val =0;

             if (ApplicableFor == "Customer/Client")
                 {
                     val = 77;
                 }
             else
             {
                 val = 78;

             }


            GenericXML xml = new GenericXML();
            string[,] s1 = xml.XmlMethods(GenericXML.XWhichMethod.GetNode, "../KRA/KRADOC/", ParentXmlFileName, "NewDataSet/KRA", null, -1, val);
                string kraidandkrastatus = s1[0, 0].Split('_')[0];

                string rejectedreason = "";


                if (s1[0, 0].Split('_').Length > 1)
                {
                    string vvvv = s1[0, 0].Split('_')[1];
                    rejectedreason = vvvv.Split('^')[0];
                }
                string imagestr = null;

                FileInfo fl = new FileInfo(Server.MapPath(".") + "\\KRADoc\\" + DocXmlFileName);

                if (fl.Exists)
                {

                    string[] tmpXml = new string[1];
                    tmpXml[0] = fl.FullName;
                    string newFilePath = xml.AppendXMLFiles(Server.MapPath(".") + "\\KRADoc", tmpXml);
                    DataSet dts = new DataSet();
                    dts.ReadXml(newFilePath);
                    if (dts != null && dts.Tables.Count > 0)
                    {
                        if (dts.Tables[0].Rows.Count > 0)
                        {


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
                    
                    string[] src = imagestr.Split('!');
                    string sourcepath = "";
                    string documentnamee = "";
                    
                    for (int x= 0; x < src.Length; x++)
                    {


                        DataTable dt = new DataTable();

                        if (sourcepath == "")
                        {
                            if (File.Exists(Server.MapPath("..\\KRA\\KRADOC\\" + src[x].ToString().Replace('~', '^').Split('^')[1])))
                            {
                                sourcepath = src[x].ToString().Replace('~', '^').Split('^')[1];
                            }
                            else
                            {
                                sourcepath = "No Image";
                            }


                            if (sourcepath != "No Image")
                            {

                                dt = OGenericMethod.GetDataTable("select ltrim(rtrim(isnull(dty_documentType,''))) from tbl_master_documentType where dty_id in ('" + sourcepath.Split('/')[0].Replace("'", "''") + "')");
                            }
                            if (dt.Rows.Count > 0)
                            {
                                documentnamee = dt.Rows[0][0].ToString();
                            }
                            else
                            {
                                documentnamee = "No Image Available";
                            }
                        }
                        else
                        {
                            if (File.Exists(Server.MapPath("..\\KRA\\KRADOC\\" + src[x].ToString().Replace('~', '^').Split('^')[1])))
                            {
                                sourcepath = sourcepath + "~" + src[x].ToString().Replace('~', '^').Split('^')[1];
                            }
                            else
                            {
                                sourcepath = sourcepath + "~" + "No Image";
                            }
                            string dtyid = src[x].ToString().Replace('~', '^').Split('^')[1];
                            string dtyyidd = dtyid.Split('/')[0];
                            dt = OGenericMethod.GetDataTable("select ltrim(rtrim(isnull(dty_documentType,''))) from tbl_master_documentType where dty_id='" + dtyyidd.ToString().Replace("'", "''") + "'");
                            if (dt.Rows.Count > 0)
                            {
                                documentnamee = documentnamee + "~" + dt.Rows[0][0].ToString();
                            }
                            else
                            {
                                documentnamee = documentnamee + "~" + "No Image Available";
                            }
                        }
                    
                }

                    if (sourcepath == "")
                    {
                        sourcepath = "none";
                    }

                    this.Page.ClientScript.RegisterStartupScript(this.GetType(), "jScript4", "<script language='javascript'>imageanchorset('" + HttpUtility.JavaScriptStringEncode(sourcepath) + "','" + HttpUtility.JavaScriptStringEncode(documentnamee) + "','" + HttpUtility.JavaScriptStringEncode(kraidandkrastatus) + "','" + HttpUtility.JavaScriptStringEncode(rejectedreason) + "');</script>");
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

    protected void CbpSuggestdocument_Callback(object source, DevExpress.Web.ASPxClasses.CallbackEventArgsBase e)
    {
       
        GenericXML genericXML = new GenericXML();

        CbpSuggestdocument.JSProperties["cptotaldoc"] = null;
        CbpSuggestdocument.JSProperties["cpverifieddoc"] = null;
        CbpSuggestdocument.JSProperties["cpupdatedoc"] = null;

        string cntKRAPoints = e.Parameter.Split('~')[0];


        int totaldoc = 0;
        if (cntKRAPoints == "openpopup")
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

            int verifiedalreadyfiled = 0;
            int totaldocused = 0;

            errorimage = e.Parameter.Split('~')[2];
            genericXML.XmlMethods(GenericXML.XWhichMethod.GetNode, "../KRA/KRADOC/", DocXmlFileName, "NewDataSet/KRADocRecord", null, -1, 4);

            CbpSuggestdocument.JSProperties["cptotaldoc"] = totaldoc;
            totaldocused = totaldoc;
            verifiedalreadyfiled = Convert.ToInt32(e.Parameter.Split('~')[1]);
            verifiedalreadyfiled = totaldocused - verifiedalreadyfiled;
            CbpSuggestdocument.JSProperties["cpverifieddoc"] = verifiedalreadyfiled;
        }

        if (cntKRAPoints == "proceed")
        {
            string verificationstatus = e.Parameter.Split('~')[1];
            string verificationstatus1 = e.Parameter.Split('~')[2];

            string make = "";

                int val = 0;


                            if (ApplicableFor == "Customer/Client")
                 {
                     val = 77;
                 }
             else
             {
                 val = 78;

             }

            if (verificationstatus == verificationstatus1)
            {
                string[,] lastSelectedAction = new string[1, 1];
                lastSelectedAction[0, 0] = "1";
                genericXML.XmlMethods(GenericXML.XWhichMethod.SetNode, "../KRA/KRADOC/", ParentXmlFileName, "NewDataSet/KRA", lastSelectedAction, val, 4);
            }
            else
            {
                string[] errorimages = (errorimage ?? "").Split('$');
                for (int m = 0; m < errorimages.Length; m++)
                {
                    if (make == "")
                    {
                        make = errorimages[m].ToString();
                    }
                    else
                    {
                        make = make + "$" + errorimages[m].ToString();
                    }
                }
                string[,] lastSelectedAction = new string[1, 1];
                lastSelectedAction[0, 0] = "0_" + make;
                genericXML.XmlMethods(GenericXML.XWhichMethod.SetNode, "../KRA/KRADOC/", ParentXmlFileName, "NewDataSet/KRA", lastSelectedAction, val, 4);
            }

            CbpSuggestdocument.JSProperties["cpupdatedoc"] = "close";
        }
    }
}
