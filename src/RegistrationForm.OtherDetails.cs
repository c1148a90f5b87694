/*
 * Handles the callback of the other-details panel, choosing a branch from the first "~" segment of
 * the client parameter and reporting back only through JSProperties flags. Every branch works on
 * XML files under ../KRA/KRADoc, named from AppliNo, CompanyID, _EntryProfileType and, for the
 * main draft, FormStatus, so the page fields KraXMLPath, FormStatus and OtherDetails carry state
 * between calls. Save and submit write the draft through WriteIntoXML, and submit then renames it
 * to a _Saved file. Reset removes drafts and copied document folders. The two bind branches fill
 * controls from an XML row and copy the client's documents from tbl_master_document into a
 * KRADocRecords XML and the KRADoc folder.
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
using System.Data.SqlClient;
using System.IO;
using DevExpress.Web.ASPxEditors;
using BusinessLogicLayer;
using DevExpress.Web.ASPxGridView;

public partial class KRA_Pages_RegistrationForm : System.Web.UI.Page, System.Web.UI.ICallbackEventHandler
{
    #region Others Details

    /// <summary>
    /// Runs once per panel callback. Branches are independent if-blocks compared against one type
    /// string, so exactly one runs unless two names were equal; a type that matches none leaves
    /// every flag null.
    /// </summary>
    protected void CbpOthrDtls_Callback(object source, DevExpress.Web.ASPxClasses.CallbackEventArgsBase e)
    {
        string WhichCall = e.Parameter;
        // Only Data[0] is used; a parameter without "~" yields a one-element array, so
        // "SaveOthrDtls" alone gives Data[0] = "SaveOthrDtls".
        string[] Data = WhichCall.Split('~');
        string WhichType = Data[0];
        // All flags are cleared first so that a response carries only the flags set by this call's
        // branch; a branch that returns early sends them all null.
        CbpOthrDtls.JSProperties["cpSaved"] = null;
        CbpOthrDtls.JSProperties["cpReset"] = null;
        CbpOthrDtls.JSProperties["cpFetchExistingOthrDtl"] = null;
        CbpOthrDtls.JSProperties["cpBindForEditOthrDtls"] = null;
        CbpOthrDtls.JSProperties["cpOthrDtlsSavedOrNot"] = null;
        CbpOthrDtls.JSProperties["cpIPVBind"] = null;
        CbpOthrDtls.JSProperties["cpShowSubmit"] = null;

        if (WhichType == "SubmitOthrDtls")
        {
            // Set before WriteIntoXML, so the write sees the step as done; BindForEditOthrDtls
            // later tests an OtherDetails column for "Y".
            OtherDetails = "Y";
            // The path ends in the current FormStatus; with AppliNo 15, CompanyID C1,
            // _EntryProfileType X and status Inserting it is ../KRA/KRADoc/KRA_15_C1_X_Inserting.
            KraXMLPath = "../KRA/KRADoc/KRA_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_" + FormStatus;
            WriteIntoXML();
            // Renames the draft just written to the _Saved suffix; File.Move throws if the source
            // is missing or the target already exists, and then the later steps of this branch do
            // not run.
            File.Move(Server.MapPath(KraXMLPath), Server.MapPath("../KRA/KRADoc/KRA_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_Saved"));
            KraXMLPath = "../KRA/KRADoc/KRAPartnerRecords_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_Inserting";
            // Partner records are renamed only when an Inserting file exists, so an application
            // without partners submits normally.
            if (File.Exists(Server.MapPath(KraXMLPath)))
            {
                string strOldHolderPath = Server.MapPath("../KRA/KRADoc/KRAPartnerRecords_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_Inserting");
                File.Move(strOldHolderPath, Server.MapPath("../KRA/KRADoc/KRAPartnerRecords_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_Saved"));
            }
            // Updated after both renames, so paths that later calls build from FormStatus point at
            // the _Saved files.
            FormStatus = "Saved";
            InsertSPCall();
        }

        if (WhichType == "SaveOthrDtls")
        {
            // Same write as submit but without renaming, so the draft keeps its current status
            // suffix and can still be edited.
            OtherDetails = "Y";
            KraXMLPath = "../KRA/KRADoc/KRA_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_" + FormStatus;
            WriteIntoXML();
            // Asks the client to rebind the form from the draft and to show the submit control.
            CbpOthrDtls.JSProperties["cpBindForEditOthrDtls"] = "T";
            CbpOthrDtls.JSProperties["cpShowSubmit"] = "T";
        }

        if (WhichType == "Reset")
        {
            //delete extra xmls
            KraXMLPath = "../KRA/KRADoc/KRA_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_" + FormStatus;
            // Each discard is guarded by File.Exists, so a reset with no draft on disk only clears
            // state and sets the flag.
            if (File.Exists(Server.MapPath(KraXMLPath)))
            {
                oGenericXML.Discard_XML(KraXMLPath);
            }
            // Partner records follow the same status suffix as the main draft, so only the file
            // for the current status is discarded.
            string PartnerPath = "../KRA/KRADoc/KRAPartnerRecords_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_" + FormStatus;
            if (File.Exists(Server.MapPath(PartnerPath)))
            {
                oGenericXML.Discard_XML(PartnerPath);
            }
            // The document records carry the profile type, as every writer names them.
            string DocPath = "../KRA/KRADoc/KRADocRecords_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType;
            if (File.Exists(Server.MapPath(DocPath)))
            {
                DataSet dstDocxml = new DataSet();
                dstDocxml = oGenericXML.ReadXml(DocPath);
                // One row per copied document; each row's folder is emptied and removed.
                for (int f = 0; f < dstDocxml.Tables[0].Rows.Count; f++)
                {
                    // doc_source holds "folder~file"; the first segment picks the folder, so
                    // "Photo~a.jpg" gives ../KRA/KRADoc/Photo.
                    string DocumentPath = "../KRA/KRADoc/" + dstDocxml.Tables[0].Rows[f]["doc_source"].ToString().Split('~')[0];
                    // A row whose AppliNo_CompanyID subfolder is absent has nothing to empty.
                    if (!Directory.Exists(Server.MapPath(DocumentPath + "/" + AppliNo + "_" + CompanyID))) continue;
                    string[] files = System.IO.Directory.GetFiles(Server.MapPath(DocumentPath + "/" + AppliNo + "_" + CompanyID));
                    // Files are deleted first because Directory.Delete without the recursive flag
                    // only removes an empty folder.
                    Array.ForEach(files, path => { System.IO.File.Delete(path); });
                    System.IO.Directory.Delete(Server.MapPath(DocumentPath + "/" + AppliNo + "_" + CompanyID));
                }
                // The record file is discarded once every listed folder was removed.
                oGenericXML.Discard_XML(DocPath);
            }
            // Cleared so later calls cannot write to or read from the discarded draft.
            KraXMLPath = "";
            CbpOthrDtls.JSProperties["cpReset"] = "T";
        }

        if (WhichType == "ExistingClientBindOthrDtls")
        {
            string ExClientFileName;
            if (txtSelectionID_hidden.Text.ToString().Contains("/"))
            {
                // A "/" in the selection ID is not valid in a file name, so it becomes "-": page 3
                // with ID "A/12" gives KRARecordExistingClient_3_A-12.
                ExClientFileName = "KRARecordExistingClient_" + PageNumber.ToString() + "_" + txtSelectionID_hidden.Text.ToString().Replace("/", "-");
            }
            else
            {
                ExClientFileName = "KRARecordExistingClient_" + PageNumber.ToString() + "_" + txtSelectionID_hidden.Text.ToString();
            }
            // Any other invalid file-name character ends the callback here, with every flag still
            // null, before a path is built from it.
            if (ExClientFileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                return;
            }
            KraXMLPath = "../KRA/KRADoc/" + ExClientFileName;
            DataSet dstExClient = new DataSet();
            dstExClient = oGenericXML.ReadXml(KraXMLPath);
            // ExistingClientRowID picks which row of the existing-client file is loaded; only
            // occupation and client ID are taken from it.
            ComboOccupation.Value = dstExClient.Tables[0].Rows[ExistingClientRowID]["ProffessionID"].ToString();
            TxtClientID.Text = dstExClient.Tables[0].Rows[ExistingClientRowID]["ClntID"].ToString();
            //Fetching document
            if (dstExClient.Tables[0].Rows[ExistingClientRowID]["ClntID"].ToString() != "")
            {
                // The fifteenth column is a subquery with no alias and is read by position only;
                // single quotes in ClntID are doubled before it goes into the filter text.
                DataTable DTDocument = oDBEngine.GetDataTable("tbl_master_document", "doc_contactId,doc_documentTypeId,doc_documentName, doc_source, doc_buildingId, doc_Floor, doc_RoomNo, doc_CellNo, doc_FileNo, CreateDate, CreateUser, doc_receivedate, doc_Note1, doc_Note2,(select dty_applicableFor from tbl_master_documentType where dty_id=doc_documentTypeId)", " doc_contactId='" + dstExClient.Tables[0].Rows[ExistingClientRowID]["ClntID"].ToString().Replace("'", "''") + "'");
                if (DTDocument.Rows.Count > 0)
                {
                    for (int i = 0; i < DTDocument.Rows.Count; i++)
                    {
                        // Column names, types and values are parallel arrays of 15 entries that
                        // must stay in the same order as the query's column list, because the
                        // values are read by column index.
                        string[] docColumns = new string[]{
                                                                "doc_contactId",
                                                                "doc_documentTypeId",
                                                                "doc_documentName",
                                                                "doc_source",
                                                                "doc_buildingId",
                                                                "doc_Floor",
                                                                "doc_RoomNo",
                                                                "doc_CellNo",
                                                                "doc_FileNo",
                                                                "CreateDate",
                                                                "CreateUser",
                                                                "doc_receivedate",
                                                                "doc_Note1",
                                                                "doc_Note2",
                                                                "ApplicableFor"};
                        // Every column is stored with type "S", so dates and IDs go into the XML
                        // as the strings ToString produced.
                        string[] docDataTypes = new string[] {
                                                                    "S",
                                                                    "S",
                                                                    "S",
                                                                    "S",
                                                                    "S",
                                                                    "S",
                                                                    "S",
                                                                    "S",
                                                                    "S",
                                                                    "S",
                                                                    "S",
                                                                    "S",
                                                                    "S",
                                                                    "S",
                                                                    "S"};
                        string[] docValues = new string[] {
                                                                DTDocument.Rows[i][0].ToString(),
                                                                DTDocument.Rows[i][1].ToString(),
                                                                DTDocument.Rows[i][2].ToString(),
                                                                DTDocument.Rows[i][3].ToString(),
                                                                DTDocument.Rows[i][4].ToString(),
                                                                DTDocument.Rows[i][5].ToString(),
                                                                DTDocument.Rows[i][6].ToString(),
                                                                DTDocument.Rows[i][7].ToString(),
                                                                DTDocument.Rows[i][8].ToString(),
                                                                DTDocument.Rows[i][9].ToString(),
                                                                DTDocument.Rows[i][10].ToString(),
                                                                DTDocument.Rows[i][11].ToString(),
                                                                DTDocument.Rows[i][12].ToString(),
                                                                DTDocument.Rows[i][13].ToString(),
                                                                DTDocument.Rows[i][14].ToString()};
                        // Each document becomes one KRADocRecord row appended to a file named with
                        // the profile type, one Add_XML call per row.
                        string docTableName = "KRADocRecord";

                        //Passing the parameter                           
                        string strDocXMLPath = "../KRA/KRADoc/KRADocRecords_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType;
                        //kra doc xml
                        oGenericXML.Add_XML(strDocXMLPath, docColumns, docDataTypes, docValues, docTableName);
                        //doc
                        if (!Directory.Exists(Server.MapPath("../KRA/KRADoc/" + DTDocument.Rows[i][3].ToString().Split('~')[0])))
                        {
                            // Creates the folder named by the first doc_source segment so a folder
                            // for that document type exists under KRADoc.
                            Directory.CreateDirectory(Server.MapPath("../KRA/KRADoc/" + DTDocument.Rows[i][3].ToString().Split('~')[0]));
                        }
                        //doc file
                        if (DTDocument.Rows[i][3].ToString().Contains("~"))
                        {
                            // Reached only for a doc_source with a "~", which Split('~')[1] needs.
                            if (File.Exists(Server.MapPath("../Documents/" + DTDocument.Rows[i][3].ToString().Split('~')[1])))
                            {
                                string sourceFilename = Server.MapPath("../Documents/" + DTDocument.Rows[i][3].ToString().Split('~')[1]);
                                // The file is copied out of ../Documents, which keeps the client's
                                // own, to the same relative name under ../KRA/KRADoc.
                                File.Copy(sourceFilename, Server.MapPath("../KRA/KRADoc/" + DTDocument.Rows[i][3].ToString().Split('~')[1]), true);
                            }
                        }
                    }
                }
            }
            //End of fetching document
            string RowID = dstExClient.Tables[0].Rows[ExistingClientRowID]["RowID"].ToString();
            // The loaded row is removed from the existing-client file by its RowID, so the same
            // client is not offered again.
            oGenericXML.Delete_Row_XML(KraXMLPath, RowID);
            DataSet dstDeleteExClient = new DataSet();
            dstDeleteExClient = oGenericXML.ReadXml(KraXMLPath);
            if (dstDeleteExClient != null)
            {
                // Renumbers RowID from 1 in the DataSet read back; after deleting row 2 of three,
                // the remaining rows get "1" and "2".
                for (int i = 0; i < dstDeleteExClient.Tables[0].Rows.Count; i++)
                {
                    dstDeleteExClient.Tables[0].Rows[i]["RowID"] = (i + 1).ToString();
                }
            }


            // Points KraXMLPath at the Inserting draft, which BindForEditOthrDtls reads and the
            // save branches write while FormStatus is Inserting.
            KraXMLPath = "../KRA/KRADoc/KRA_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_Inserting";

            CbpOthrDtls.JSProperties["cpFetchExistingOthrDtl"] = "T";
        }

        if (WhichType == "BindForEditOthrDtls")
        {
            // Reads the draft of the current FormStatus, and uses only its first row.
            KraXMLPath = "../KRA/KRADoc/KRA_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_" + FormStatus;
            DataSet oDataSet = new DataSet();
            oDataSet = oGenericXML.ReadXml(KraXMLPath);
            //Occupation
            if (oDataSet.Tables[0].Rows[0]["Occupation"].ToString() != "")
            {
                // An empty stored value shows the "Select" entry in both combos.
                ComboOccupation.Value = oDataSet.Tables[0].Rows[0]["Occupation"].ToString();
            }
            else
            {
                ComboOccupation.Text = "Select";
            }

            if (oDataSet.Tables[0].Rows[0]["GrsAnlIncm"].ToString() != "")
            {
                ComboAnnualIncm.Value = oDataSet.Tables[0].Rows[0]["GrsAnlIncm"].ToString();
            }
            else
            {
                ComboAnnualIncm.Text = "Select";
            }
            // Read here and assigned to the radio list further down, after the text and date
            // fields.
            string PEP = oDataSet.Tables[0].Rows[0]["PEP"].ToString();

            TxtAmnt.Text = oDataSet.Tables[0].Rows[0]["NetWrth"].ToString();
            // Convert.ToDateTime needs a parseable date string here and for IPVDt; DBNull gives
            // DateTime.MinValue.
            IncmDt.Date = Convert.ToDateTime(oDataSet.Tables[0].Rows[0]["NetWrthDt"]);
            TxtothrOccu.Text = oDataSet.Tables[0].Rows[0]["OccupationOthr"].ToString();
            MemoOthrInfo.Text = oDataSet.Tables[0].Rows[0]["OtherInfo"].ToString();
            MemoOccu.Text = oDataSet.Tables[0].Rows[0]["OccupationDetails"].ToString();
            IpvDt.Date = Convert.ToDateTime(oDataSet.Tables[0].Rows[0]["IPVDt"]);
            TxtRelBrokr.Text = oDataSet.Tables[0].Rows[0]["RelatnWthBrokr"].ToString();
            rdPEP.Value = PEP;
            if (oDataSet.Tables[0].Rows[0]["IPVContactType"].ToString() != "")
            {
                // A stored contact type sets Value; an empty one only sets the shown Text to "Sub
                // Broker".
                ComboIPVConType.Value = oDataSet.Tables[0].Rows[0]["IPVContactType"].ToString();
            }
            else
            {
                ComboIPVConType.Text = "Sub Broker";
            }
            DataTable dt = new DataTable();
            // Builds Name from trimmed first, middle and last names joined by single spaces, so
            // first "A", no middle and last "B" give "A  B"; Designation becomes
            // "Main~<designation>~<internalId>", with an empty middle part when the designation is
            // not found.
            dt = oGenericMethod.GetDataTable("select  Ltrim(Rtrim(isnull(cnt_firstName,'')))+' '+Ltrim(Rtrim(isnull(cnt_middleName,'')))+' '+ Ltrim(Rtrim(isnull(cnt_lastName,''))) Name,'Main~'+isnull((select deg_designation from tbl_master_designation where deg_id=cnt_designation),'')+'~'+cnt_internalId Designation,cnt_contactType,cnt_firstName,cnt_middleName,cnt_lastName from tbl_master_contact where cnt_internalId='" + oDataSet.Tables[0].Rows[0]["IPVDoneby"].ToString().Replace("'", "''") + "'");
            if (dt.Rows.Count > 0)
            {
                TxtIPVby.Text = dt.Rows[0]["Name"].ToString();
                // The hidden field keeps the "Main~designation~id" string while the text box shows
                // only the name.
                TxtIPVby_hidden.Value = dt.Rows[0]["Designation"].ToString();
            }
            // Runs whether or not the contact lookup found a row, using the stored IPV contact
            // type.
            BindShowIPVName(oDataSet.Tables[0].Rows[0]["IPVContactType"].ToString(), TxtIPVby);
            // rdYes is checked when any of the three flags is "T", and then each flag checks only
            // its own Yes radio: Forex "F" with Gaming "T" checks rdYes and rdGamingY.
            if (oDataSet.Tables[0].Rows[0]["ForexServces"].ToString() == "T" || oDataSet.Tables[0].Rows[0]["Gaming"].ToString() == "T" || oDataSet.Tables[0].Rows[0]["MoneyLending"].ToString() == "T")
            {
                rdYes.Checked = true;
                if (oDataSet.Tables[0].Rows[0]["ForexServces"].ToString() == "T")
                {
                    rdForexY.Checked = true;
                }
                if (oDataSet.Tables[0].Rows[0]["Gaming"].ToString() == "T")
                {
                    rdGamingY.Checked = true;
                }
                if (oDataSet.Tables[0].Rows[0]["MoneyLending"].ToString() == "T")
                {
                    rdMoneyLendingY.Checked = true;
                }
            }
            TxtClientID.Text = oDataSet.Tables[0].Rows[0]["ClntID"].ToString();
            string FormNo = oDataSet.Tables[0].Rows[0]["FormNo"].ToString();
            //Fetching document
            DataTable DTDocument = new DataTable();
            // Documents are keyed by client ID when the draft has one and by the draft's FormNo
            // otherwise; both queries are otherwise identical.
            if (oDataSet.Tables[0].Rows[0]["ClntID"].ToString() != "")
            {
                DTDocument = oDBEngine.GetDataTable("tbl_master_document", "doc_contactId,doc_documentTypeId,doc_documentName, doc_source, doc_buildingId, doc_Floor, doc_RoomNo, doc_CellNo, doc_FileNo, CreateDate, CreateUser, doc_receivedate, doc_Note1, doc_Note2,(select dty_applicableFor from tbl_master_documentType where dty_id=doc_documentTypeId)", " doc_contactId='" + oDataSet.Tables[0].Rows[0]["ClntID"].ToString().Replace("'", "''") + "'");
            }
            else
            {
                DTDocument = oDBEngine.GetDataTable("tbl_master_document", "doc_contactId,doc_documentTypeId,doc_documentName, doc_source, doc_buildingId, doc_Floor, doc_RoomNo, doc_CellNo, doc_FileNo, CreateDate, CreateUser, doc_receivedate, doc_Note1, doc_Note2,(select dty_applicableFor from tbl_master_documentType where dty_id=doc_documentTypeId)", " doc_contactId='" + FormNo.Replace("'", "''") + "'");
            }
            // Same copy as in the existing-client branch. The documents are read in once: a draft
            // that has its document records keeps them as they are.
            if (DTDocument.Rows.Count > 0 && !File.Exists(Server.MapPath("../KRA/KRADoc/KRADocRecords_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType)))
            {
                for (int i = 0; i < DTDocument.Rows.Count; i++)
                {
                    string[] docColumns = new string[]{
                                                                "doc_contactId",
                                                                "doc_documentTypeId",
                                                                "doc_documentName",
                                                                "doc_source",
                                                                "doc_buildingId",
                                                                "doc_Floor",
                                                                "doc_RoomNo",
                                                                "doc_CellNo",
                                                                "doc_FileNo",
                                                                "CreateDate",
                                                                "CreateUser",
                                                                "doc_receivedate",
                                                                "doc_Note1",
                                                                "doc_Note2",
                                                                "ApplicableFor"};
                    string[] docDataTypes = new string[] {
                                                                    "S",
                                                                    "S",
                                                                    "S",
                                                                    "S",
                                                                    "S",
                                                                    "S",
                                                                    "S",
                                                                    "S",
                                                                    "S",
                                                                    "S",
                                                                    "S",
                                                                    "S",
                                                                    "S",
                                                                    "S",
                                                                    "S"};
                    string[] docValues = new string[] {
                                                                DTDocument.Rows[i][0].ToString(),
                                                                DTDocument.Rows[i][1].ToString(),
                                                                DTDocument.Rows[i][2].ToString(),
                                                                DTDocument.Rows[i][3].ToString(),
                                                                DTDocument.Rows[i][4].ToString(),
                                                                DTDocument.Rows[i][5].ToString(),
                                                                DTDocument.Rows[i][6].ToString(),
                                                                DTDocument.Rows[i][7].ToString(),
                                                                DTDocument.Rows[i][8].ToString(),
                                                                DTDocument.Rows[i][9].ToString(),
                                                                DTDocument.Rows[i][10].ToString(),
                                                                DTDocument.Rows[i][11].ToString(),
                                                                DTDocument.Rows[i][12].ToString(),
                                                                DTDocument.Rows[i][13].ToString(),
                                                                DTDocument.Rows[i][14].ToString()};
                    string docTableName = "KRADocRecord";

                    //Passing the parameter                           
                    string strDocXMLPath = "../KRA/KRADoc/KRADocRecords_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType;
                    //kra doc xml
                    oGenericXML.Add_XML(strDocXMLPath, docColumns, docDataTypes, docValues, docTableName);
                    //doc
                    if (!Directory.Exists(Server.MapPath("../KRA/KRADoc/" + DTDocument.Rows[i][3].ToString().Split('~')[0])))
                    {
                        Directory.CreateDirectory(Server.MapPath("../KRA/KRADoc/" + DTDocument.Rows[i][3].ToString().Split('~')[0]));
                    }
                    //doc file
                    if (DTDocument.Rows[i][3].ToString().Contains("~") && File.Exists(Server.MapPath("../Documents/" + DTDocument.Rows[i][3].ToString().Split('~')[1])))
                    {
                        string sourceFilename = Server.MapPath("../Documents/" + DTDocument.Rows[i][3].ToString().Split('~')[1]);
                        File.Copy(sourceFilename, Server.MapPath("../KRA/KRADoc/" + DTDocument.Rows[i][3].ToString().Split('~')[1]), true);
                    }
                }
            }
            //End of fetching document
            CbpOthrDtls.JSProperties["cpBindForEditOthrDtls"] = "T";
            // A draft whose OtherDetails column is not "Y" has not been through save or submit of
            // this step, and the client is told so with a separate flag.
            if (oDataSet.Tables[0].Rows[0]["OtherDetails"].ToString() != "Y")
            {
                CbpOthrDtls.JSProperties["cpOthrDtlsSavedOrNot"] = "T";
            }
        }
    }

    #endregion Others Details
}
