/*
 * Handles one callback-panel callback whose parameter is a command and an application number
 * joined by '~'. The commands save, rename or reload per-application XML files under KRA/KRADoc.
 * Each file name combines the application number, CompanyID, _EntryProfileType and, except for the
 * document-records file, FormStatus. BindForEditCmn ignores the parameter's number and uses
 * AppliNo and KraXMLPath as they are already set. Results reach the browser only through the cp*
 * JSProperties.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using DevExpress.Web;
using System.Web.Services;
using System.Data.SqlClient;
using BusinessLogicLayer;

public partial class KRA_Pages_RegistrationForm : System.Web.UI.Page, System.Web.UI.ICallbackEventHandler
{
    #region Common Edit Call back
    protected void CbpComon_Callback(object source, DevExpress.Web.ASPxClasses.CallbackEventArgsBase e)
    {
        // These are cleared first so that a callback that returns early, or names no known
        // command, reports no flags to the client.
        CbpComon.JSProperties["cpBindForCmnEdit"] = null;
        CbpComon.JSProperties["cpSaveCmn"] = null;
        CbpComon.JSProperties["cpSetAplinoXML"] = null;

        // parts[0] is the command and parts[1] the application number. A parameter without '~'
        // leaves only parts[0], so the Save and Update branches would throw an
        // IndexOutOfRangeException when they read parts[1].
        string[] parts = e.Parameter.Split('~');
        string strSplitCommand = parts[0];
        GridEntryRecord.CancelEdit();


        if (strSplitCommand == "SaveCommon")
        {
            // If the number would place the file outside KRADoc, the callback ends silently with
            // every cp flag null.
            if (!IsInKraDoc("../KRA/KRADoc/KRA_" + parts[1] + "_" + CompanyID + "_" + _EntryProfileType + "_" + FormStatus))
            {
                return;
            }

            AppliNo = parts[1];

            // WriteIntoXML writes under this folder, which may not exist yet.
            if (!Directory.Exists(Server.MapPath("../KRA/KRADoc")))
            {
                Directory.CreateDirectory(Server.MapPath("../KRA/KRADoc"));
            }

            KraXMLPath = "../KRA/KRADoc/KRA_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_" + FormStatus;
            WriteIntoXML();

            CbpComon.JSProperties["cpSaveCmn"] = "T";
            // This is sent as number!path, e.g. 42!../KRA/KRADoc/KRA_42_ followed by CompanyID,
            // profile type and status.
            CbpComon.JSProperties["cpSetAplinoXML"] = AppliNo + '!' + KraXMLPath;
        }

        if (strSplitCommand == "UpdtCommon")
        {
            CmnUpdt = "Y";
            string RevsAppNo = parts[1];
            // All three names built from the new number must resolve inside KRADoc before any file
            // is moved.
            if (!IsInKraDoc("../KRA/KRADoc/KRA_" + RevsAppNo + "_" + CompanyID + "_" + _EntryProfileType + "_" + FormStatus)
                || !IsInKraDoc("../KRA/KRADoc/KRAPartnerRecords_" + RevsAppNo + "_" + CompanyID + "_" + _EntryProfileType + "_" + FormStatus)
                || !IsInKraDoc("../KRA/KRADoc/KRADocRecords_" + RevsAppNo + "_" + CompanyID + "_" + _EntryProfileType))
            {
                return;
            }
            KraXMLPath = "../KRA/KRADoc/KRA_" + RevsAppNo + "_" + CompanyID + "_" + _EntryProfileType + "_" + FormStatus;

            // If a file already exists under the new number, it is reused. Otherwise the files
            // under the current AppliNo are renamed to RevsAppNo.
            if (File.Exists(Server.MapPath(KraXMLPath)))
            {
                AppliNo = RevsAppNo;

                if (KraXMLPath != ("../KRA/KRADoc/KRA_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_" + FormStatus))
                {
                    File.Move(Server.MapPath("../KRA/KRADoc/KRA_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_" + FormStatus), Server.MapPath(KraXMLPath));
                }
            }
            else
            {
                #region Moving Child records for specific appliNO
                // This renames the header file from the current AppliNo to the new number.
                // File.Move throws if the old file is missing, which leaves AppliNo unchanged. The
                // partner and document files are moved only when they exist.
                File.Move(Server.MapPath("../KRA/KRADoc/KRA_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_" + FormStatus), Server.MapPath(KraXMLPath));

                if (File.Exists(Server.MapPath("../KRA/KRADoc/KRAPartnerRecords_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_" + FormStatus)))
                {
                    string oldPath = (Server.MapPath("../KRA/KRADoc/KRAPartnerRecords_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_" + FormStatus));
                    File.Move(oldPath, Server.MapPath("../KRA/KRADoc/KRAPartnerRecords_" + RevsAppNo + "_" + CompanyID + "_" + _EntryProfileType + "_" + FormStatus));
                }

                if (File.Exists(Server.MapPath("../KRA/KRADoc/KRADocRecords_" + AppliNo + "_" + CompanyID  + "_" + _EntryProfileType)))
                {
                    string oldPath = (Server.MapPath("../KRA/KRADoc/KRADocRecords_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType));
                    File.Move(oldPath, Server.MapPath("../KRA/KRADoc/KRADocRecords_" + RevsAppNo + "_" + CompanyID + "_" + _EntryProfileType));
                }

                // AppliNo is set only after the moves, because every old path above is built from
                // the previous AppliNo.
                AppliNo = RevsAppNo;
                #endregion
            }

            // AppliNo now equals RevsAppNo in both branches, so this repeats the path built
            // earlier, and WriteIntoXML rewrites the header file there.
            KraXMLPath = "../KRA/KRADoc/KRA_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_" + FormStatus;

            WriteIntoXML();
            CbpComon.JSProperties["cpSaveCmn"] = "T";
            CbpComon.JSProperties["cpSetAplinoXML"] = AppliNo + '!' + KraXMLPath;
        }

        if (strSplitCommand == "BindForEditCmn")
        {
            // when come for revision
            if (KraXMLPath == "../KRA/KRADoc/KRA_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_Saved")
            {
                // The file is renamed so that the read below finds it under the _Inserting suffix.
                File.Move(Server.MapPath(KraXMLPath), Server.MapPath("../KRA/KRADoc/KRA_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_Inserting"));
            }

            KraXMLPath = "../KRA/KRADoc/KRA_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_Inserting";
            DataSet dsData = new DataSet();
            dsData = oGenericXML.ReadXml(KraXMLPath);

            // Only the first row of the first table is used; a file with no rows throws here.
            TxtAppliNo.Text = dsData.Tables[0].Rows[0]["ApplicatnNo"].ToString();
            AppliDt.Date = Convert.ToDateTime(dsData.Tables[0].Rows[0]["ApplicatnDt"]);
            TxtFormNo.Text = dsData.Tables[0].Rows[0]["FormNo"].ToString();

            TxtBranch.Text = dsData.Tables[0].Rows[0]["BranchName"].ToString();
            TxtBranch_hidden.Value = dsData.Tables[0].Rows[0]["BranchID"].ToString();
            // Bind For Edit
            CbpComon.JSProperties["cpBindForCmnEdit"] = "T";
        }
    }

    /// <summary>
    /// Resolves both paths with GetFullPath so that '..' segments collapse, then requires the
    /// candidate to start with the KRADoc folder plus a trailing separator. The separator stops a
    /// sibling folder such as KRADocOld from passing. For example, a number of ../../x lands the
    /// candidate outside KRADoc and returns false. The comparison ignores case.
    /// </summary>
    private bool IsInKraDoc(string virtualPath)
    {
        string baseDir = Path.GetFullPath(Server.MapPath("../KRA/KRADoc")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(Server.MapPath(virtualPath));
        return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
    }

    #endregion

}
