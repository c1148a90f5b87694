/*
 * Registration entries are sent to and read from stored procedures, and XML files saved under the
 * KRADoc folder are merged with database rows for display. Page_Load runs on every request. It
 * refreshes CompanyID, ClntType and _EntryProfileType from the controls and the session, then
 * binds GridEntryRecord when paging is set. The grid comes from an existing-client XML file in ADD
 * mode, or from MergedClientDetailForedit in EDIT mode. InsertSPCall turns the per-application XML
 * files into text parameters for the insert procedure and reports the outcome to the client
 * through cpSaved. Every file path built from member values passes IsUnderKraDocFolder before it
 * is read, moved or discarded.
 */
using BusinessLogicLayer;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxGridView;
using DevExpress.Web.ASPxHiddenField;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;

public partial class KRA_Pages_RegistrationForm : System.Web.UI.Page, System.Web.UI.ICallbackEventHandler
{
    //*************************** Insert (Start) ***************************//

    private void InsertSPCall()
    {
        // Three parallel arrays describe the four Save_Records parameters: slot i of each array
        // holds one parameter's name, value and type code. When a file check below fails, that
        // slot keeps its default null.
        string[] paramNames = new string[4];
        string[] paramValues = new string[4];
        string[] paramTypes = new string[4];

        // The file name joins AppliNo, CompanyID, _EntryProfileType and FormStatus with
        // underscores. For example, 12, C1, F and Saved give ../KRA/KRADoc/KRA_12_C1_F_Saved.
        // Assigning here also overwrites the KraXMLPath member that Page_Load later inspects.
        KraXMLPath = "../KRA/KRADoc/KRA_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_" + FormStatus;
        // The folder check comes before File.Exists, so a value that resolves outside KRADoc (for
        // example through "..") is never opened.
        if (IsUnderKraDocFolder(KraXMLPath) && System.IO.File.Exists(Server.MapPath(KraXMLPath)))
        {
            DataSet DSKraXML = new DataSet();
            // The file is loaded into a DataSet and reserialized with GetXml, so the procedure
            // receives the XML text itself rather than a path.
            DSKraXML.ReadXml(Server.MapPath(KraXMLPath));

            paramNames[0] = "KraXML";
            paramValues[0] = DSKraXML.GetXml();
            paramTypes[0] = "V";
        }


        // Only client type "N" sends the partner-records file. Every other type sends a
        // placeholder.
        if (ComboClType.Value.ToString() == "N")
        {
            KraXMLPath = "../KRA/KRADoc/KRAPartnerRecords_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_" + FormStatus;
            if (IsUnderKraDocFolder(KraXMLPath) && System.IO.File.Exists(Server.MapPath(KraXMLPath)))
            {
                DataSet DSKraRecordXML = new DataSet();
                DSKraRecordXML.ReadXml(Server.MapPath(KraXMLPath));

                paramNames[1] = "KraRecordXML";
                paramValues[1] = DSKraRecordXML.GetXml();
                paramTypes[1] = "V";
            }
        }
        else
        {
            paramNames[1] = "KraRecordXML";
            // This is the four-character text "null", not a database NULL.
            paramValues[1] = "null";
            paramTypes[1] = "V";
        }

        // "AddEdit" is rewritten to "ADD" on the member itself, so Page_Load's later checks for
        // "ADD" and "EDIT" see the normalised value too.
        if (EntryType == "AddEdit")
        {
            EntryType = "ADD";
        }

        paramNames[2] = "EntryType";
        paramValues[2] = EntryType;
        paramTypes[2] = "V";

        paramNames[3] = "User";
        paramValues[3] = _UserID;
        paramTypes[3] = "V";

        DataSet DSRE = new DataSet();
        // Save_Records receives the procedure name plus the three parallel arrays in matching
        // order.
        DSRE = oGenericXML.Save_Records("KRA_Insert_RegistrationForm", paramNames, paramValues, paramTypes);

        // cpSaved is a client-side property of the CbpOthrDtls callback panel. It is "T" only when
        // the procedure returns a first table with at least one row; no tables or an empty table
        // both give "F".
        if (DSRE.Tables.Count > 0)
        {
            if (DSRE.Tables[0].Rows.Count > 0)
            {
                CbpOthrDtls.JSProperties["cpSaved"] = "T";
            }
            else
            {
                CbpOthrDtls.JSProperties["cpSaved"] = "F";
            }
        }
        else
        {
            CbpOthrDtls.JSProperties["cpSaved"] = "F";
        }
    }

    //*************************** Insert (End) ***************************//

    private bool IsUnderKraDocFolder(string relativePath)
    {
        // GetFullPath resolves ".." segments. Trimming and then re-adding the separator leaves
        // exactly one trailing separator, so a sibling folder such as KRADocOld cannot pass the
        // prefix test.
        string baseFolder = Path.GetFullPath(Server.MapPath(@"../KRA/KRADoc/")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(Server.MapPath(relativePath));
        // The comparison is ordinal and ignores case. A path passes only if its resolved form lies
        // inside the KRADoc folder.
        return fullPath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase);
    }


    /// <summary>
    /// Fetches the records shown in ADD mode. It marks ExistingClientBind as "T", builds the group
    /// filter from the hidden selection text, and calls KRA_Fetch_RegistrationForm with FetchType
    /// "ADD".
    /// </summary>
    private DataSet FetchClientDetail()
    {
        ExistingClientBind = "T";

        string OtherFilter = string.Empty;
        string[] splt;
        string[] grpParts;

        if (ddlGroup.Text == "Client")
        {
            // In "Client" mode the hidden text must contain at least six '~'-separated parts, and
            // they are reordered as 4,1,2,3,0,5. For example, "a~b~c~d~e~f" becomes "e~b~c~d~a~f".
            splt = txtSelectionID_hidden.Text.Split('~');
            OtherFilter = splt[4] + '~' + splt[1] + '~' + splt[2] + '~' + splt[3] + '~' + splt[0] + '~' + splt[5];
        }
        else if (ddlGroup.Text == "Group")
        {
            // In "Group" mode only the text before the first '~' is sent.
            grpParts = txtSelectionID_hidden.Text.Split('~');
            OtherFilter = grpParts[0];
        }
        else
        {
            OtherFilter = txtSelectionID_hidden.Text;
        }

        // Each parameter is one pipe-separated string in the order name, database type, size,
        // value, parameter kind. The procedure receives twelve of them.
        String[] procParams = new String[12];
        procParams[0] = "FetchType|" + GenericStoreProcedure.ParamDBType.varchar + "|10|" + "ADD" + "|" + GenericStoreProcedure.ParamType.General;
        procParams[1] = "GrpBy|" + GenericStoreProcedure.ParamDBType.varchar + "|20|" + ddlGroup.Text + "|" + GenericStoreProcedure.ParamType.General;
        procParams[2] = "GrpByID|" + GenericStoreProcedure.ParamDBType.varchar + "|255|" + OtherFilter + "|" + GenericStoreProcedure.ParamType.General;
        if (ddlGroup.Text == "Group")
        {
            procParams[3] = "GrpType|" + GenericStoreProcedure.ParamDBType.varchar + "|200|" + ddlgrouptype.Text + "|" + GenericStoreProcedure.ParamType.General;
        }
        else
        {
            // Outside "Group" mode, GrpType carries the text "null".
            procParams[3] = "GrpType|" + GenericStoreProcedure.ParamDBType.varchar + "|200|" + "null" + "|" + GenericStoreProcedure.ParamType.General;
        }

        procParams[4] = "User|" + GenericStoreProcedure.ParamDBType.varchar + "|10|" + _UserID + "|" + GenericStoreProcedure.ParamType.General;
        procParams[5] = "Company|" + GenericStoreProcedure.ParamDBType.varchar + "|15|" + ComboCompany.Value.ToString() + "|" + GenericStoreProcedure.ParamType.General;
        procParams[6] = "ClntType|" + GenericStoreProcedure.ParamDBType.varchar + "|15|" + ClntType + "|" + GenericStoreProcedure.ParamType.General;
        // Date and integer parameters pass size 0. Their values are turned into text by string
        // concatenation.
        procParams[7] = "CreatedateTime|" + GenericStoreProcedure.ParamDBType.datetime + "|0|" + oDBEngine.GetDate() + "|" + GenericStoreProcedure.ParamType.General;
        // PageSize and PageNumber are the values Page_Load parsed from the hidden fields on this
        // request.
        procParams[8] = "PageSize|" + GenericStoreProcedure.ParamDBType.Int + "|0|" + PageSize.ToString() + "|" + GenericStoreProcedure.ParamType.General;
        procParams[9] = "PageNumber|" + GenericStoreProcedure.ParamDBType.Int + "|0|" + (PageNumber).ToString() + "|" + GenericStoreProcedure.ParamType.General;
        procParams[10] = "FromDate|" + GenericStoreProcedure.ParamDBType.datetime + "|0|" + RecordFrmDt.Date + "|" + GenericStoreProcedure.ParamType.General;
        procParams[11] = "ToDate|" + GenericStoreProcedure.ParamDBType.datetime + "|0|" + RecordToDt.Date + "|" + GenericStoreProcedure.ParamType.General;

        // New helper instances are created on every call. Only the store-procedure helper is used
        // here.
        oGenericStoreProcedure = new GenericStoreProcedure(); oGenericMethod = new GenericMethod();
        DataSet FetchDS = oGenericStoreProcedure.Procedure_DataSet(procParams, "KRA_Fetch_RegistrationForm");

        return FetchDS;
    }

    /// <summary>
    /// Same call as FetchClientDetail, with three differences. FetchType is the current EntryType,
    /// GrpByID is the raw hidden text without reordering, and Company is CompanyID rather than the
    /// combo value. ExistingClientBind is left untouched.
    /// </summary>
    private DataSet FetchClientDetailForEdit()
    {
        String[] procParams = new String[12];
        procParams[0] = "FetchType|" + GenericStoreProcedure.ParamDBType.varchar + "|10|" + EntryType + "|" + GenericStoreProcedure.ParamType.General;
        procParams[1] = "GrpBy|" + GenericStoreProcedure.ParamDBType.varchar + "|20|" + ddlGroup.Text + "|" + GenericStoreProcedure.ParamType.General;
        procParams[2] = "GrpByID|" + GenericStoreProcedure.ParamDBType.varchar + "|255|" + txtSelectionID_hidden.Text + "|" + GenericStoreProcedure.ParamType.General;
        if (ddlGroup.Text == "Group")
        {
            procParams[3] = "GrpType|" + GenericStoreProcedure.ParamDBType.varchar + "|200|" + ddlgrouptype.Text + "|" + GenericStoreProcedure.ParamType.General;
        }
        else
        {
            procParams[3] = "GrpType|" + GenericStoreProcedure.ParamDBType.varchar + "|200|" + "null" + "|" + GenericStoreProcedure.ParamType.General;
        }

        procParams[4] = "User|" + GenericStoreProcedure.ParamDBType.varchar + "|10|" + _UserID + "|" + GenericStoreProcedure.ParamType.General;
        procParams[5] = "Company|" + GenericStoreProcedure.ParamDBType.varchar + "|15|" + CompanyID + "|" + GenericStoreProcedure.ParamType.General;
        procParams[6] = "ClntType|" + GenericStoreProcedure.ParamDBType.varchar + "|15|" + ClntType + "|" + GenericStoreProcedure.ParamType.General;
        procParams[7] = "CreatedateTime|" + GenericStoreProcedure.ParamDBType.datetime + "|0|" + oDBEngine.GetDate() + "|" + GenericStoreProcedure.ParamType.General;
        procParams[8] = "PageSize|" + GenericStoreProcedure.ParamDBType.Int + "|0|" + PageSize.ToString() + "|" + GenericStoreProcedure.ParamType.General;
        procParams[9] = "PageNumber|" + GenericStoreProcedure.ParamDBType.Int + "|0|" + (PageNumber).ToString() + "|" + GenericStoreProcedure.ParamType.General;
        procParams[10] = "FromDate|" + GenericStoreProcedure.ParamDBType.datetime + "|0|" + RecordFrmDt.Date + "|" + GenericStoreProcedure.ParamType.General;
        procParams[11] = "ToDate|" + GenericStoreProcedure.ParamDBType.datetime + "|0|" + RecordToDt.Date + "|" + GenericStoreProcedure.ParamType.General;

        oGenericStoreProcedure = new GenericStoreProcedure(); oGenericMethod = new GenericMethod();
        DataSet FetchDSForEdit = oGenericStoreProcedure.Procedure_DataSet(procParams, "KRA_Fetch_RegistrationForm");

        return FetchDSForEdit;
    }
    /// <summary>
    /// Builds the EDIT grid source. Database rows are tagged "P" and rows from saved KRADoc files
    /// for this company and profile are tagged "X". File rows are kept only for the current
    /// ClntType, and a "P" row is dropped when its application number also appears in another row.
    /// Rows are then numbered, and each carries the final total.
    /// </summary>
    private DataSet MergedClientDetailForedit()
    {
        DataSet MergedFetchDS = new DataSet();
        DataSet CrtdKRAFetchDS = new DataSet();
        DataSet AddNewClntFetchDS = new DataSet();

        CrtdKRAFetchDS = FetchClientDetailForEdit();
        if (CrtdKRAFetchDS.Tables.Count > 0)
        {
            if (CrtdKRAFetchDS.Tables[0].Rows.Count > 0)
            {
                // The BindWith column is added only when rows exist. With an empty table the copy
                // loop below never reads it.
                CrtdKRAFetchDS.Tables[0].Columns.Add("BindWith", typeof(string));
                for (int Icp = 0; Icp < CrtdKRAFetchDS.Tables[0].Rows.Count; Icp++)
                {
                    CrtdKRAFetchDS.Tables[0].Rows[Icp]["BindWith"] = "P";
                }
            }
        }

        string pathToSave = Server.MapPath(@"../KRA/KRADoc/");
        string NetCombinePath = null;

        // Profiles F and P share one pool: the saved files of both are combined. Any other profile
        // value leaves NetCombinePath null, and File.Exists on null returns false, so the file
        // branch is skipped.
        if (_EntryProfileType == "F" || _EntryProfileType == "P")
        {
            var FileNamestring1 = System.IO.Directory.GetFiles(Server.MapPath(@"../KRA/KRADoc/"), "KRA_*" + CompanyID + "_F_Saved");
            var FileNamestring2 = System.IO.Directory.GetFiles(Server.MapPath(@"../KRA/KRADoc/"), "KRA_*" + CompanyID + "_P_Saved");

            // The F files come first, followed by the P files, in one array.
            var FileNamestring = new String[FileNamestring1.Length + FileNamestring2.Length];
            FileNamestring1.CopyTo(FileNamestring, 0);
            FileNamestring2.CopyTo(FileNamestring, FileNamestring1.Length);

            // AppendXMLFiles returns the path of the combined file it produced. That file is then
            // moved into place below.
            NetCombinePath = oGenericXML.AppendXMLFiles(pathToSave, FileNamestring);
        }
        else if (_EntryProfileType == "M")
        {
            var FileNamestring = System.IO.Directory.GetFiles(Server.MapPath(@"../KRA/KRADoc/"), "KRA_*" + CompanyID + "_M_Saved");
            NetCombinePath = oGenericXML.AppendXMLFiles(pathToSave, FileNamestring);
        }
        else if (_EntryProfileType == "C")
        {
            var FileNamestring = System.IO.Directory.GetFiles(Server.MapPath(@"../KRA/KRADoc/"), "KRA_*" + CompanyID + "_C_Saved");
            NetCombinePath = oGenericXML.AppendXMLFiles(pathToSave, FileNamestring);
        }

        // The target name is, for example, C1_Combined_F_DBSaved. An older copy is discarded first
        // because File.Move throws if the destination already exists.
        string ToSaveXMLPath = "../KRA/KRADoc/" + CompanyID + "_Combined_" + _EntryProfileType + "_DBSaved";
        bool ToSaveInKraDoc = IsUnderKraDocFolder(ToSaveXMLPath);
        if (ToSaveInKraDoc && System.IO.File.Exists(Server.MapPath(ToSaveXMLPath)))
        {
            oGenericXML.Discard_XML(ToSaveXMLPath);
        }

        if (ToSaveInKraDoc && System.IO.File.Exists(NetCombinePath))
        {
            // After the move, the path returned by AppendXMLFiles no longer exists. Only the
            // _DBSaved file remains.
            System.IO.File.Move(NetCombinePath, Server.MapPath(ToSaveXMLPath));

            XmlDataSource xmldts = new XmlDataSource();
            xmldts.DataFile = Server.MapPath(ToSaveXMLPath);

            // The first child of each NewDataSet/KRA element is set to its 1-based position, so
            // the third KRA element gets 3. Rows gathered from several saved files thus get one
            // continuous numbering, which Save writes back to the same file.
            for (int Icp = 0; Icp < xmldts.GetXmlDocument().SelectNodes("NewDataSet/KRA").Count; Icp++)
            {
                System.Xml.XmlNode nodess = xmldts.GetXmlDocument().SelectNodes("NewDataSet/KRA").Item(Icp);
                nodess.ChildNodes[0].InnerText = (Icp + 1).ToString();
                xmldts.Save();//Save the Content in Same XML
            }

            // The renumbered file must yield a first table with FName, MName, LName, Adrs1-3 and
            // PAdrs1-3 columns. The derived columns added next match the column names in the
            // database result.
            AddNewClntFetchDS = oGenericXML.ReadXml(ToSaveXMLPath);

            AddNewClntFetchDS.Tables[0].Columns.Add("Name", typeof(string));
            AddNewClntFetchDS.Tables[0].Columns.Add("RegisteredAddress", typeof(string));
            AddNewClntFetchDS.Tables[0].Columns.Add("CorrespondenceAddress", typeof(string));
            AddNewClntFetchDS.Tables[0].Columns.Add("BindWith", typeof(string));

            for (int Icp = 0; Icp < AddNewClntFetchDS.Tables[0].Rows.Count; Icp++)
            {
                // Parts are joined with single spaces, and empty parts are not skipped. FName "A",
                // an empty MName and LName "B" give "A  B" with two spaces.
                AddNewClntFetchDS.Tables[0].Rows[Icp]["Name"] = AddNewClntFetchDS.Tables[0].Rows[Icp]["FName"].ToString() + " " + AddNewClntFetchDS.Tables[0].Rows[Icp]["MName"].ToString() + " " + AddNewClntFetchDS.Tables[0].Rows[Icp]["LName"].ToString();
                AddNewClntFetchDS.Tables[0].Rows[Icp]["RegisteredAddress"] = AddNewClntFetchDS.Tables[0].Rows[Icp]["Adrs1"].ToString() + " " + AddNewClntFetchDS.Tables[0].Rows[Icp]["Adrs2"].ToString() + " " + AddNewClntFetchDS.Tables[0].Rows[Icp]["Adrs3"].ToString();
                AddNewClntFetchDS.Tables[0].Rows[Icp]["CorrespondenceAddress"] = AddNewClntFetchDS.Tables[0].Rows[Icp]["PAdrs1"].ToString() + " " + AddNewClntFetchDS.Tables[0].Rows[Icp]["PAdrs2"].ToString() + " " + AddNewClntFetchDS.Tables[0].Rows[Icp]["PAdrs3"].ToString();
                AddNewClntFetchDS.Tables[0].Rows[Icp]["BindWith"] = "X";
            }
        }

        // The merged table has a fixed column set shared by both sources. RowID and TotalRecord
        // are filled only in the final loop.
        DataTable CombinedDTS = new DataTable();
        MergedFetchDS.Tables.Add(CombinedDTS);

        MergedFetchDS.Tables[0].Columns.Add("ClientType", typeof(string));
        MergedFetchDS.Tables[0].Columns.Add("FormNo", typeof(string));
        MergedFetchDS.Tables[0].Columns.Add("ApplicatnNo", typeof(string));
        MergedFetchDS.Tables[0].Columns.Add("ClntID", typeof(string));
        MergedFetchDS.Tables[0].Columns.Add("ClntUCC", typeof(string));
        MergedFetchDS.Tables[0].Columns.Add("Name", typeof(string));
        MergedFetchDS.Tables[0].Columns.Add("DOB", typeof(string));
        MergedFetchDS.Tables[0].Columns.Add("RegisteredAddress", typeof(string));
        MergedFetchDS.Tables[0].Columns.Add("CorrespondenceAddress", typeof(string));
        MergedFetchDS.Tables[0].Columns.Add("Status", typeof(string));
        MergedFetchDS.Tables[0].Columns.Add("CreatedBy", typeof(string));
        MergedFetchDS.Tables[0].Columns.Add("CreateDateTime", typeof(string));
        MergedFetchDS.Tables[0].Columns.Add("RowID", typeof(string));

        MergedFetchDS.Tables[0].Columns.Add("BindWith", typeof(string));
        MergedFetchDS.Tables[0].Columns.Add("TotalRecord", typeof(string));

        // The placeholder count is the sum of both sources' rows. AddNewClntFetchDS has a table
        // only if the file branch ran. For example, 3 database rows and 5 file rows give 8
        // placeholders.
        int CompareRowNum = 0;
        if (CrtdKRAFetchDS.Tables.Count > 0 && AddNewClntFetchDS.Tables.Count > 0)
        {
            CompareRowNum = CrtdKRAFetchDS.Tables[0].Rows.Count + AddNewClntFetchDS.Tables[0].Rows.Count;
        }
        else if (CrtdKRAFetchDS.Tables.Count > 0 && AddNewClntFetchDS.Tables.Count <= 0)
        {
            CompareRowNum = CrtdKRAFetchDS.Tables[0].Rows.Count;
        }
        else if (CrtdKRAFetchDS.Tables.Count <= 0 && AddNewClntFetchDS.Tables.Count > 0)
        {
            CompareRowNum = AddNewClntFetchDS.Tables[0].Rows.Count;
        }

        // Placeholder rows are created up front so both copy loops can assign by index. RowID
        // stays DBNull until the end.
        for (int Icp = 0; Icp < CompareRowNum; Icp++)
        {
            DataRow dr = MergedFetchDS.Tables[0].NewRow();

            dr["ClientType"] = "";
            dr["FormNo"] = "";
            dr["ApplicatnNo"] = "";
            dr["ClntID"] = "";
            dr["ClntUCC"] = "";
            dr["Name"] = "";
            dr["DOB"] = "";
            dr["RegisteredAddress"] = "";
            dr["CorrespondenceAddress"] = "";
            dr["Status"] = "";
            dr["CreatedBy"] = "";
            dr["CreateDateTime"] = "";

            dr["BindWith"] = "";
            dr["TotalRecord"] = "";

            MergedFetchDS.Tables[0].Rows.Add(dr);
        }

        int filledRowCount = 0;
        if (CrtdKRAFetchDS.Tables.Count > 0)
        {
            // Database rows take the first positions in their original order. Afterwards
            // filledRowCount points at the first free slot.
            for (int R1 = 0; R1 < CrtdKRAFetchDS.Tables[0].Rows.Count; R1++)
            {
                MergedFetchDS.Tables[0].Rows[R1]["ClientType"] = CrtdKRAFetchDS.Tables[0].Rows[R1]["ClientType"];
                MergedFetchDS.Tables[0].Rows[R1]["FormNo"] = CrtdKRAFetchDS.Tables[0].Rows[R1]["FormNo"];
                MergedFetchDS.Tables[0].Rows[R1]["ApplicatnNo"] = CrtdKRAFetchDS.Tables[0].Rows[R1]["ApplicatnNo"];
                MergedFetchDS.Tables[0].Rows[R1]["ClntID"] = CrtdKRAFetchDS.Tables[0].Rows[R1]["ClntID"];
                MergedFetchDS.Tables[0].Rows[R1]["ClntUCC"] = CrtdKRAFetchDS.Tables[0].Rows[R1]["ClntUCC"];
                MergedFetchDS.Tables[0].Rows[R1]["Name"] = CrtdKRAFetchDS.Tables[0].Rows[R1]["Name"];
                MergedFetchDS.Tables[0].Rows[R1]["DOB"] = CrtdKRAFetchDS.Tables[0].Rows[R1]["DOB"];
                MergedFetchDS.Tables[0].Rows[R1]["RegisteredAddress"] = CrtdKRAFetchDS.Tables[0].Rows[R1]["RegisteredAddress"];
                MergedFetchDS.Tables[0].Rows[R1]["CorrespondenceAddress"] = CrtdKRAFetchDS.Tables[0].Rows[R1]["CorrespondenceAddress"];
                MergedFetchDS.Tables[0].Rows[R1]["Status"] = CrtdKRAFetchDS.Tables[0].Rows[R1]["Status"];
                MergedFetchDS.Tables[0].Rows[R1]["CreatedBy"] = CrtdKRAFetchDS.Tables[0].Rows[R1]["CreatedBy"];
                MergedFetchDS.Tables[0].Rows[R1]["CreateDateTime"] = CrtdKRAFetchDS.Tables[0].Rows[R1]["CreateDateTime"];

                MergedFetchDS.Tables[0].Rows[R1]["BindWith"] = CrtdKRAFetchDS.Tables[0].Rows[R1]["BindWith"];
            }
            filledRowCount = CrtdKRAFetchDS.Tables[0].Rows.Count;
        }

        if (AddNewClntFetchDS.Tables.Count > 0)
        {
            for (int R2 = 0; R2 < AddNewClntFetchDS.Tables[0].Rows.Count; R2++)
            {
                // File rows are packed right after the database rows, and only those whose
                // ClientType equals ClntType are placed. With 3 database rows and 5 file rows of
                // which 2 match, slots 3 and 4 are filled and filledRowCount ends at 5.
                if (AddNewClntFetchDS.Tables[0].Rows[R2]["ClientType"].ToString() == ClntType)
                {
                    MergedFetchDS.Tables[0].Rows[filledRowCount]["ClientType"] = AddNewClntFetchDS.Tables[0].Rows[R2]["ClientType"];
                    MergedFetchDS.Tables[0].Rows[filledRowCount]["FormNo"] = AddNewClntFetchDS.Tables[0].Rows[R2]["FormNo"];
                    MergedFetchDS.Tables[0].Rows[filledRowCount]["ApplicatnNo"] = AddNewClntFetchDS.Tables[0].Rows[R2]["ApplicatnNo"];
                    MergedFetchDS.Tables[0].Rows[filledRowCount]["ClntID"] = AddNewClntFetchDS.Tables[0].Rows[R2]["ClntID"];
                    MergedFetchDS.Tables[0].Rows[filledRowCount]["ClntUCC"] = AddNewClntFetchDS.Tables[0].Rows[R2]["ClntUCC"];
                    MergedFetchDS.Tables[0].Rows[filledRowCount]["Name"] = AddNewClntFetchDS.Tables[0].Rows[R2]["Name"];
                    MergedFetchDS.Tables[0].Rows[filledRowCount]["DOB"] = AddNewClntFetchDS.Tables[0].Rows[R2]["DOB"];
                    MergedFetchDS.Tables[0].Rows[filledRowCount]["RegisteredAddress"] = AddNewClntFetchDS.Tables[0].Rows[R2]["RegisteredAddress"];
                    MergedFetchDS.Tables[0].Rows[filledRowCount]["CorrespondenceAddress"] = AddNewClntFetchDS.Tables[0].Rows[R2]["CorrespondenceAddress"];
                    MergedFetchDS.Tables[0].Rows[filledRowCount]["Status"] = AddNewClntFetchDS.Tables[0].Rows[R2]["Status"];
                    MergedFetchDS.Tables[0].Rows[filledRowCount]["CreatedBy"] = AddNewClntFetchDS.Tables[0].Rows[R2]["CreatedBy"];
                    MergedFetchDS.Tables[0].Rows[filledRowCount]["CreateDateTime"] = AddNewClntFetchDS.Tables[0].Rows[R2]["CreateDateTime"];

                    MergedFetchDS.Tables[0].Rows[filledRowCount]["BindWith"] = AddNewClntFetchDS.Tables[0].Rows[R2]["BindWith"];

                    filledRowCount++;
                }
            }
        }
        // Rows made above for saved entries of another client type stay unfilled: they go.
        while (MergedFetchDS.Tables[0].Rows.Count > filledRowCount) MergedFetchDS.Tables[0].Rows.RemoveAt(filledRowCount);

        // Removes duplicate application numbers, keeping the non-"P" row. If R1 is "P" it is
        // removed, and R1-- with break makes the outer loop re-examine the row that shifted into
        // R1. If R2 is "P" it is removed, and R2-- re-checks the row that shifted into R2. Two
        // non-"P" rows with the same number are both kept. For example, [P:101, X:102, X:101]
        // becomes [X:102, X:101].
        for (int R1 = 0; R1 < MergedFetchDS.Tables[0].Rows.Count; R1++)
        {
            string MergedAppliNo = MergedFetchDS.Tables[0].Rows[R1]["ApplicatnNo"].ToString();

            for (int R2 = R1 + 1; R2 < MergedFetchDS.Tables[0].Rows.Count; R2++)
            {
                if (MergedAppliNo == MergedFetchDS.Tables[0].Rows[R2]["ApplicatnNo"].ToString())
                {
                    if (MergedFetchDS.Tables[0].Rows[R1]["BindWith"].ToString() == "P")
                    {
                        MergedFetchDS.Tables[0].Rows.RemoveAt(R1);
                        R1--;
                        break;
                    }
                    else if (MergedFetchDS.Tables[0].Rows[R2]["BindWith"].ToString() == "P")
                    {
                        MergedFetchDS.Tables[0].Rows.RemoveAt(R2);
                        R2--;
                    }
                }
            }
        }

        // RowID runs from 1 upward in final order. Every row gets the same TotalRecord; four rows
        // each get "4".
        for (int Icp = 0; Icp < MergedFetchDS.Tables[0].Rows.Count; Icp++)
        {
            int RowID = Icp + 1;
            MergedFetchDS.Tables[0].Rows[Icp]["RowID"] = RowID.ToString();
            MergedFetchDS.Tables[0].Rows[Icp]["TotalRecord"] = MergedFetchDS.Tables[0].Rows.Count.ToString();
        }
        return MergedFetchDS;
    }

    /// <summary>
    /// On the first request only, the listed field names are handed, exactly as written, to
    /// PageInitializer with the PreInitialization call kind.
    /// </summary>
    protected void Page_PreInit(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            string[] QFields = new string[] { "ClntType", " EntryType", " Identitys", " Addresses", " OtherDetails", " AppliNo", " FormStatus", " KraXMLPath", " ExistingClientRowID", " UserType", " IdentityStatus" };
            oGenericMethod.PageInitializer(GenericMethod.WhichCall.PreInitialization, QFields);
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Without a session user id, the SignOff script is registered and the method returns at
        // once. No binding and no callback script registration happen on that request.
        if (Session["userid"] == null)
        {
            ClientScript.RegisterStartupScript(this.GetType(), "SighOff", "<script>SignOff();</script>");
            return;
        }
        ClientScript.RegisterStartupScript(this.GetType(), "heightL", "<script> Height('350','350');</script>");

        // First request only: EntryType starts as "ADD" and FormStatus as "Inserting", every date
        // editor is set to the database date, and the combos are filled.
        if (!IsPostBack)
        {
            EntryType = "ADD";

            AppliDt.Date = oDBEngine.GetDate();
            IncorpDt.Date = oDBEngine.GetDate();
            ComncmntDt.Date = oDBEngine.GetDate();
            dobDt.Date = oDBEngine.GetDate();
            ValidDt.Date = oDBEngine.GetDate();
            ValidDtP.Date = oDBEngine.GetDate();
            IncmDt.Date = oDBEngine.GetDate();
            IpvDt.Date = oDBEngine.GetDate();
            CHIpvDt.Date = oDBEngine.GetDate();

            RecordFrmDt.Value = oDBEngine.GetDate();
            RecordToDt.Value = oDBEngine.GetDate();

            FormStatus = "Inserting";
            BindComboPageLoad("tbl_master_company", "cmp_Name,cmp_internalid", null, ComboCompany, "cmp_Name", "cmp_internalid", 0, "Yes");
            BindShowBranchHierarchy();

            BindCity();
            BindState();
            BindCountry();
            BindAccountTypeHolderFlag();
            BindAccountHolderType();
            BindAccountType();
            BindCountryOfIncorporation();
            BindCountryOfIncorporationAsPerTaxLaw();
            BindIdentificationType();
            BindTINCountryBind();
            BindResidentStatus();
            BindJurisdictionResident();
            BindCountryOfBirth();
            BindAddressType();
            BindJDAddressType();
            BindComboPageLoad("Master_PANExemptCategory", "PANExemptCategory_Description,PANExemptCategory_id", "PanExemptCategory_CVLID is not null or PanExemptCategory_DotExID is not null or PanExemptCategory_NDMLId is not null", ComboPanExempt, "PANExemptCategory_Description", "PANExemptCategory_id", 0, "Yes");
            BindAddressPrf();
            BindShowNationality();

            BindComboPageLoad("Master_IdentityProof", "IdentityProof_Description,IdentityProof_ID", "IdentityProof_CVLID is not null or IdentityProof_DotExID is not null or IdentityProof_NDMLId is not null", ComboIdentityProof, "IdentityProof_Description", "IdentityProof_ID", 0, "Yes");

            // ClntType is read here before it is reassigned from ComboClType later in this method.
            // Type "N" gets income IDs 18 and 27, and any other type gets 17. Both lists then
            // receive a "NetWorth" item with value "99".
            if (ClntType == "N")
            {
                BindComboPageLoad("Master_AnnualIncome", "AnnualIncome_Description,AnnualIncome_ID", "(AnnualIncome_CVLID is not null or AnnualIncome_DotExID is not null or AnnualIncome_NDMLId is not null) and AnnualIncome_ID in(12,13,14,16,18,27)", ComboAnnualIncm, "AnnualIncome_Description", "AnnualIncome_ID", 0, "Yes");
            }
            else
            {
                BindComboPageLoad("Master_AnnualIncome", "AnnualIncome_Description,AnnualIncome_ID", "(AnnualIncome_CVLID is not null or AnnualIncome_DotExID is not null or AnnualIncome_NDMLId is not null) and AnnualIncome_ID in(12,13,14,16,17)", ComboAnnualIncm, "AnnualIncome_Description", "AnnualIncome_ID", 0, "Yes");
            }
            ComboAnnualIncm.Items.Add(new DevExpress.Web.ASPxEditors.ListEditItem("NetWorth", "99"));

            BindPEP();
            BindComboPageLoad("tbl_master_profession", "pro_id,pro_professionName", null, ComboOccupation, "pro_professionName", "pro_id", 0, "Yes");
            BindIPVContactType();
            BindShowIPVName("SB", TxtIPVby);
            BindShowIPVName("SB", TxtCHIPVby);

            BindComboPageLoad("Master_NRIStatusProof", "NRIStatusProof_Description,NRIStatusProof_ID", null, ComboNRIStatusPrf, "NRIStatusProof_Description", "NRIStatusProof_ID", 0, "Yes");
            BindComboPageLoad("tbl_master_profession", "pro_id,pro_professionName", null, ComboRelWthapli, "pro_professionName", "pro_id", 0, "Yes");
            BindComboPageLoad("tbl_master_documentType", "dty_id,dty_documentType", "dty_mandatory=1 and dty_applicableFor='Customer/Client'", ComboListMandatry, "dty_documentType", "dty_id", 0, "No");

            Identitys = "";
            Addresses = "";
            OtherDetails = "";
            IdentityStatus = "";
            UserMatch = 0;
            // _UserID is taken from the session only on this first load. The PageLoad client
            // script is registered at the same time.
            _UserID = Session["UserID"].ToString();
            ClientScript.RegisterStartupScript(this.GetType(), "PageLoadFunction", "<script>PageLoad();</script>");
        }

        // The profile type is refreshed on each request when the session holds one. Otherwise the
        // previous value stays.
        if (Session["EntryProfileType"] != null)
        {
            _EntryProfileType = Session["EntryProfileType"].ToString();
        }

        // These run on every request, so the grid binding below always uses the company and client
        // type currently selected.
        Hdn_CompanyID.Value = ComboCompany.Value.ToString();
        CompanyID = ComboCompany.Value.ToString();
        ClntType = ComboClType.Value.ToString();

        // When the existing-client option is checked, the application-number column is hidden.
        if (rdExCl.Checked)
        {
            GridEntryRecord.Columns["ApplicatnNo"].Visible = false;
        }

        // Binding happens only when the hidden flag is not "False" and both paging values are
        // non-zero. An empty hidden field counts as 0, which skips binding.
        if (hdn_GridBindOrNotBind.Value != "False")
        {
            PageSize = (Hdn_PageSize.Value != "") ? Convert.ToInt32(Hdn_PageSize.Value) : 0;
            PageNumber = (Hdn_PageNumber.Value != "") ? Convert.ToInt32(Hdn_PageNumber.Value) : 0;

            if (PageSize != 0 && PageNumber != 0)
            {
                // In ADD mode the grid is read from a file only when KraXMLPath names an
                // existing-client record file. EDIT mode rebuilds the merged set from the database
                // and the saved files on each such request.
                if (EntryType == "ADD" && KraXMLPath.Contains("KRARecordExistingClient_"))
                {
                    DataSet RecordedDS = new DataSet();
                    RecordedDS = oGenericXML.ReadXml(KraXMLPath);
                    oAspxHelper.BindGrid(GridEntryRecord, RecordedDS);
                }
                else if (EntryType == "EDIT")
                {
                    oAspxHelper.BindGrid(GridEntryRecord, MergedClientDetailForedit());
                }
            }
        }
        // Registers the client function CallServer(arg, context), which starts the
        // ICallbackEventHandler round trip. The server's reply is passed to the client function
        // ReceiveServerData.
        string callbackReference = Page.ClientScript.GetCallbackEventReference(this, "arg", "ReceiveServerData", "context");
        String callServerScript = "function CallServer(arg, context)" + "{ " + callbackReference + ";}";
        Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "CallServer", callServerScript, true);
    }
}
