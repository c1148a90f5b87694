/*
 * Serves the registration page's DevExpress callbacks that check an application number, validate
 * the uploaded document list, and rebind lookup combos and IPV name fields. Each callback splits
 * its parameter on '~', takes element 0 as the command, clears the JSProperties flags it owns and
 * sets new ones for the client to read. The application-number and document checks read
 * per-application XML working files under ../KRA/KRADoc through oGenericXML, and cross-check the
 * database through oDBEngine. Those file names combine the application number, CompanyID, a
 * profile letter and, for most files, a status suffix. The checks read page members such as
 * AppliNo, CompanyID, _EntryProfileType, _UserID and ClntType.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Web.UI.WebControls;
using DevExpress.Web;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxGridView;
using DevExpress.Web.Data;

public partial class KRA_Pages_RegistrationForm : System.Web.UI.Page
    ,System.Web.UI.ICallbackEventHandler,System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// The connection string comes from the DBConnectionDefault app setting when the page object is
    /// created, and every database lookup in these callbacks goes through this instance.
    /// </summary>
    DBEngine oDBEngine = new DBEngine(ConfigurationManager.AppSettings["DBConnectionDefault"]);
    AspxHelper oAspxHelper = new AspxHelper();
    GenericMethod oGenericMethod = new GenericMethod();
    /// <summary>
    /// Reads working files by relative path. The callbacks pass strings such as ../KRA/KRADoc/...,
    /// while File.Exists checks the Server.MapPath of the same string.
    /// </summary>
    GenericXML oGenericXML = new GenericXML();

    /// <summary>
    /// Loads the account holder types whose AccountTypeTypeOfRecord equals FlagId and binds them to
    /// cmbAccHolderType, showing AccountTypeDescription and keeping AccountTypeId as the value. A
    /// null or empty FlagId leaves the combo as it was.
    /// </summary>
    private void FillHolderType(string FlagId)
    {
        if (!String.IsNullOrEmpty(FlagId))
        {
            // Single quotes are doubled so the flag stays inside the SQL string literal. For
            // example, O'K becomes O''K.
            DataTable dtAccountHolderType = oDBEngine.GetDataTable("Master_AccountHolderType", "AccountTypeDescription,AccountTypeId", "AccountTypeTypeOfRecord='" + FlagId.Replace("'", "''") + "'");
            oAspxHelper.Bind_Combo(cmbAccHolderType, dtAccountHolderType, "AccountTypeDescription", "AccountTypeId", null);
        }
    }

    /// <summary>
    /// Reports the application-number check through cpAppliNoCheck in two passes. The database
    /// check may set "Exist". A matching working file for the current profile then overwrites that
    /// with UserSaved, UserInserting, Invalid, Final, or another profile's form number followed by
    /// "!". If no file matches, the database result stands.
    /// </summary>
    protected void CbpAppliNo_Callback(object source, DevExpress.Web.ASPxClasses.CallbackEventArgsBase e)
    {
        // Cleared first so a value from an earlier callback is not resent. It stays null when
        // neither pass finds anything.
        CbpAppliNo.JSProperties["cpAppliNoCheck"] = null;
        string[] Params = e.Parameter.Split('~');
        string type = Params[0];
        if (type =="CheckAppliNoExist")
           {  
                // Params[1] must be present for this command, otherwise indexing throws.
                string strAppliNo = Params[1];
                // The number is put into file names below, so the file checks run only when it is
                // non-empty and holds no invalid file-name character. The database check that
                // follows runs either way.
                bool isAppliNoFileName = strAppliNo.Length > 0 && strAppliNo.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
                DataSet dsAppli = new DataSet();
                // ComboCompany must have a selected value. The returned set must also have a first
                // table with at least one row, since Rows[0][0] is read without a check.
                dsAppli = ForKRADocId(ComboCompany.Value.ToString(), strAppliNo);
                string result = dsAppli.Tables[0].Rows[0][0].ToString();
                if (result =="Exist")
                {
                    CbpAppliNo.JSProperties["cpAppliNoCheck"] = "Exist";
                }
                // For profile M the checks run in a fixed order: own Saved, own Inserting, then C
                // Saved and C Inserting. The first file that exists decides the result, so a Saved
                // file wins over an Inserting one. A file of this profile made by another user
                // gives "Invalid".
                if (isAppliNoFileName && _EntryProfileType == "M")
                {
                    // The name is KRA_ followed by the number, CompanyID, profile and status.
                    // Number A7 with company 3 gives KRA_A7_3_M_Saved.
                    if (System.IO.File.Exists(Server.MapPath("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_M_Saved")))
                    {
                        DataSet dsKra = new DataSet();
                        dsKra = oGenericXML.ReadXml("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_M_Saved");
                        // The first row's CreatedBy is compared as a string with _UserID, so the
                        // file's first table must hold at least one row.
                        if (dsKra.Tables[0].Rows[0]["CreatedBy"].ToString() == _UserID)
                        {
                            CbpAppliNo.JSProperties["cpAppliNoCheck"] = "UserSaved";
                        }
                        else
                        {
                            CbpAppliNo.JSProperties["cpAppliNoCheck"] = "Invalid";
                        }

                    }

                    else if (System.IO.File.Exists(Server.MapPath("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_M_Inserting")))
                    {
                        DataSet dsKra = new DataSet();
                        dsKra = oGenericXML.ReadXml("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_M_Inserting");
                        if (dsKra.Tables[0].Rows[0]["CreatedBy"].ToString() == _UserID)
                        {
                            CbpAppliNo.JSProperties["cpAppliNoCheck"] = "UserInserting";
                        }
                        else
                        {
                            CbpAppliNo.JSProperties["cpAppliNoCheck"] = "Invalid";
                        }

                    }
                    else if (System.IO.File.Exists(Server.MapPath("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_C_Saved")))
                    {
                        DataSet dsKra = new DataSet();
                        dsKra = oGenericXML.ReadXml("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_C_Saved");
                        // A file held under the other profile is not checked against the user. The
                        // client gets that form's FormNo with a trailing "!", so F100 becomes
                        // F100!.
                        CbpAppliNo.JSProperties["cpAppliNoCheck"] = dsKra.Tables[0].Rows[0]["FormNo"].ToString() + "!";
                    }

                    else if (System.IO.File.Exists(Server.MapPath("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_C_Inserting")))
                    {
                        DataSet dsKra = new DataSet();
                        dsKra = oGenericXML.ReadXml("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_C_Inserting");
                        CbpAppliNo.JSProperties["cpAppliNoCheck"] = dsKra.Tables[0].Rows[0]["FormNo"].ToString() + "!";
                    }

                }

                // Mirrors the M branch with the profiles swapped: own C files are checked first,
                // then M files report their form number.
                if (isAppliNoFileName && _EntryProfileType == "C")
                {
                    if (System.IO.File.Exists(Server.MapPath("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_C_Saved")))
                    {
                        DataSet dsKra = new DataSet();
                        dsKra = oGenericXML.ReadXml("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_C_Saved");
                        if (dsKra.Tables[0].Rows[0]["CreatedBy"].ToString() == _UserID)
                        {
                            CbpAppliNo.JSProperties["cpAppliNoCheck"] = "UserSaved";
                        }
                        else
                        {
                            CbpAppliNo.JSProperties["cpAppliNoCheck"] = "Invalid";
                        }

                    }
                    else if (System.IO.File.Exists(Server.MapPath("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_C_Inserting")))
                    {
                        DataSet dsKra = new DataSet();
                        dsKra = oGenericXML.ReadXml("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_C_Inserting");
                        if (dsKra.Tables[0].Rows[0]["CreatedBy"].ToString() == _UserID)
                        {
                            CbpAppliNo.JSProperties["cpAppliNoCheck"] = "UserInserting";
                        }
                        else
                        {
                            CbpAppliNo.JSProperties["cpAppliNoCheck"] = "Invalid";
                        }

                    }

                    else if (System.IO.File.Exists(Server.MapPath("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_M_Saved")))
                    {
                        DataSet dsKra = new DataSet();
                        dsKra = oGenericXML.ReadXml("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_M_Saved");
                        CbpAppliNo.JSProperties["cpAppliNoCheck"] = dsKra.Tables[0].Rows[0]["FormNo"].ToString() + "!";
                    }

                    else if (System.IO.File.Exists(Server.MapPath("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_M_Inserting")))
                    {
                        DataSet dsKra = new DataSet();
                        dsKra = oGenericXML.ReadXml("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_M_Inserting");
                        CbpAppliNo.JSProperties["cpAppliNoCheck"] = dsKra.Tables[0].Rows[0]["FormNo"].ToString() + "!";
                    }


                }
                // Profiles F and P share one rule set. Any M or C file for this number gives
                // "Invalid" outright. Otherwise the F and P files are checked in the order F
                // Saved, F Inserting, P Saved, P Inserting.
                if (isAppliNoFileName && (_EntryProfileType == "F" || _EntryProfileType == "P"))
                {
                    if (System.IO.File.Exists(Server.MapPath("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_M_Saved")) ||
                       System.IO.File.Exists(Server.MapPath("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_M_Inserting"))
                       || System.IO.File.Exists(Server.MapPath("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_C_Saved"))
                       || System.IO.File.Exists(Server.MapPath("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_C_Inserting")))
                    {                      
                            CbpAppliNo.JSProperties["cpAppliNoCheck"] = "Invalid";
                        }
                    else if (System.IO.File.Exists(Server.MapPath("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_F_Saved")) ||
                       System.IO.File.Exists(Server.MapPath("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_F_Inserting"))
                       || System.IO.File.Exists(Server.MapPath("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_P_Saved"))
                       || System.IO.File.Exists(Server.MapPath("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_P_Inserting")))
                    {
                        // Here a file created by another user gives "Final" rather than "Invalid".
                        // The current user's own file gives UserSaved or UserInserting, whether it
                        // is an F or a P file.
                        if (System.IO.File.Exists(Server.MapPath("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_F_Saved")))
                        {
                            DataSet dsKra = new DataSet();
                            dsKra = oGenericXML.ReadXml("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_F_Saved");
                            if (dsKra.Tables[0].Rows[0]["CreatedBy"].ToString() == _UserID)
                            {
                                CbpAppliNo.JSProperties["cpAppliNoCheck"] = "UserSaved";
                            }
                            else
                            {
                                CbpAppliNo.JSProperties["cpAppliNoCheck"] = "Final";
                            }

                        }
                        else if (System.IO.File.Exists(Server.MapPath("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_F_Inserting")))
                        {
                            DataSet dsKra = new DataSet();
                            dsKra = oGenericXML.ReadXml("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_F_Inserting");
                            if (dsKra.Tables[0].Rows[0]["CreatedBy"].ToString() == _UserID)
                            {
                                CbpAppliNo.JSProperties["cpAppliNoCheck"] = "UserInserting";
                            }
                            else
                            {
                                CbpAppliNo.JSProperties["cpAppliNoCheck"] = "Final";
                            }

                        }
                        else if (System.IO.File.Exists(Server.MapPath("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_P_Saved")))
                        {
                            DataSet dsKra = new DataSet();
                            dsKra = oGenericXML.ReadXml("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_P_Saved");
                            if (dsKra.Tables[0].Rows[0]["CreatedBy"].ToString() == _UserID)
                            {
                                CbpAppliNo.JSProperties["cpAppliNoCheck"] = "UserSaved";
                            }
                            else
                            {
                                CbpAppliNo.JSProperties["cpAppliNoCheck"] = "Final";
                            }

                        }

                        else if (System.IO.File.Exists(Server.MapPath("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_P_Inserting")))
                        {
                            DataSet dsKra = new DataSet();
                            dsKra = oGenericXML.ReadXml("../KRA/KRADoc/KRA_" + strAppliNo + "_" + CompanyID + "_P_Inserting");
                            if (dsKra.Tables[0].Rows[0]["CreatedBy"].ToString() == _UserID)
                            {
                                CbpAppliNo.JSProperties["cpAppliNoCheck"] = "UserInserting";
                            }
                            else
                            {
                                CbpAppliNo.JSProperties["cpAppliNoCheck"] = "Final";
                            }

                        }
                    }
                    



                }


            }

        // Runs for every parameter, including commands other than CheckAppliNoExist, so the branch
        // hierarchy is rebound on each callback of this panel.
        BindShowBranchHierarchy();
        
    }


    /// <summary>
    /// Rebinds the group type list on "GroupTypeBind" and reports it with cpBind "T". Any other
    /// command leaves cpBind null, because it is cleared before the check.
    /// </summary>
    protected void ddlgrouptype_Callback(object source, DevExpress.Web.ASPxClasses.CallbackEventArgsBase e)
    {
        string[] Params = e.Parameter.Split('~');
        string type = Params[0];
        ddlgrouptype.JSProperties["cpBind"] = null;
        if (type == "GroupTypeBind")
        {
            BindGroupType();
            ddlgrouptype.JSProperties["cpBind"] = "T";


        }
    }

    /// <summary>
    /// Binds IPV person names into TxtIPVby for the contact type sent as Params[1]. A command other
    /// than BindIPVBy does nothing and sets no flag.
    /// </summary>
    protected void CbpIpvBy_Callback(object source, DevExpress.Web.ASPxClasses.CallbackEventArgsBase e)
    {
        string[] Params = e.Parameter.Split('~');
        string type = Params[0];
        if (type == "BindIPVBy")
        {
            string contactType = Params[1];
            BindShowIPVName(contactType, TxtIPVby);
        }

    }

    /// <summary>
    /// Works like CbpIpvBy_Callback but fills TxtCHIPVby, the related-person IPV field whose Text
    /// the related-person save writes as IPVDoneByText.
    /// </summary>
    protected void CbpCHIpvBy_Callback(object source, DevExpress.Web.ASPxClasses.CallbackEventArgsBase e)
    {
        string[] Params = e.Parameter.Split('~');
        string type = Params[0];
        if (type == "BindIPVCHBy")
        {
            string contactType = Params[1];
            BindShowIPVName(contactType, TxtCHIPVby);
        }

    }

    /// <summary>
    /// Validates the uploaded document list, and the first failing check decides the flag. A
    /// missing file or no customer document gives cpDocumentCheckng "F", too few rows give "Less",
    /// a repeated document type gives "Exist", and fewer than three mandatory types give "Less".
    /// The related-person checks follow, and full success sets cpImageChecked "T".
    /// </summary>
    protected void CbpImage_Callback(object source, DevExpress.Web.ASPxClasses.CallbackEventArgsBase e)
    {
        // All four flags are cleared first, so each response carries only the outcome of this
        // check.
        CbpImage.JSProperties ["cpImageChecked"]= null;
        CbpImage.JSProperties["cpDocumentCheckng"] = null;
        CbpImage.JSProperties["cpPartnerDocumentCheckng"] = null;
        CbpImage.JSProperties["cpPartnerCheckng"] = null;
        string[] Params = e.Parameter.Split('~');
        string type = Params[0];
        if (type=="CheckImage")
           {
               // The document list name has no status suffix. Application A7, company 3 and
               // profile M give KRADocRecords_A7_3_M.
               string strDocXMLPath = "../KRA/KRADoc/KRADocRecords_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType;
               int DocumentCheck = 0;
               int DuplicateDocumentCheck = 0;
               int IndividualDocumentCheck = 0;
               if (!System.IO.File.Exists(Server.MapPath(strDocXMLPath)))
                   {
                       CbpImage.JSProperties["cpDocumentCheckng"] = "F";
                       return;
                   }
               // Always true at this point, since the missing-file case returned above.
               if (System.IO.File.Exists(Server.MapPath(strDocXMLPath)))  
                {
                    DataSet dsDoc = new DataSet();
                    dsDoc = oGenericXML.ReadXml(strDocXMLPath);
                    // Counts rows whose ApplicableFor is exactly "Customer/Client". Rows for
                    // contact persons do not count here.
                    for (int i=0;i<dsDoc.Tables[0].Rows.Count;i++)
                       {
                          
                        if (dsDoc.Tables[0].Rows[i]["ApplicableFor"].ToString() == "Customer/Client")
                        {
                            IndividualDocumentCheck = IndividualDocumentCheck + 1;
                        }
                       }
                    // No customer document gives "F". The other checks sit in the else branches,
                    // so none of them runs.
                    if (IndividualDocumentCheck <= 0)
                    {
                        CbpImage.JSProperties["cpDocumentCheckng"] = "F";
                    }
                    else if (dsDoc.Tables[0].Rows.Count < 3)
                    {
                        // This minimum of three covers all rows, customer or not. Two customer
                        // rows plus one contact-person row pass it.
                        CbpImage.JSProperties["cpDocumentCheckng"] = "Less";
                        return;
                    }
                    else
                    {
                        // Compares each row with every other row by doc_documentTypeId, so each
                        // matching pair is counted twice, and two rows of the same type give 2.
                        // Any count above zero means a type appears more than once.
                        for (int i = 0; i < dsDoc.Tables[0].Rows.Count; i++)
                        {
                            var documentTypeId = dsDoc.Tables[0].Rows[i]["doc_documentTypeId"].ToString();
                            for (int j = 0; j < dsDoc.Tables[0].Rows.Count; j++)
                            {
                                if (documentTypeId == dsDoc.Tables[0].Rows[j]["doc_documentTypeId"].ToString() && i != j)
                                    DuplicateDocumentCheck = DuplicateDocumentCheck + 1;
                            }

                        }
                        if (DuplicateDocumentCheck > 0)
                        {
                            CbpImage.JSProperties["cpDocumentCheckng"] = "Exist";
                            return;
                        }
                    
                         for (int i=0;i<dsDoc.Tables[0].Rows.Count;i++)
                           {

                               // Looks up whether each row's document type is mandatory for
                               // Customer/Client. A row whose type finds no such record adds
                               // nothing.
                               DataTable dt  = oDBEngine.GetDataTable("tbl_master_documentType", "dty_mandatory", "dty_id=" + dsDoc.Tables[0].Rows[i]["doc_documentTypeId"] + "and dty_applicableFor = 'Customer/Client'");
                               if(dt.Rows.Count>0)
                                   {
                                       // Only a dty_mandatory value whose text is "1" counts.
                                       if(dt.Rows[0][0].ToString()=="1")
                                           {
                                             DocumentCheck = DocumentCheck + 1;  
                                           }
                                   } 
 
                           }
                         // At least three uploaded rows must be of mandatory customer types. With
                         // rows of types 1, 2 and 5 where only 1 and 2 are mandatory, the count is
                         // 2 and "Less" is returned.
                         if (DocumentCheck < 3)
                         {
                             CbpImage.JSProperties["cpDocumentCheckng"] = "Less";
                             return;
                         }
                         // Only ClntType "N" needs related-person records and a contact-person
                         // document. Any other client type goes straight to cpImageChecked "T".
                         if (ClntType == "N")
                         {
                            int Partnercount = 0;
                            // Only the _Inserting related-person file is looked at. When it does
                            // not exist, cpPartnerCheckng is set to "F".
                            if (System.IO.File.Exists(Server.MapPath("../KRA/KRADoc/KRAPartnerRecords_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_Inserting")))
                            {
                                if (System.IO.File.Exists(Server.MapPath(strDocXMLPath)))
                                {
                                    // Re-reads the same document file and counts rows whose
                                    // ApplicableFor is "ContactPerson". None gives
                                    // cpPartnerDocumentCheckng "F", and one or more gives
                                    // cpImageChecked "T".
                                    dsDoc = oGenericXML.ReadXml(strDocXMLPath);
                                    for (int i = 0; i < dsDoc.Tables[0].Rows.Count; i++)
                                    {

                                        if (dsDoc.Tables[0].Rows[i]["ApplicableFor"].ToString() == "ContactPerson")
                                        {
                                            Partnercount = Partnercount + 1;
                                        }
                                    }
                                    if (Partnercount == 0)
                                    {
                                        CbpImage.JSProperties["cpPartnerDocumentCheckng"] = "F";
                                        return;
                                    }
                                    else
                                    {
                                        CbpImage.JSProperties["cpImageChecked"] = "T";
                                        return;
                                    }
                                }

                            }
                            else
                            {
                                CbpImage.JSProperties["cpPartnerCheckng"] = "F"; 
                                return;
                            }
                        }
                         else
                         {
                             CbpImage.JSProperties["cpImageChecked"] = "T";
                         }
                           
                    }
                }
           }
    }

    /// <summary>
    /// Rebinds the annual income combo with one of two fixed id lists, chosen by the raw parameter.
    /// "N" selects one list, and every other value, including empty, selects the other. Both lists
    /// keep only rows where at least one of AnnualIncome_CVLID, AnnualIncome_DotExID or
    /// AnnualIncome_NDMLId is non-null.
    /// </summary>
    protected void ComboAnnualIncm_Callback(object source, DevExpress.Web.ASPxClasses.CallbackEventArgsBase e)
    {
        string parameter = e.Parameter;

        if (parameter == "N")
        {
            // The "N" list holds ids 12, 13, 14, 16, 18 and 27. The other list shares 12, 13, 14
            // and 16 but has 17 in place of 18 and 27.
            BindComboPageLoad("Master_AnnualIncome", "AnnualIncome_Description,AnnualIncome_ID", "(AnnualIncome_CVLID is not null or AnnualIncome_DotExID is not null or AnnualIncome_NDMLId is not null) and AnnualIncome_ID in(12,13,14,16,18,27)", ComboAnnualIncm, "AnnualIncome_Description", "AnnualIncome_ID", 0, "Yes");
        }
        else
        {
            BindComboPageLoad("Master_AnnualIncome", "AnnualIncome_Description,AnnualIncome_ID", "(AnnualIncome_CVLID is not null or AnnualIncome_DotExID is not null or AnnualIncome_NDMLId is not null) and AnnualIncome_ID in(12,13,14,16,17)", ComboAnnualIncm, "AnnualIncome_Description", "AnnualIncome_ID", 0, "Yes");
        }

    }
}
