/*
 * Handles the server side of a grid of client identity records kept as XML working files in the
 * KRADoc folder, plus the callbacks that fill the form-number box and the tax-status list. Each
 * handler branches on the page's EntryType ("ADD", "EDIT" or "AddEdit") and reads whichever file
 * KraXMLPath names at that moment, so the value left there by earlier calls decides which file a
 * later callback works on. Results go back to the client script as JSProperties flags such as
 * cpBindForEdit, cpAplicatnNo and cpAnotherUser rather than as return values. Every working-file
 * name is built by KraDocPath from the application number, CompanyID and _EntryProfileType, with a
 * suffix such as "_Inserting" or "_Saved", so those three values must be set before a path is
 * built.
 */
using System;
using System.Web;
using System.Data;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Xml.Linq;
using System.IO;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxClasses;
using DevExpress.Web.ASPxGridView;

public partial class KRA_Pages_RegistrationForm : System.Web.UI.Page
{
    #region ClickEventMethods
    protected void GridEntryRecord_HtmlEditFormCreated(object sender, ASPxGridViewEditFormEventArgs e)
    {
		// Every flag the edit-form script reads is cleared first, so that only the flags set in
		// this pass reach the client and a value from an earlier edit is not reused.
		GridEntryRecord.JSProperties["cpExistClientBind"] = null;
		GridEntryRecord.JSProperties["cpBindForEdit"] = null;
		GridEntryRecord.JSProperties["cpUnsavedClientBind"] = null;
		GridEntryRecord.JSProperties["cpAplicatnNo"] = null;
		GridEntryRecord.JSProperties["cpUserMatching"] = null;
		// RowID is read from the row being edited and is used either as a key to search the XML
		// rows (ADD) or as a 1-based position (EDIT, AddEdit).
		string RowID = GridEntryRecord.GetRowValues(GridEntryRecord.EditingRowVisibleIndex, "RowID").ToString();
		if(EntryType == "ADD")
		{
			DataSet dt = oGenericXML.ReadXml(KraXMLPath);
			// The loop does not stop at the first hit, so the last row whose RowID matches wins;
			// if none matches, ExistingClientRowID keeps the value it already held.
			for (int i = 0; i < dt.Tables[0].Rows.Count; i++)
			{
			 if (dt.Tables[0].Rows[i]["RowID"].ToString() == RowID)
				{
					ExistingClientRowID = i ;
				 
				}
			
			}
			// Four fields are packed into one string joined by '!', in the order ClientType,
			// FormNo, BranchName, BranchID; for example, a row with values I, 12, Main and 3 gives
			// "I!12!Main!3", and the client splits it by position, so this order must match the
			// script.
			GridEntryRecord.JSProperties["cpExistClientBind"] = dt.Tables[0].Rows[ExistingClientRowID]["ClientType"].ToString() + '!' + dt.Tables[0].Rows[ExistingClientRowID]["FormNo"].ToString() + '!' + dt.Tables[0].Rows[ExistingClientRowID]["BranchName"].ToString() + '!' + dt.Tables[0].Rows[ExistingClientRowID]["BranchID"].ToString();
			

		}
		else if (EntryType == "EDIT")
		{
			// RowIDs are treated as 1-based and in table order, so RowID 5 maps to the row at
			// index 4.
			ExistingClientRowID = Convert.ToInt32(RowID) - 1;
			string bindWith = GridEntryRecord.GetRowValues(GridEntryRecord.EditingRowVisibleIndex, "BindWith").ToString();
			// A BindWith value of "X" sends the record to its "_Saved" working file; the client
			// gets the client type, the application number and the cpBindForEdit flag to open the
			// form.
			if (bindWith == "X")
			{
				AppliNo = GridEntryRecord.GetRowValues(GridEntryRecord.EditingRowVisibleIndex, "ApplicatnNo").ToString();
				// KraXMLPath is replaced here, so any later use of it in this request points at
				// this application's saved file.
				KraXMLPath = KraDocPath("KRA_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_Saved");
				DataSet dt = oGenericXML.ReadXml(KraXMLPath);
				string ClientBind = GridEntryRecord.GetRowValues(GridEntryRecord.EditingRowVisibleIndex, "ClientType").ToString();
				GridEntryRecord.JSProperties["cpUnsavedClientBind"] = ClientBind;
				GridEntryRecord.JSProperties["cpBindForEdit"] = "T";
				GridEntryRecord.JSProperties["cpAplicatnNo"] = AppliNo;
			}
			else
			{
				int existingclientrowID=0;
				DataSet dt = new DataSet();
				MergedClientDetailForedit();
				// The branch runs unless both PageSize and PageNumber are zero; if both are zero,
				// no working file is prepared and cpBindForEdit stays null.
				if (PageSize != 0 || PageNumber != 0)
				{
					AppliNo = GridEntryRecord.GetRowValues(GridEntryRecord.EditingRowVisibleIndex, "ApplicatnNo").ToString();

					KraXMLPath = KraDocPath("KRA_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_Inserting");
					// When an "_Inserting" file already exists for this application, its first row
					// supplies the application number and CompanyID and the database is not read
					// again.
					if (File.Exists(Server.MapPath(KraXMLPath)))
					{
						dt = oGenericXML.ReadXml(KraXMLPath);
						AppliNo = dt.Tables[0].Rows[0]["ApplicatnNo"].ToString();
						CompanyID = dt.Tables[0].Rows[0]["CompanyID"].ToString();
						GridEntryRecord.JSProperties["cpAplicatnNo"] = AppliNo;
					}
					else
					{
					   // Otherwise the record comes from FetchClientDetailForEdit; the loop keeps
					   // the last row whose ApplicatnNo matches and turns its 1-based RowID into
					   // an index, and with no match existingclientrowID stays 0, the first row.
					   dt = FetchClientDetailForEdit();
						for (int j = 0; j < dt.Tables[0].Rows.Count; j++)
						{
							if (dt.Tables[0].Rows[j]["ApplicatnNo"].ToString() == AppliNo)
							{
								existingclientrowID = Convert.ToInt32(dt.Tables[0].Rows[j]["RowID"]) - 1;
							 
							}

						}
						string nationality = string.Empty;
						// A nationality code of "01" is stored as the code itself; any other code
						// stores the free-text KYCMain_NationalityOther value instead.
						if (dt.Tables[0].Rows[existingclientrowID]["KYCMain_Nationality"].ToString() == "01")
						{
							nationality = dt.Tables[0].Rows[existingclientrowID]["KYCMain_Nationality"].ToString();
						}
						else
						{
							nationality = dt.Tables[0].Rows[existingclientrowID]["KYCMain_NationalityOther"].ToString();
						}

						// Col, DataTypes and Val are matched by position: the nth name, type and
						// value describe one field, so adding or moving a field means changing all
						// three arrays at the same place, or values land under the wrong column.
						string[] Col = { "ClientSource", "ClientType", "CompanyID", "FormNo", "ClntID", "ApplicatnNo", "ApplicatnDt", 
                                    "ClntUCC", "Identitys", "FName", "MName", "LName", "FatherName", "Gender", "MrgStatus", "DOB", "DateOfInCorp", "PlaceOfInCorp", "Nationality", "Status",
                                    "NRIStatusPrf", "SatusOthr", "PanExmpt", "PanNo", "UID", "CompnyRegNO", "CommencemntDt", "PanExmptPrf", "IdPrf", "IdPrfOthr", "Addresses", "Adrs1",
                                    "Adrs2", "Adrs3", "Pin", "Country", "State", "City", "OfcPhn", "ResPhn", "Mobile", "Fax", "EmailID", "AddressPrf", "OthrAddressPrf", 
                                    "AddressPrfValidDt", "AdrsSame", "PAdrs1", "PAdrs2", "PAdrs3", "PPin", "PCountry", "PState", "PCity", "PAddressPrf", "POthrAddressPrf", 
                                    "PAddressPrfValidDt", "OtherDetails", "GrsAnlIncm", "NetWrth", "NetWrthDt", "Occupation", "OccupationOthr", "OccupationDetails", "PEP", "OtherInfo", 
                                    "ForexServces", "Gaming", "MoneyLending", "IPVDone", "IPVDoneby", "IPVDt", "RelatnWthBrokr", "ExistingClient", "EntryProfileStatus", "EntryType", 
                                    "IsDocVerified", "IsDocVerifiedContactPerson", "CreatedBy", "CreateDateTime", "VerifyUser", "StateOther", "PStateOther", "IPVContactType","BranchName","BranchID" };

						string[] DataTypes = { "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", 
                                           "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S",
                                           "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S" };

						// Most values are copied from the database row, but Identitys, Addresses
						// and OtherDetails are fixed at "Y", both document-verified flags at "-1",
						// VerifyUser at empty, and EntryType comes from the page rather than from
						// the row.
						string[] Val = { 
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_Source"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["ClientType"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_CompanyID"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["FormNo"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["ClntID"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["ApplicatnNo"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_ApplicationDate"].ToString(),
									 
									 dt.Tables[0].Rows[existingclientrowID]["ClntUCC"].ToString(),
									 "Y",
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_FirstName"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_MiddleName"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_LastName"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_FatherSpouseName"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_Gender"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_MaritalStatus"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["DOB"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_DateOfInCorp"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_PlaceOfInCorp"].ToString(),
									 nationality,
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_TaxStatus"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_NRIStatusProof"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_TaxStatusCompOther"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_PANExempt"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_PAN"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_UID"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_CompRegn"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_BusinessComDate"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_PanExemptProof"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_IdentityProof"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_IdentityProofOther"].ToString(),
									 "Y",
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_CAddress1"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_CAddress2"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_CAddress3"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_CPin"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_CCountry"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_CState"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_CCity"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_OPhone"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_RPhone"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_Mobile"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_Fax"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_EmailID"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_CAddressProof"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_CAddressProofOther"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_CAddressProofValidity"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_CPSame"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_PAddress1"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_PAddress2"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_PAddress3"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_PPin"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_PCountry"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_PState"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_PCity"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_PAddressProof"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_PAddressProofOther"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_PAddressProofValidity"].ToString(),
									 "Y",
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_GAIncome"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_NetWorth"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_NetWorthDate"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_Occupation"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_OccupationOther"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_OccupationDetails"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_PeP"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_OtherInfo"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_ForexServices"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_Gaming"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_MoneyLending"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_IPVDone"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_IPVDoneBy"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_IPVDate"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_RelationWithBroker"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_ExistingClient"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["EntryProfileStatus"].ToString(),
									 EntryType,
									"-1",
									"-1",
									 dt.Tables[0].Rows[existingclientrowID]["CreatedBy"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["CreateDateTime"].ToString(),
									 "",
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_CStateOther"].ToString(),
                                     dt.Tables[0].Rows[existingclientrowID]["KYCMain_PStateOther"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["KYCMain_IPVContactType"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["BranchName"].ToString(),
									 dt.Tables[0].Rows[existingclientrowID]["BranchID"].ToString(),
									 };
						string KraRoot = "KRA";
						// The row goes to oGenericXML.Add_XML at the "_Inserting" path built
						// above, under the root element "KRA", so a later edit of the same
						// application can take the file branch above instead of rebuilding the
						// row.
						oGenericXML.Add_XML(KraXMLPath, Col, DataTypes, Val, KraRoot);
						// AppliNo and CompanyID are refreshed from the database row so that later
						// path building in this request uses the stored values.
						AppliNo = dt.Tables[0].Rows[existingclientrowID]["ApplicatnNo"].ToString();
						CompanyID = dt.Tables[0].Rows[existingclientrowID]["KYCMain_CompanyID"].ToString();
						GridEntryRecord.JSProperties["cpAplicatnNo"] = AppliNo;
					}
					// cpBindForEdit is set after both the file branch and the database branch, so
					// the client opens the form either way.
					GridEntryRecord.JSProperties["cpBindForEdit"] = "T";
				}
		
		}
		}
		else if (EntryType == "AddEdit")
		{
			
			DataSet dtent = oGenericXML.ReadXml(KraXMLPath);
			ExistingClientRowID = Convert.ToInt32(RowID) - 1;
			string createdby = GridEntryRecord.GetRowValues(GridEntryRecord.EditingRowVisibleIndex, "CreatedBy").ToString();
			// Only the creator gets the bind flags; the check is an exact, case-sensitive string
			// comparison of CreatedBy with _UserID.
			if (createdby == _UserID)
			{
				ClntType = GridEntryRecord.GetRowValues(GridEntryRecord.EditingRowVisibleIndex, "ClientType").ToString();
				string ClientBind = GridEntryRecord.GetRowValues(GridEntryRecord.EditingRowVisibleIndex, "ClientType").ToString();
				GridEntryRecord.JSProperties["cpUnsavedClientBind"] = ClientBind;
				AppliNo = GridEntryRecord.GetRowValues(GridEntryRecord.EditingRowVisibleIndex, "ApplicatnNo").ToString();
				GridEntryRecord.JSProperties["cpBindForEdit"] = "T";
				GridEntryRecord.JSProperties["cpAplicatnNo"] = AppliNo;
			}
			else
			{
				// For someone else's record, UserMatch alternates between 0 and 1: the first time
				// cpUserMatching is set to "F", the next time the counter is only reset, so the
				// flag is raised on every other such edit.
				if (UserMatch == 0)
				{
					GridEntryRecord.JSProperties["cpUserMatching"] = "F";
					UserMatch = 1;
				}
				else if (UserMatch == 1)
				{
					UserMatch = 0;
				}
			}
			
				
		}

    }
    #endregion

    protected void GridEntryRecord_RowDeleting(object sender, DevExpress.Web.Data.ASPxDataDeletingEventArgs e)
    {
        // The grid's own delete is cancelled; this handler changes the files itself and rebinds
        // the grid, which is why each branch ends with BindGrid or a client flag.
        e.Cancel = true;
		GridEntryRecord.JSProperties["cpAnotherUser"] = null;
		GridEntryRecord.JSProperties["cpDBData"] = null;
		GridEntryRecord.JSProperties["cpBindEditClient"] = null;
		if(EntryType != "EDIT")
		{
			DataSet dt = oGenericXML.ReadXml(KraXMLPath);
			string rowIdKey = e.Keys["RowID"].ToString();
			// The RowID key is used both as a string key for Delete_Row_XML and to find the row's
			// position in the file, which the deletes before it may have moved.
			int rowIndex = dt.Tables[0].Rows.IndexOf(dt.Tables[0].Select("RowID = '" + rowIdKey + "'")[0]);
			string rowAppliNo = dt.Tables[0].Rows[rowIndex]["ApplicatnNo"].ToString();
			string user = dt.Tables[0].Rows[rowIndex]["CreatedBy"].ToString();
			// Only the creator may delete; the application number and creator are read before the
			// row is removed, because the row is gone after Delete_Row_XML.
			if (_UserID == user)
			{
				oGenericXML.Delete_Row_XML(KraXMLPath, rowIdKey);
				DataSet ds1 = oGenericXML.ReadXml(KraXMLPath);
				if (ds1 != null)
				{
					// The file has no Name or address display columns, so they are added to the
					// fresh DataSet before binding; the file is not changed by this.
					ds1.Tables[0].Columns.Add("Name", typeof(string));
					ds1.Tables[0].Columns.Add("RegisteredAddress", typeof(string));
					ds1.Tables[0].Columns.Add("CorrespondenceAddress", typeof(string));
					for (int i = 0; i < ds1.Tables[0].Rows.Count; i++)
					{
						// Parts are joined with single spaces even when empty, so first name "A",
						// no middle name and last name "B" give "A  B" with two spaces.
						ds1.Tables[0].Rows[i]["Name"] = ds1.Tables[0].Rows[i]["FName"].ToString() + " " + ds1.Tables[0].Rows[i]["MName"].ToString() + " " + ds1.Tables[0].Rows[i]["LName"].ToString();
						ds1.Tables[0].Rows[i]["RegisteredAddress"] = ds1.Tables[0].Rows[i]["Adrs1"].ToString() + " " + ds1.Tables[0].Rows[i]["Adrs2"].ToString() + " " + ds1.Tables[0].Rows[i]["Adrs3"].ToString();
						ds1.Tables[0].Rows[i]["CorrespondenceAddress"] = ds1.Tables[0].Rows[i]["PAdrs1"].ToString() + " " + ds1.Tables[0].Rows[i]["PAdrs2"].ToString() + " " + ds1.Tables[0].Rows[i]["PAdrs3"].ToString();
					}
					oAspxHelper.BindGrid(GridEntryRecord, ds1);
				}
				// After the row is removed, the application's working files are discarded: the
				// "_Inserting" file without an existence check, then the partner-records and
				// document-records files only if they exist on disk.
				string DeleteKraXMLPath = KraDocPath("KRA_" + rowAppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_Inserting");
				oGenericXML.Discard_XML(DeleteKraXMLPath);
				DeleteKraXMLPath= KraDocPath("KRAPartnerRecords_" + rowAppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_Inserting");
				if (File.Exists(Server.MapPath(DeleteKraXMLPath)))
				{
					oGenericXML.Discard_XML(DeleteKraXMLPath);
				}
				DeleteKraXMLPath = KraDocPath("KRADocRecords_" + rowAppliNo + "_" + CompanyID + "_" + _EntryProfileType);
				if (File.Exists(Server.MapPath(DeleteKraXMLPath)))
				{
					oGenericXML.Discard_XML(DeleteKraXMLPath);
				}
			}
			else
			{
				// A non-creator's delete changes nothing; the grid is rebound from the unchanged
				// file and cpAnotherUser tells the client to report that the record belongs to
				// another user.
				DataSet ds1 = oGenericXML.ReadXml(KraXMLPath);
				ds1.Tables[0].Columns.Add("Name", typeof(string));
				ds1.Tables[0].Columns.Add("RegisteredAddress", typeof(string));
				ds1.Tables[0].Columns.Add("CorrespondenceAddress", typeof(string));
				for (int i = 0; i < ds1.Tables[0].Rows.Count; i++)
				{
					ds1.Tables[0].Rows[i]["Name"] = ds1.Tables[0].Rows[i]["FName"].ToString() + " " + ds1.Tables[0].Rows[i]["MName"].ToString() + " " + ds1.Tables[0].Rows[i]["LName"].ToString();
					ds1.Tables[0].Rows[i]["RegisteredAddress"] = ds1.Tables[0].Rows[i]["Adrs1"].ToString() + " " + ds1.Tables[0].Rows[i]["Adrs2"].ToString() + " " + ds1.Tables[0].Rows[i]["Adrs3"].ToString();
					ds1.Tables[0].Rows[i]["CorrespondenceAddress"] = ds1.Tables[0].Rows[i]["PAdrs1"].ToString() + " " + ds1.Tables[0].Rows[i]["PAdrs2"].ToString() + " " + ds1.Tables[0].Rows[i]["PAdrs3"].ToString();
				}
				oAspxHelper.BindGrid(GridEntryRecord, ds1);
				GridEntryRecord.JSProperties["cpAnotherUser"] = "T";
			}
		}
		else if(EntryType == "EDIT")
		{
			// In EDIT mode the grid data comes from MergedClientDetailForedit, not from
			// KraXMLPath, and the 1-based RowID indexes into its first table.
			DataSet ds2 = MergedClientDetailForedit();
			string RowID_Index = e.Keys["RowID"].ToString();

			int rowIndex = Convert.ToInt32(e.Keys["RowID"])-1;
			string rowAppliNo = ds2.Tables[0].Rows[rowIndex]["ApplicatnNo"].ToString();
			string user = ds2.Tables[0].Rows[rowIndex]["CreatedBy"].ToString();
			string DeleteKraXMLPathEdit = KraDocPath("KRA_" + rowAppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_Saved");
			// Only a "_Saved" working file is deleted here, and only by its creator, with
			// cpBindEditClient telling the client to rebind; a non-creator gets cpAnotherUser.
			if (File.Exists(Server.MapPath(DeleteKraXMLPathEdit)))
			{
				DataSet dtent = oGenericXML.ReadXml(KraXMLPath);
				if (_UserID == user)
				{
					oGenericXML.Discard_XML(DeleteKraXMLPathEdit);
					GridEntryRecord.JSProperties["cpBindEditClient"] = "T";
				}
				else
				{
					GridEntryRecord.JSProperties["cpAnotherUser"] = "T";
				}
			}
			else
			{
				// When no saved file exists, nothing is deleted; the grid is rebound from the
				// merged data and cpDBData marks the row as coming from the database.
				oAspxHelper.BindGrid(GridEntryRecord, ds2);
				GridEntryRecord.JSProperties["cpDBData"] = "T";
			}
		}
    }

    /// <summary>
    /// When ExistingClientBind is "T", every command button except the one whose text is exactly
    /// "Edit" is hidden, so changing that button's caption would hide it too.
    /// </summary>
    protected void GridEntryRecord_CommandButtonInitialize(object sender, ASPxGridViewCommandButtonEventArgs e)
    {
        if (ExistingClientBind == "T")
        {
            if (e.Button.Text != "Edit")
            {
                e.Visible = false;
            }

        }
    }
    /// <summary>
    /// Returns the relative path under ../KRA/KRADoc/ for the given file name, throwing
    /// HttpException 400 when the resolved full path falls outside that folder.
    /// </summary>
    private string KraDocPath(string fileName)
    {
        string path = "../KRA/KRADoc/" + fileName;
        // The base folder is forced to end in one separator so that the prefix test cannot pass
        // for a sibling folder whose name merely starts with "KRADoc"; a name such as "..\x"
        // resolves outside the folder and is rejected.
        string baseDir = Path.GetFullPath(Server.MapPath("../KRA/KRADoc/")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(Server.MapPath(path));
        if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
        {
            throw new HttpException(400, "Invalid file name.");
        }
        // The relative path, not the resolved full path, is returned, so callers still pass it
        // through Server.MapPath or oGenericXML.
        return path;
    }
    #region CallbackMethods
    /// <summary>
    /// The parameter has the form "FormNoGenerate~&lt;companyId&gt;"; it switches the page to ADD
    /// mode, stores the company, and puts the first cell of the first row from ForKRADocId into
    /// TxtFormNo.
    /// </summary>
    protected void CbpFormNo_Callback(object source, CallbackEventArgsBase e)
    {
        string[] Data= e.Parameter.Split('~');
        if (Data[0] == "FormNoGenerate")
        {
            this.EntryType = "ADD";
            this.CompanyID = Data[1];
            DataSet dt = ForKRADocId(CompanyID, "Null");
            TxtFormNo.Text = dt.Tables[0].Rows[0][0].ToString();
            
        }
    }
    protected void ComboStatus_Callback(object source, CallbackEventArgsBase e)
    {
        ComboStatus.JSProperties["cpSetText"] = null;
        // The parameter is "<mode>~<text>"; the two bind modes read Data[1] and return it as
        // cpSetText, so they need the '~' part or the split leaves no second element.
        string[] Data= e.Parameter.Split('~');
        if (Data[0] == "IndividualBind")
        {
            // Individual tax statuses are added first and "Select" with value "0" is then inserted
            // at index 0 and selected, so the list always opens on the placeholder.
            ComboStatus.Items.Add(new ListEditItem("Resident Individual", "1"));
            ComboStatus.Items.Add(new ListEditItem("Non Resident", "29"));
            ComboStatus.Items.Add(new ListEditItem("Foreign National", "46"));
            ComboStatus.Items.Add(new ListEditItem("Individual", "01"));
            ComboStatus.Items.Insert(0, new ListEditItem("Select", "0"));
            ComboStatus.SelectedIndex = 0;
            ComboStatus.JSProperties["cpSetText"] = Data[1];
        }
        if (Data[0] == "NonIndividualBind")
        {
            
            // Each entry's value is its code and two code sets are listed together, so some labels
            // appear twice with different values (for example, Partnership is "2" and "B");
            // callers must go by value, not text.
            ComboStatus.Items.Add(new ListEditItem("Private Limited Co", "47"));
            ComboStatus.Items.Add(new ListEditItem("Public Ltd. Co.", "48"));
			ComboStatus.Items.Add(new ListEditItem("Body Corporate", "17"));
			ComboStatus.Items.Add(new ListEditItem("Partnership", "2"));
            ComboStatus.Items.Add(new ListEditItem("Trust", "18"));
            ComboStatus.Items.Add(new ListEditItem("Charities", "50"));
            ComboStatus.Items.Add(new ListEditItem("NGO's", "45"));
            ComboStatus.Items.Add(new ListEditItem("FI", "19"));
            ComboStatus.Items.Add(new ListEditItem("FII", "20"));
            ComboStatus.Items.Add(new ListEditItem("HUF", "21"));
            ComboStatus.Items.Add(new ListEditItem("AOP", "22"));
            ComboStatus.Items.Add(new ListEditItem("Bank", "23"));
            ComboStatus.Items.Add(new ListEditItem("Government Body", "24"));
            ComboStatus.Items.Add(new ListEditItem("Non-Government Organization", "25"));
            ComboStatus.Items.Add(new ListEditItem("Defense Establishment", "26"));
            ComboStatus.Items.Add(new ListEditItem("BOI", "27"));
            ComboStatus.Items.Add(new ListEditItem("Society", "28"));
            ComboStatus.Items.Add(new ListEditItem("LLP", "49"));
            ComboStatus.Items.Add(new ListEditItem("Others", "4"));
            ComboStatus.Items.Add(new ListEditItem("Company", "3"));
            ComboStatus.Items.Add(new ListEditItem("Sole Proprietorship", "A"));
            ComboStatus.Items.Add(new ListEditItem("Partnership", "B"));
            ComboStatus.Items.Add(new ListEditItem("HUF", "C"));
            ComboStatus.Items.Add(new ListEditItem("Private Limited Company", "D"));
            ComboStatus.Items.Add(new ListEditItem("Public Limited Company", "E"));
            ComboStatus.Items.Add(new ListEditItem("Society", "F"));
            ComboStatus.Items.Add(new ListEditItem("AOP/BOI", "G"));
            ComboStatus.Items.Add(new ListEditItem("Trust", "H"));
            ComboStatus.Items.Add(new ListEditItem("Liquidator", "I"));
            ComboStatus.Items.Add(new ListEditItem("Limited Liability Partnership", "J"));
            ComboStatus.Items.Add(new ListEditItem("Artificial Juridical Person", "K"));
            ComboStatus.Items.Add(new ListEditItem("Not Categorised", "X"));
            ComboStatus.Items.Add(new ListEditItem("Other", "Z"));
            ComboStatus.Items.Insert(0, new ListEditItem("Select", "0"));
            ComboStatus.SelectedIndex = 0;
            ComboStatus.JSProperties["cpSetText"] = Data[1];
        }
        // This mode fills only the numeric-coded non-individual statuses, and only while
        // HiddenField_I_NI_BindIndicator is "0"; it sets cpStopAfteOneBind instead of cpSetText,
        // and Data[1] is not read.
        if (Data[0] == "E_NonIndividualBind")
        {
            if (HiddenField_I_NI_BindIndicator.Value=="0"){
            ComboStatus.Items.Add(new ListEditItem("Private Limited Co", "47"));
            ComboStatus.Items.Add(new ListEditItem("Public Ltd. Co.", "48"));
			ComboStatus.Items.Add(new ListEditItem("Body Corporate", "17"));
			ComboStatus.Items.Add(new ListEditItem("Partnership", "2"));
            ComboStatus.Items.Add(new ListEditItem("Trust", "18"));
            ComboStatus.Items.Add(new ListEditItem("Charities", "50"));
            ComboStatus.Items.Add(new ListEditItem("NGO's", "45"));
            ComboStatus.Items.Add(new ListEditItem("FI", "19"));
            ComboStatus.Items.Add(new ListEditItem("FII", "20"));
            ComboStatus.Items.Add(new ListEditItem("HUF", "21"));
            ComboStatus.Items.Add(new ListEditItem("AOP", "22"));
            ComboStatus.Items.Add(new ListEditItem("Bank", "23"));
            ComboStatus.Items.Add(new ListEditItem("Government Body", "24"));
            ComboStatus.Items.Add(new ListEditItem("Non-Government Organization", "25"));
            ComboStatus.Items.Add(new ListEditItem("Defense Establishment", "26"));
            ComboStatus.Items.Add(new ListEditItem("BOI", "27"));
            ComboStatus.Items.Add(new ListEditItem("Society", "28"));
            ComboStatus.Items.Add(new ListEditItem("LLP", "49"));
            ComboStatus.Items.Add(new ListEditItem("Others", "4"));
            ComboStatus.Items.Add(new ListEditItem("Company", "3"));
            ComboStatus.Items.Insert(0, new ListEditItem("Select", "0"));
            ComboStatus.SelectedIndex = 0;
            ComboStatus.JSProperties["cpStopAfteOneBind"] = "Yes";
            
            }
        }
    }
    /// <summary>
    /// The raw callback parameter is passed unchanged to FillHolderType.
    /// </summary>
    protected void cmbAccHolderType_CallBack(object source, CallbackEventArgsBase e)
    {
        FillHolderType(e.Parameter);
    }
    #endregion
}
