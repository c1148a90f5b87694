/*
 * Handles grid callbacks that keep an application's related-person records in a working XML file
 * and show them in GvCHRecord. The client sends a '~'-separated command. SaveRecords appends a row
 * built from the main form controls, BindForEditPartnerRecord prepares a working file from the
 * saved form's database rows and binds it, and Update rewrites the row open in the grid's edit
 * form. All three share page state (AppliNo, CompanyID, _EntryProfileType, FormStatus, EntryType)
 * through KraXMLPath. Every row passes 42 column names, a parallel 42-entry "S" array and a
 * parallel 42-entry value array to oGenericXML. Update writes to the _Inserting file that
 * BindForEditPartnerRecord renames or builds, not to the FormStatus-named file that SaveRecords
 * appends to.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxGridView;

public partial class KRA_Pages_RegistrationForm : System.Web.UI.Page, System.Web.UI.ICallbackEventHandler
{
    /// <summary>
    /// Runs on a GvCHRecord custom callback, and the grid's JSProperties carry the result back to
    /// the client. cpRecordAdded is "T" after a save and "F" after a load for edit, cpUpdtAlrt
    /// names the first field that failed validation on Update, and cpUpdated is "U" after a
    /// successful update.
    /// </summary>
    protected void GvCHRecord_CustomCallback(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewCustomCallbackEventArgs e)
    {
        // Element 0 is always present because Split returns at least one piece. The other
        // positions depend on the command: SaveRecords reads [1] as the PEP choice and [2] as the
        // application number, and Update reads [1] to [6] as combo values.
        string[] parArgs = e.Parameters.Split('~');


        // The four JSProperties flags below are cleared before any branch runs, so a flag left
        // over from an earlier callback is never resent to the client.
        string queryType = parArgs[0];

        GvCHRecord.JSProperties["cpRecordAdded"] = null;
        GvCHRecord.JSProperties["cpUpdtAlrt"] = null;
        GvCHRecord.JSProperties["cpUpdated"] = null;
        GvCHRecord.JSProperties["cpPartnerDocumentCheckng"] = null;

        // Builds one new record from the main (non-grid) form controls and appends it to the
        // FormStatus-named working file.
        if (queryType == "SaveRecords")
        {

            // The client sends the PEP selection id. The id itself goes into the PeP column and
            // its description into PepText.
            string pepId = parArgs[1];
            string pepText = "";
            // Only ids "4", "5" and "6" get a description. Any other id leaves pepText empty, and
            // the row is still saved with an empty PepText.
            if (pepId == "4")
            {

                pepText = "Not Applicable";
            }
            else if (pepId == "5")
            {
                pepText = "Related to Politically Exposed Person";

            }
            else if (pepId == "6")
            {
                pepText = "Politically Exposed Person";
            }

            string applicationNo = parArgs[2];
            // The application number becomes part of the working file name. If it holds any
            // character that is invalid in a file name, the callback ends here: no row is added
            // and no flag is set.
            if (applicationNo.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                return;
            }
            // Stores the number in page state, so the load and update branches build their paths
            // from this value.
            AppliNo = applicationNo;

            // "AddEdit" is stored as "ADD", so a record entered in either mode carries the same
            // EntryType in the file. Other modes are stored unchanged.
            string fileEntryType = EntryType;
            if (EntryType == "AddEdit")
            {
                fileEntryType = "ADD";
            }

            string ipvBy = "";

            // The hidden field holds a '~'-separated value, and only its third piece (index 2) is
            // kept as the IPVDoneBy id. A non-empty value must therefore have at least three
            // pieces. An empty field leaves IPVDoneBy empty.
            if (TxtCHIPVby_hidden.Value != "")
            {
                ipvBy = TxtCHIPVby_hidden.Value;
                ipvBy = ipvBy.Split('~')[2];
            }

            string controllingPersonFlag;
            // The checkbox value is turned into the "Y"/"N" flag that the
            // KYCDetail_ContrllingPerson column holds.
            if (Convert.ToBoolean(chkControllingPerson.Value))
            {
                controllingPersonFlag = "Y";
            }
            else
            {
                controllingPersonFlag = "N";
            }

            string rPersonFatherOrSpouse = "";
            // Anything other than a checked father radio button, including neither being checked,
            // is recorded as "S".
            if(rbtnRPFather.Checked)
            {
                rPersonFatherOrSpouse = "F";
            }
            else
            {
                rPersonFatherOrSpouse = "S";
            }



            // Column names of the KRARecord table. Position matters: entry n here pairs with entry
            // n of the "S" array and of the value array, so a column can only be added or moved by
            // changing all three arrays together. The same list appears in the load and update
            // branches.
            string[] rowKyc_Table =
                {"Name","DinUid","PAN","Address1","Address2","Address3","PIN","Country","State","City","OPhone","RPhone",
                        "Mobile","Email","RelationshipApli","PeP","IPVDoneBy","IPVDate","RelationWithBroker","EntryType","StateOther","IPVContactType",
                        "CountryText","StateText","CityText","PepText","RelText","IPVContactTypeText","IPVDoneByText",
                        "KYCDetail_ContrllingPerson","KYCDetail_RPersonPrefix","KYCDetail_RPersonMiddleName"
                            ,"KYCDetail_RPersonLastName","KYCDetail_RPersonFatherPrefix"
                            ,"KYCDetail_RPersonFatherFirstName","KYCDetail_RPersonFatherMiddle","KYCDetail_RPersonFatherLastName","KYCDetail_RPersonMotherPrefix"
                            ,"KYCDetail_RPersonMotherFirstName","KYCDetail_RPersonMotherMiddle","KYCDetail_RPersonMotherLastName","KYCDetail_RPersonFatherorSpouseNameFlag"
                };



            // One "S" per column, 14 × 3 = 42 entries. It must stay the same length as the name
            // array.
            string[] rowKyc_Types ={ "S","S","S","S","S","S","S","S","S","S","S","S","S","S",
                                       "S","S","S","S","S","S","S","S","S","S","S","S","S","S",
                                       "S","S","S","S","S","S","S","S","S","S","S","S","S","S"
                                    };

            // Values in column order. Value.ToString() on the country, state, city, relation and
            // IPV contact-type combos needs each of them to have a selected value. The IPV date
            // goes through a string round trip and is written as MM-dd-yyyy, so a date of 5 March
            // becomes "03-05-yyyy".
            string[] rowKyc_Values ={  TxtCHName.Text.Trim(), TxtCHUIN.Text.Trim(), TxtCHPan.Text.Trim(),
                                          TxtCHAddress1.Text.Trim(),TxtCHAddress2.Text.Trim(),TxtCHAddress3.Text.Trim(),
                                          TxtCHPin.Text.Trim(),ComboCHCountry.Value.ToString(),
                                          ComboCHState.Value.ToString(),ComboCHCity.Value.ToString(),
                                          TxtCHTelOfc.Text.Trim(), TxtCHTelRes.Text.Trim(),TxtCHMobileNo.Text.Trim(),
                                          TxtCHEmlID.Text.Trim(), ComboRelWthapli.Value.ToString(),
                                          pepId,ipvBy,Convert.ToDateTime(CHIpvDt.Date.ToString()).ToString("MM-dd-yyyy"),
                                          TxtRelWthBrokr.Text.Trim(),fileEntryType,
                                          TxtStateCHOthr.Text.Trim(),ComboCHIPVConType.Value.ToString(),
                                          ComboCHCountry.Text.Trim(),ComboCHState.Text.Trim(),ComboCHCity.Text.Trim(),
                                          pepText,ComboRelWthapli.Text.Trim(),ComboCHIPVConType.Text.Trim(),TxtCHIPVby.Text.Trim(),
                                          controllingPersonFlag,txtRPPrefix.Text,txtRPMiddleName.Text,txtRPLastName.Text,
                                          txtRPFatherPrefix.Text,txtRPFatherFirstName.Text,txtRPFatherMiddleName.Text,txtRPFatherLastName.Text,
                                          txtRPMotherPrefix.Text,txtRPMotherFirstName.Text,txtRPMotherMiddleName.Text,txtRPMotherLastName.Text,
                                          rPersonFatherOrSpouse
            };
            // Every record lives in the KRARecord table of the working file.
            string tableName = "KRARecord";
            // The working file name combines AppliNo, CompanyID, _EntryProfileType and FormStatus.
            // For example, application A1 of company C2, profile P and status S gives
            // KRAPartnerRecords_A1_C2_P_S.
            KraXMLPath = "../KRA/KRADoc/KRAPartnerRecords_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_" + FormStatus;
            // Appends the row to the file, and the grid is then bound to that same file, so the
            // new row shows without another request.
            oGenericXML.Add_XML(KraXMLPath, rowKyc_Table, rowKyc_Types, rowKyc_Values, tableName);
            oGenericXML.BindXmlWithGridView(GvCHRecord, KraXMLPath);
            GvCHRecord.JSProperties["cpRecordAdded"] = "T";


        }


        // Runs only for ClntType "N". It chooses the grid's source: an existing _Saved or
        // _Inserting working file, or a new one built from the database rows.
        if (queryType == "BindForEditPartnerRecord" && ClntType == "N")
        {
            // The KRA_ file (a different prefix from the partner file) supplies the form number.
            // Its first table must have at least one row, otherwise Rows[0] throws before any
            // query runs.
            KraXMLPath = "../KRA/KRADoc/KRA_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_" + FormStatus;
            DataSet dsCH = oGenericXML.ReadXml(KraXMLPath);

            // The two tables are joined by the where clause built below.
            string strTable = @"Master_KYCDetail,Master_KYCMain";

            // Besides the stored ids, each sub-select returns the display text for a country,
            // state, city, PEP, relation, IPV contact type and IPV person. The grid can then show
            // names without further lookups. Style 105 returns the IPV date as dd-mm-yyyy text, which
            // is written below as MM-dd-yyyy, as the save path writes it.
            string strCol = @"KYCDetail_MainID,KYCDetail_Name,KYCDetail_DinUid,KYCDetail_PAN,KYCDetail_Address1,KYCDetail_Address2,
                KYCDetail_Address3,KYCDetail_PIN,KYCDetail_Country,KYCDetail_State,KYCDetail_StateOther,KYCDetail_City,KYCDetail_OPhone,
                KYCDetail_RPhone,KYCDetail_Mobile,KYCDetail_Email,KYCDetail_Relationship,KYCDetail_PeP,KYCDetail_IPVDone,
                Convert(Varchar,KYCDetail_IPVDate,105) KYCDetail_IPVDate,KYCDetail_IPVDoneBy,KYCDetail_IPVContactType,KYCDetail_RelationWithBroker,
                (select ltrim(rtrim(city_name))from tbl_master_city where city_id=KYCDetail_City)CityText,
                (select ltrim(rtrim(state)) from tbl_master_state where id=KYCDetail_State)StateText,
                (select LTRIM(rtrim(cou_country)) from tbl_master_country where cou_id=KYCDetail_Country)CountryText,
                (select PoliticalConnection_Description from Master_PoliticalConnection where PoliticalConnection_ID=KYCDetail_PeP)PepText,
                (select pro_professionName from tbl_master_profession where pro_id = KYCDetail_Relationship)RelText,
                (select cnttpy_contactType from tbl_master_contactType where cnt_prefix=KYCDetail_IPVContactType)IPVContactTypeText,
                (select Ltrim(Rtrim(isnull(cnt_firstName,'')))+' '+Ltrim(Rtrim(isnull(cnt_middleName,'')))+' '+ Ltrim(Rtrim(isnull(cnt_lastName,''))) Name 
                from tbl_master_contact where cnt_internalId=KYCDetail_IPVDoneBy)IPVDoneByText,KYCDetail_ContrllingPerson,KYCDetail_RPersonPrefix,KYCDetail_RPersonMiddleName,
                KYCDetail_RPersonLastName,KYCDetail_RPersonFatherPrefix,KYCDetail_RPersonFatherFirstName,KYCDetail_RPersonFatherMiddle,
                KYCDetail_RPersonFatherLastName,KYCDetail_RPersonMotherPrefix,KYCDetail_RPersonMotherFirstName,KYCDetail_RPersonMotherMiddle,
                KYCDetail_RPersonMotherLastName,KYCDetail_RPersonFatherorSpouseNameFlag";

            // The detail rows are matched to the main record through its id, and the main record
            // is chosen by document number. Single quotes in the form number are doubled so the
            // value stays inside the SQL string literal.
            string strWhr = "KYCDetail_MainID = KYCMain_ID and KYCMain_DocNo ='" + dsCH.Tables[0].Rows[0]["FormNo"].ToString().Replace("'", "''") + "'";
            DataTable dtCH = oDBEngine.GetDataTable(strTable, strCol, strWhr);

            // It Change It Name from SaveDoc
            KraXMLPath = "../KRA/KRADoc/KRAPartnerRecords_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_Saved";


            // A _Saved file is renamed to _Inserting and reused, so the grid starts from that copy
            // instead of the database. File.Move throws if an _Inserting file already exists.
            if (File.Exists(Server.MapPath(KraXMLPath)))
            {
                File.Move(Server.MapPath(KraXMLPath), Server.MapPath("../KRA/KRADoc/KRAPartnerRecords_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_Inserting"));
            }
            // From here KraXMLPath points at the _Inserting file, whether or not a rename
            // happened.
            KraXMLPath = "../KRA/KRADoc/KRAPartnerRecords_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_Inserting";

            // The file is rebuilt from the database only in EDIT mode and only when no _Inserting
            // file exists. This keeps a repeated load from appending the database rows to a file
            // that already holds them.
            if (!File.Exists(Server.MapPath(KraXMLPath)) && EntryType == "EDIT")
            {
                // With zero database rows, nothing is written and the grid is not rebound in this
                // branch.
                if (dtCH.Rows.Count > 0)
                {
                    for (int i = 0; i < dtCH.Rows.Count; i++)
                    {
                        string controllingPersonFlag;
                        // The stored controlling-person value is converted to the same "Y"/"N"
                        // flag that the save path writes. A null database value would make
                        // Convert.ToBoolean throw.
                        bool isControllingPerson = Convert.ToBoolean(dtCH.Rows[i]["KYCDetail_ContrllingPerson"]);
                        if (isControllingPerson)
                        {
                            controllingPersonFlag = "Y";
                        }
                        else
                        {
                            controllingPersonFlag = "N";
                        }

                        // Same 42 column names in the same order as in the save branch.
                        string[] strtablerowColms =
                          {"Name","DinUid","PAN","Address1","Address2","Address3","PIN","Country","State","City","OPhone","RPhone",
                        "Mobile","Email","RelationshipApli","PeP","IPVDoneBy","IPVDate","RelationWithBroker","EntryType","StateOther","IPVContactType",
                        "CountryText","StateText","CityText","PepText","RelText","IPVContactTypeText","IPVDoneByText","KYCDetail_ContrllingPerson",
                         "KYCDetail_RPersonPrefix","KYCDetail_RPersonMiddleName"
                            ,"KYCDetail_RPersonLastName","KYCDetail_RPersonFatherPrefix"
                            ,"KYCDetail_RPersonFatherFirstName","KYCDetail_RPersonFatherMiddle","KYCDetail_RPersonFatherLastName","KYCDetail_RPersonMotherPrefix"
                            ,"KYCDetail_RPersonMotherFirstName","KYCDetail_RPersonMotherMiddle","KYCDetail_RPersonMotherLastName","KYCDetail_RPersonFatherorSpouseNameFlag"
                      };

                        // Same 42-entry "S" array as in the save branch.
                        string[] strtablerowTypes =
                            { "S","S","S","S","S","S","S","S","S","S","S","S","S","S",
                              "S","S","S","S","S","S","S","S","S","S","S","S","S","S",
                              "S","S","S","S","S","S","S","S","S","S","S","S","S","S"
                        };

                        // Database values in column order. EntryType is written as it stands, and
                        // in this branch it is always "EDIT".
                        string[] strtablecolval = {dtCH.Rows[i]["KYCDetail_Name"].ToString(), dtCH.Rows[i]["KYCDetail_DinUid"].ToString(),
                            dtCH.Rows[i]["KYCDetail_PAN"].ToString(),dtCH.Rows[i]["KYCDetail_Address1"].ToString(),
                            dtCH.Rows[i]["KYCDetail_Address2"].ToString(),dtCH.Rows[i]["KYCDetail_Address3"].ToString(),
                            dtCH.Rows[i]["KYCDetail_PIN"].ToString(),dtCH.Rows[i]["KYCDetail_Country"].ToString(),
                            dtCH.Rows[i]["KYCDetail_State"].ToString(),dtCH.Rows[i]["KYCDetail_City"].ToString(),
                            dtCH.Rows[i]["KYCDetail_OPhone"].ToString(),dtCH.Rows[i]["KYCDetail_RPhone"].ToString(),
                            dtCH.Rows[i]["KYCDetail_Mobile"].ToString(),dtCH.Rows[i]["KYCDetail_Email"].ToString(),
                            dtCH.Rows[i]["KYCDetail_Relationship"].ToString(),dtCH.Rows[i]["KYCDetail_PeP"].ToString(),
                            dtCH.Rows[i]["KYCDetail_IPVDoneBy"].ToString(),dtCH.Rows[i]["KYCDetail_IPVDate"].ToString() == "" ? "" : DateTime.ParseExact(dtCH.Rows[i]["KYCDetail_IPVDate"].ToString(), "dd-MM-yyyy", null).ToString("MM-dd-yyyy"),
                            dtCH.Rows[i]["KYCDetail_RelationWithBroker"].ToString(),EntryType,dtCH.Rows[i]["KYCDetail_StateOther"].ToString(),
                            dtCH.Rows[i]["KYCDetail_IPVContactType"].ToString(),dtCH.Rows[i]["CountryText"].ToString(),
                            dtCH.Rows[i]["StateText"].ToString(),dtCH.Rows[i]["CityText"].ToString(),
                            dtCH.Rows[i]["PepText"].ToString(),dtCH.Rows[i]["RelText"].ToString(),
                            dtCH.Rows[i]["IPVContactTypeText"].ToString(),dtCH.Rows[i]["IPVDoneByText"].ToString(),controllingPersonFlag,
                             dtCH.Rows[i]["KYCDetail_RPersonPrefix"].ToString(),
                             dtCH.Rows[i]["KYCDetail_RPersonMiddleName"].ToString()
                            ,dtCH.Rows[i]["KYCDetail_RPersonLastName"].ToString(),dtCH.Rows[i]["KYCDetail_RPersonFatherPrefix"].ToString()
                            ,dtCH.Rows[i]["KYCDetail_RPersonFatherFirstName"].ToString(),dtCH.Rows[i]["KYCDetail_RPersonFatherMiddle"].ToString(),
                            dtCH.Rows[i]["KYCDetail_RPersonFatherLastName"].ToString(),dtCH.Rows[i]["KYCDetail_RPersonMotherPrefix"].ToString()
                            ,dtCH.Rows[i]["KYCDetail_RPersonMotherFirstName"].ToString(),dtCH.Rows[i]["KYCDetail_RPersonMotherMiddle"].ToString(),
                            dtCH.Rows[i]["KYCDetail_RPersonMotherLastName"].ToString(),dtCH.Rows[i]["KYCDetail_RPersonFatherorSpouseNameFlag"].ToString()
                };
                        string tablenam = "KRARecord";

                        // Rows are appended one by one to the same _Inserting file, each call
                        // adding the next record.
                        oGenericXML.Add_XML(KraXMLPath, strtablerowColms, strtablerowTypes, strtablecolval, tablenam);
                    }
                    // The grid is bound once, after every row has been written.
                    oGenericXML.BindXmlWithGridView(GvCHRecord, KraXMLPath);
                }


            }
            else if (File.Exists(Server.MapPath(KraXMLPath)))
            {
                // Binds the _Inserting file when it exists, whether it came from the rename above
                // or from an earlier load or edit. This is also the path when EntryType is not
                // EDIT.
                oGenericXML.BindXmlWithGridView(GvCHRecord, KraXMLPath);
            }
            else
            {
                // With no working file and no rebuild, the grid is handed to oAspxHelper.BindGrid
                // instead of an XML file.
                oAspxHelper.BindGrid(GvCHRecord);
            }

            GvCHRecord.JSProperties["cpRecordAdded"] = "F";

            // Resets KraXMLPath to the KRA_-prefixed _Inserting name. The Update branch does not
            // depend on this value, because it sets its own path before writing.
            KraXMLPath = "../KRA/KRADoc/KRA_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_Inserting";
        }


        // Validates the grid's edit form and rewrites the row being edited in the _Inserting
        // working file.
        if (queryType == "Update")
        {
            // A one-based position for Update_XML, taken from the visible index of the row being
            // edited. Editing the third visible row (index 2) gives "3".
            string rowPosition = (GvCHRecord.EditingRowVisibleIndex + 1).ToString();

            // The row's RowID is read from the grid data and passed along with the position, so
            // Update_XML can find the record.
            string rowID = GvCHRecord.GetRowValues(GvCHRecord.EditingRowVisibleIndex, "RowID").ToString();

            // Combo values come from the client arguments rather than the edit-form controls, and
            // they are written into those controls below before any value is read.
            string country = parArgs[1];
            string state = parArgs[2];
            string city = parArgs[3];
            string pepId = parArgs[4];
            string ipvContactType = parArgs[5];
            string relation = parArgs[6];

            // Same "AddEdit" to "ADD" mapping as in the save branch.
            string fileEntryType = EntryType;
            if (EntryType == "AddEdit")
            {
                fileEntryType = "ADD";
            }

            // These locals are looked up in the grid's edit form template, and every read below
            // uses the edit form's controls.
            ASPxTextBox TxtCHNameE = GvCHRecord.FindEditFormTemplateControl("TxtCHNameE") as ASPxTextBox;
            ASPxTextBox TxtCHPanE = GvCHRecord.FindEditFormTemplateControl("TxtCHPanE") as ASPxTextBox;
            ASPxTextBox TxtCHAddress1E = GvCHRecord.FindEditFormTemplateControl("TxtCHAddress1E") as ASPxTextBox;
            ASPxTextBox TxtCHAddress2E = GvCHRecord.FindEditFormTemplateControl("TxtCHAddress2E") as ASPxTextBox;
            ASPxTextBox TxtCHAddress3E = GvCHRecord.FindEditFormTemplateControl("TxtCHAddress3E") as ASPxTextBox;
            ASPxTextBox TxtCHPinE = GvCHRecord.FindEditFormTemplateControl("TxtCHPinE") as ASPxTextBox;
            ASPxTextBox TxtCHEmlIDE = GvCHRecord.FindEditFormTemplateControl("TxtCHEmlIDE") as ASPxTextBox;
            ASPxTextBox TxtCHTelOfcE = GvCHRecord.FindEditFormTemplateControl("TxtCHTelOfcE") as ASPxTextBox;
            ASPxTextBox TxtCHTelResE = GvCHRecord.FindEditFormTemplateControl("TxtCHTelResE") as ASPxTextBox;
            ASPxTextBox TxtCHMobileNoE = GvCHRecord.FindEditFormTemplateControl("TxtCHMobileNoE") as ASPxTextBox;
            ASPxTextBox TxtCHUINE = GvCHRecord.FindEditFormTemplateControl("TxtCHUINE") as ASPxTextBox;
            ASPxTextBox TxtStateCHOthrE = GvCHRecord.FindEditFormTemplateControl("TxtStateCHOthrE") as ASPxTextBox;
            // This is a plain TextBox, not an ASPx editor, showing the IPV person's name; IPVDoneBy
            // keeps the row's id while that name is unchanged, and takes the Text otherwise. The save
            // path, by contrast, takes the third '~' piece of a hidden field.
            TextBox TxtCHIPVbyE = GvCHRecord.FindEditFormTemplateControl("TxtCHIPVbyE") as TextBox;
            ASPxTextBox TxtRelWthBrokrE = GvCHRecord.FindEditFormTemplateControl("TxtRelWthBrokrE") as ASPxTextBox;

            ASPxDateEdit CHIpvDtE = GvCHRecord.FindEditFormTemplateControl("CHIpvDtE") as ASPxDateEdit;

            ASPxComboBox ComboCHCityE = GvCHRecord.FindEditFormTemplateControl("ComboCHCityE") as ASPxComboBox;
            ASPxComboBox ComboCHStateE = GvCHRecord.FindEditFormTemplateControl("ComboCHStateE") as ASPxComboBox;
            ASPxComboBox ComboCHCountryE = GvCHRecord.FindEditFormTemplateControl("ComboCHCountryE") as ASPxComboBox;
            // The PEP combo's template id has no "E" suffix, unlike the other edit-form controls.
            ASPxComboBox ComboCHPEP = GvCHRecord.FindEditFormTemplateControl("ComboPEP") as ASPxComboBox;
            ASPxComboBox ComboRelWthapliE = GvCHRecord.FindEditFormTemplateControl("ComboRelWthapliE") as ASPxComboBox;
            ASPxComboBox ComboCHIPVConTypeE = GvCHRecord.FindEditFormTemplateControl("ComboCHIPVConTypeE") as ASPxComboBox;             
            ASPxCheckBox chkKYCDetail_ContrllingPerson = GvCHRecord.FindEditFormTemplateControl("chkKYCDetail_ContrllingPerson") as ASPxCheckBox;


            ASPxTextBox txtRPPrefixE = GvCHRecord.FindEditFormTemplateControl("txtRPPrefixE") as ASPxTextBox;
            ASPxTextBox txtRPMiddleNameE = GvCHRecord.FindEditFormTemplateControl("txtRPMiddleNameE") as ASPxTextBox;
            ASPxTextBox txtRPLastNameE = GvCHRecord.FindEditFormTemplateControl("txtRPLastNameE") as ASPxTextBox;


            ASPxRadioButton rbtnRPFatherE = GvCHRecord.FindEditFormTemplateControl("rbtnRPFatherE") as ASPxRadioButton;
            ASPxTextBox txtRPFatherPrefixE = GvCHRecord.FindEditFormTemplateControl("txtRPFatherPrefixE") as ASPxTextBox;
            ASPxTextBox txtRPFatherFirstNameE = GvCHRecord.FindEditFormTemplateControl("txtRPFatherFirstNameE") as ASPxTextBox;
            ASPxTextBox txtRPFatherMiddleNameE = GvCHRecord.FindEditFormTemplateControl("txtRPFatherMiddleNameE") as ASPxTextBox;
            ASPxTextBox txtRPFatherLastNameE = GvCHRecord.FindEditFormTemplateControl("txtRPFatherLastNameE") as ASPxTextBox;
            ASPxTextBox txtRPMotherPrefixE = GvCHRecord.FindEditFormTemplateControl("txtRPMotherPrefixE") as ASPxTextBox;
            ASPxTextBox txtRPMotherFirstNameE = GvCHRecord.FindEditFormTemplateControl("txtRPMotherFirstNameE") as ASPxTextBox;
            ASPxTextBox txtRPMotherMiddleNameE = GvCHRecord.FindEditFormTemplateControl("txtRPMotherMiddleNameE") as ASPxTextBox;
            ASPxTextBox txtRPMotherLastNameE = GvCHRecord.FindEditFormTemplateControl("txtRPMotherLastNameE") as ASPxTextBox;



            string rPersonFatherOrSpouse = "";
            // Same father/spouse rule as in the save branch: anything but a checked father button
            // gives "S".
            if (rbtnRPFatherE.Checked)
            {
                rPersonFatherOrSpouse = "F";
            }
            else
            {
                rPersonFatherOrSpouse = "S";
            }

            // Argument 1 goes into the country combo and argument 3 into the city combo, and the
            // value array below reads each combo in its own slot, beside its text.
            ComboCHCityE.Value = city;
            ComboCHStateE.Value = state;
            ComboCHCountryE.Value = country;
            ComboCHPEP.Value = pepId;
            ComboCHIPVConTypeE.Value = ipvContactType;
            ComboRelWthapliE.Value = relation;

          

            string controllingPersonFlag;//chkKYCDetail_ContrllingPerson
            // Same "Y"/"N" controlling-person flag as in the other branches.
            if (Convert.ToBoolean(chkKYCDetail_ContrllingPerson.Value))
            {
                controllingPersonFlag = "Y";
            }
            else
            {
                controllingPersonFlag = "N";
            }

            // Checks run in this order, and only the first failure is reported. For example, a
            // blank name and a blank PAN give just "Name". Each failure returns before anything is
            // written, and the edit form stays open.
            if (TxtCHNameE.Text == "")
            {
                GvCHRecord.JSProperties["cpUpdtAlrt"] = "Name";
                return;
            }
            if (TxtCHPanE.Text == "")
            {
                GvCHRecord.JSProperties["cpUpdtAlrt"] = "Pan";
                return;
            }
            if (TxtCHAddress1E.Text == "")
            {
                GvCHRecord.JSProperties["cpUpdtAlrt"] = "Adrs";
                return;
            }
            if (TxtCHPinE.Text == "")
            {
                GvCHRecord.JSProperties["cpUpdtAlrt"] = "Pin";
                return;
            }
            // Contacts are rejected only when all three hold the literal "0". A blank phone or
            // mobile is not caught here.
            if (TxtCHTelOfcE.Text == "0" && TxtCHTelResE.Text == "0" && TxtCHMobileNoE.Text == "0")
            {
                GvCHRecord.JSProperties["cpUpdtAlrt"] = "Contct";
                return;
            }
            // State id "99" requires the free-text state field to be filled in. Any other state
            // passes without it.
            if (ComboCHStateE.Value.ToString() == "99" && TxtStateCHOthrE.Text.Trim() == "")
            {
                GvCHRecord.JSProperties["cpUpdtAlrt"] = "OtherState";
                return;
            }

            // Edits always go to the _Inserting file, the one that BindForEditPartnerRecord
            // renames or builds.
            KraXMLPath = "../KRA/KRADoc/KRAPartnerRecords_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_Inserting";


            // Same column list as in the other branches, so the updated row keeps the same shape
            // as rows added or loaded.
            string[] rowKyc_Table =
                {"Name","DinUid","PAN","Address1","Address2","Address3","PIN","Country","State","City","OPhone","RPhone",
                        "Mobile","Email","RelationshipApli","PeP","IPVDoneBy","IPVDate","RelationWithBroker","EntryType","StateOther","IPVContactType",
                        "CountryText","StateText","CityText","PepText","RelText","IPVContactTypeText","IPVDoneByText","KYCDetail_ContrllingPerson",
                         "KYCDetail_RPersonPrefix","KYCDetail_RPersonMiddleName"
                            ,"KYCDetail_RPersonLastName","KYCDetail_RPersonFatherPrefix"
                            ,"KYCDetail_RPersonFatherFirstName","KYCDetail_RPersonFatherMiddle","KYCDetail_RPersonFatherLastName","KYCDetail_RPersonMotherPrefix"
                            ,"KYCDetail_RPersonMotherFirstName","KYCDetail_RPersonMotherMiddle","KYCDetail_RPersonMotherLastName","KYCDetail_RPersonFatherorSpouseNameFlag"
                };

            // Same 42-entry "S" array as in the other branches.
            string[] rowKyc_Types ={ "S","S","S","S","S","S","S","S","S","S","S","S","S","S",
                                       "S","S","S","S","S","S","S","S","S","S","S","S","S","S",
                                       "S","S","S","S","S","S","S","S","S","S","S","S","S","S"
                                    };



            // Edit-form values in column order. An empty related-person name field gives an empty
            // value. IPVDate is written as
            // MM-dd-yyyy, as in the save path.
            string[] strtablecolval = {
                                                TxtCHNameE.Text, TxtCHUINE.Text,TxtCHPanE.Text, TxtCHAddress1E.Text,TxtCHAddress2E.Text,TxtCHAddress3E.Text,
                                          TxtCHPinE.Text,ComboCHCountryE.Value.ToString(),ComboCHStateE.Value.ToString(),ComboCHCityE.Value.ToString(),
                                          TxtCHTelOfcE.Text, TxtCHTelResE.Text,TxtCHMobileNoE.Text,TxtCHEmlIDE.Text, ComboRelWthapliE.Value.ToString(),
                                          ComboCHPEP.Value.ToString(),TxtCHIPVbyE.Text == Convert.ToString(GvCHRecord.GetRowValues(GvCHRecord.EditingRowVisibleIndex, "IPVDoneByText")) ? Convert.ToString(GvCHRecord.GetRowValues(GvCHRecord.EditingRowVisibleIndex, "IPVDoneBy")) : TxtCHIPVbyE.Text,Convert.ToDateTime(CHIpvDtE.Date.ToString()).ToString("MM-dd-yyyy"),TxtRelWthBrokrE.Text,fileEntryType,
                                          TxtStateCHOthrE.Text.Trim(),ComboCHIPVConTypeE.Value.ToString(),ComboCHCountryE.Text.Trim(),ComboCHStateE.Text.Trim(),ComboCHCityE.Text.Trim(),
                                          ComboCHPEP.Text.Trim(),ComboRelWthapliE.Text.Trim(),ComboCHIPVConTypeE.Text.Trim(),TxtCHIPVbyE.Text.Trim(),controllingPersonFlag,
                                            Convert.ToString(txtRPPrefixE.Value),
                                             Convert.ToString(txtRPMiddleNameE.Value)
                                            ,Convert.ToString(txtRPLastNameE.Value),Convert.ToString(txtRPFatherPrefixE.Value)
                                            ,Convert.ToString(txtRPFatherFirstNameE.Value),Convert.ToString(txtRPFatherMiddleNameE.Value),
                                            Convert.ToString(txtRPFatherLastNameE.Value),Convert.ToString(txtRPMotherPrefixE.Value)
                                            ,Convert.ToString(txtRPMotherFirstNameE.Value),Convert.ToString(txtRPMotherMiddleNameE.Value),
                                            Convert.ToString(txtRPMotherLastNameE.Value),rPersonFatherOrSpouse
                                };

            string tablenam = "KRARecord";



            // Rewrites the matching row in place. Both the one-based position and the RowID are
            // passed.
            oGenericXML.Update_XML(KraXMLPath, rowKyc_Table, rowKyc_Types, strtablecolval, tablenam, rowPosition, rowID);

            // The edit form is closed first and the file rebound after, so the client sees the
            // grid in browse mode with the updated row and the "U" flag in the same response.
            GvCHRecord.CancelEdit();
            GvCHRecord.JSProperties["cpUpdated"] = "U";
            oGenericXML.BindXmlWithGridView(GvCHRecord, KraXMLPath);

        }

        
    }
}
