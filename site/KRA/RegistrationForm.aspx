<%@ Page Language="C#" AutoEventWireup="true" Inherits="KRA_Pages_RegistrationForm" EnableEventValidation="false" %>
<%@ Register Assembly="KRA" Namespace="DevExpress.Web.ASPxEditors" TagPrefix="dxe" %>
<%@ Register Assembly="KRA" Namespace="DevExpress.Web.ASPxGridView" TagPrefix="dxwgv" %>
<%@ Register Assembly="KRA" Namespace="DevExpress.Web.ASPxCallbackPanel" TagPrefix="dxcp" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>KYC Registration Form</title>
    <style type="text/css">
        body { font-family: Arial, sans-serif; font-size: 12px; }
        fieldset { margin: 6px 0; }
        td { padding: 2px 4px; vertical-align: top; }
        #divAjaxList { position: absolute; display: none; background: #fff; border: 1px solid #888; z-index: 100; max-height: 220px; overflow: auto; }
        #divAjaxList div { padding: 2px 6px; cursor: pointer; }
        #divAjaxList div:hover { background: #ddeeff; }
    </style>
    <script type="text/javascript">
        // ---------------------------------------------------------------------------------
        // Page state kept in the browser between callbacks.
        // appNo:    the number the common part was saved under (from cpSetAplinoXML / cpAplicatnNo).
        // bindMode: '' while the user saves sections; 'exist' while an existing client is copied
        //           into a new application; 'edit' while a saved application or draft is loaded.
        // ---------------------------------------------------------------------------------
        var appNo = '';
        var bindMode = '';
        var submitAfterCheck = false;
        var pendingIncome = null, pendingStatus = null;
        var curPage = 1, pageCount = 1;
        var selKind = '', selQuery = '', selItems = [];

        // The cp… values stay on a client object until a later reply overwrites them: take this
        // reply's flags off the object so that a flag is acted on once.
        function Flags(s) {
            var f = {};
            for (var k in s) if (k.indexOf('cp') == 0 && s[k] != null) { f[k] = s[k]; s[k] = null; }
            return f;
        }
        function Trim(t) { return (t == null ? '' : String(t)).replace(/^\s+|\s+$/g, ''); }
        // Element of a server control by its ID, also when a naming container prefixes its client id.
        function El(id) { return document.getElementById(id) || document.querySelector('[id$="_' + id + '"]'); }
        function Show(id, b) { var e = document.getElementById(id); if (e) e.style.display = b ? '' : 'none'; }
        function SetHidden(id, v) { var e = El(id); if (e) e.value = v; }
        function Status(t) { document.getElementById('spnStatus').innerHTML = t; }
        function Val(c) { var v = c.GetValue(); return v == null ? '' : String(v); }
        function CompanyOk() {
            var c = Val(ComboCompany);
            if (c == '' || c == '0') { alert('Choose the company.'); return false; }
            return true;
        }
        // The number the draft is named by: the application number when typed, else the form number
        // (the same rule WriteIntoXML uses for ApplicatnNo).
        function CurrentNo() {
            var a = Trim(TxtAppliNo.GetText());
            return a != '' ? a : Trim(TxtFormNo.GetText());
        }
        function NeedCommon() {
            if (appNo == '') { alert('Save the common part first.'); return true; }
            return false;
        }

        // ---- functions the code-behind registers --------------------------------------------
        function PageLoad() {
            // The incomes stay as Page_Load listed them (with NetWorth) until the client type is changed.
            var init = function () { setTimeout(function () { ClTypeChanged(); pendingIncome = null; }, 0); };
            if (document.readyState == 'complete') init(); else window.addEventListener('load', init);
        }
        // The larger program shows this page in a frame: fit the frame to the page.
        function Height(h, w) {
            var f = window.frameElement;
            if (f) f.style.height = Math.max(parseInt(h, 10) || 0, document.body.scrollHeight) + 'px';
        }
        function SignOff() { (window.top || window).location.href = '../SignIn/Login.aspx'; }

        // ---- R2: form number, application number, dependent lists -----------------------
        function CompanyChanged() {
            var c = Val(ComboCompany);
            if (c == '' || c == '0') return;
            CbpFormNo.PerformCallback('FormNoGenerate~' + c);
        }
        function NewForm() {
            if (appNo != '') { window.location.href = window.location.pathname; return; }
            if (CompanyOk()) CompanyChanged();
        }
        function CbpFormNo_End(s) { Status('Form number ' + TxtFormNo.GetText()); }
        function AppliNoChanged() {
            var n = Trim(TxtAppliNo.GetText());
            if (n != '') CbpAppliNo.PerformCallback('CheckAppliNoExist~' + n);
        }
        function CbpAppliNo_End(s) {
            s = Flags(s);
            var r = s.cpAppliNoCheck;
            if (!r) { Status('Application number is free.'); return; }
            if (r == 'Exist') alert('This application number is already in use.');
            else if (r == 'UserSaved') alert('You have already submitted an application with this number.');
            else if (r == 'UserInserting') alert('You already have an unsaved draft with this number (see Unsaved drafts).');
            else if (r == 'Invalid' || r == 'Final') alert('This application number is taken by another user.');
            else if (r.charAt(r.length - 1) == '!') alert('This application number is used with form number ' + r.substring(0, r.length - 1) + '.');
            else alert('Application number: ' + r);
            TxtAppliNo.SetText('');
        }
        function ClTypeChanged() {
            var v = Val(ComboClType);
            Show('divRelated', v == 'N');
            pendingIncome = v;
            ComboStatus.PerformCallback((v == 'N' ? 'NonIndividualBind~' : 'IndividualBind~') + ComboClType.GetText());
        }
        function ComboStatus_End(s) {
            s = Flags(s);
            if (s.cpSetText) Status('Tax status list for ' + s.cpSetText);
            if (s.cpStopAfteOneBind == 'Yes') SetHidden('HiddenField_I_NI_BindIndicator', '1');
            if (pendingIncome != null) { var p = pendingIncome; pendingIncome = null; ComboAnnualIncm.PerformCallback(p); }
            if (pendingStatus != null) { ComboStatus.SetValue(pendingStatus); pendingStatus = null; }
        }
        // After a bind the combo holds the bare status: list the client type's statuses again, that one chosen.
        function StatusList() {
            pendingStatus = Val(ComboStatus) || null;
            ComboStatus.PerformCallback(Val(ComboClType) == 'N' ? 'E_NonIndividualBind' : 'IndividualBind~' + ComboClType.GetText());
        }
        function HolderFlagChanged() { cmbAccHolderType.PerformCallback(Val(cmbAccHolderTypeFlag)); }
        function IpvTypeChanged() { CbpIpvBy.PerformCallback('BindIPVBy~' + Val(ComboIPVConType)); }
        function CHIpvTypeChanged() { CbpCHIpvBy.PerformCallback('BindIPVCHBy~' + Val(ComboCHIPVConType)); }

        // ---- R3: sections --------------------------------------------------------------
        function SaveCommon() {
            if (!CompanyOk()) return;
            var n = CurrentNo();
            if (n == '') { alert('Generate a form number or type the application number.'); return; }
            bindMode = '';
            if (appNo != '' && appNo != n) CbpComon.PerformCallback('UpdtCommon~' + n);
            else CbpComon.PerformCallback('SaveCommon~' + n);
        }
        function CbpComon_End(s) {
            s = Flags(s);
            if (s.cpSetAplinoXML) {
                appNo = s.cpSetAplinoXML.split('!')[0];
                document.getElementById('spnAppNo').innerHTML = appNo;
            }
            if (bindMode == 'exist') {
                if (s.cpSaveCmn == 'T') CbpIdntty.PerformCallback('ExistingClientBindIdntty~' + appNo);
                else { bindMode = ''; alert('The common part could not be saved.'); }
                return;
            }
            if (bindMode == 'edit') {
                if (s.cpBindForCmnEdit == 'T') CbpIdntty.PerformCallback('BindForEditIdntty');
                else { bindMode = ''; alert('The application could not be loaded.'); }
                return;
            }
            if (s.cpSaveCmn == 'T') alert('Common part saved for application ' + appNo + '.');
            else alert('The common part was not saved: check the number.');
        }
        function SaveIdntty() {
            if (NeedCommon()) return;
            var st = Val(ComboStatus);
            if (st == '' || st == '0') { alert('Choose the tax status.'); return; }
            bindMode = '';
            CbpIdntty.PerformCallback('SaveIdntty~' + st);
        }
        function CbpIdntty_End(s) {
            s = Flags(s);
            if (bindMode == 'exist') {
                if (s.cpFetchExistingIdntty == 'T') { StatusList(); CbpAdrs.PerformCallback('ExistingClientBindAdrs'); }
                else { bindMode = ''; alert('The client\'s identity could not be copied.'); }
                return;
            }
            if (bindMode == 'edit') {
                if (s.cpIdnttySavedOrNot == 'T') Status('Identity of this application was not saved yet.');
                StatusList();
                CbpAdrs.PerformCallback('BindForEditAdrs');
                return;
            }
            if (s.cpSaveIdntty == 'T') alert('Identity saved.');
        }
        function SaveAdrs() {
            if (NeedCommon()) return;
            bindMode = '';
            CbpAdrs.PerformCallback('SaveAdrs');
        }
        function CbpAdrs_End(s) {
            s = Flags(s);
            if (bindMode == 'exist') {
                if (s.cpFetchExistingAdrs == 'T') CbpOthrDtls.PerformCallback('ExistingClientBindOthrDtls');
                else { bindMode = ''; alert('The client\'s address could not be copied.'); }
                return;
            }
            if (bindMode == 'edit') {
                if (s.cpAdrsSavedOrNot == 'T') Status('Address of this application was not saved yet.');
                CbpOthrDtls.PerformCallback('BindForEditOthrDtls');
                return;
            }
            if (s.cpSaveAdrs == 'T') alert('Address saved.');
        }
        function SaveOthrDtls() {
            if (NeedCommon()) return;
            bindMode = '';
            CbpOthrDtls.PerformCallback('SaveOthrDtls');
        }
        function ResetForm() {
            if (!confirm('Discard this application\'s draft?')) return;
            bindMode = '';
            CbpOthrDtls.PerformCallback('Reset');
        }
        function CbpOthrDtls_End(s) {
            s = Flags(s);
            if (bindMode == 'exist') {
                bindMode = '';
                if (s.cpFetchExistingOthrDtl == 'T') {
                    GridEntryRecord.CancelEdit();
                    alert('The client was copied into application ' + appNo + '. Check and save each section, then submit.');
                } else alert('The client\'s other details could not be copied.');
                return;
            }
            if (bindMode == 'edit') {
                bindMode = '';
                if (s.cpOthrDtlsSavedOrNot == 'T') Status('Other details of this application were not saved yet.');
                if (Val(ComboClType) == 'N') GvCHRecord.PerformCallback('BindForEditPartnerRecord');
                GridEntryRecord.CancelEdit();
                Show('btnSubmit', true);
                alert('Application ' + appNo + ' is loaded. Change it, save the sections and submit.');
                return;
            }
            if (s.cpShowSubmit == 'T') {
                // A save asks for a rebind of other details, which reads the application's documents in.
                if (s.cpBindForEditOthrDtls == 'T') CbpOthrDtls.PerformCallback('BindForEditOthrDtls');
                Status('');
                Show('btnSubmit', true); alert('Other details saved. You can now submit.');
            }
            if (s.cpSaved == 'T') { alert('Application ' + appNo + ' submitted.'); window.location.href = window.location.pathname; }
            else if (s.cpSaved == 'F') alert('The application was saved but the database did not accept it.');
            if (s.cpReset == 'T') { alert('The draft was discarded.'); window.location.href = window.location.pathname; }
        }

        // ---- R5/R6: documents check and submit -----------------------------------------
        function CheckDocs() { if (NeedCommon()) return; submitAfterCheck = false; CbpImage.PerformCallback('CheckImage'); }
        // The delete page for the documents of this application (its KRADocRecords_<no>_<company>_<profile> file).
        function DeleteDocs(profile) {
            if (NeedCommon()) return;
            window.open('Imagedelete.aspx?docF=KRADocRecords_' + encodeURIComponent(appNo + '_' + Val(ComboCompany) + '_' + profile) + '&appFor=Customer/Client');
        }
        function SubmitForm() { if (NeedCommon()) return; submitAfterCheck = true; CbpImage.PerformCallback('CheckImage'); }
        function CbpImage_End(s) {
            s = Flags(s);
            var ok = s.cpImageChecked == 'T', m = '';
            if (s.cpDocumentCheckng == 'F') m = 'There is no document file for this application.';
            else if (s.cpDocumentCheckng == 'Less') m = 'Fewer than three documents, or fewer than three mandatory documents.';
            else if (s.cpDocumentCheckng == 'Exist') m = 'A document type is attached more than once.';
            else if (s.cpPartnerCheckng == 'F') m = 'No related persons are recorded for this non-individual application.';
            else if (s.cpPartnerDocumentCheckng == 'F') m = 'The related persons\' documents are missing.';
            else if (!ok) m = 'The documents check gave no answer.';
            document.getElementById('spnDocs').innerHTML = ok ? 'Documents complete.' : m;
            if (!submitAfterCheck) { alert(ok ? 'Documents complete.' : m); return; }
            submitAfterCheck = false;
            if (ok || confirm(m + '\nSubmit anyway?')) CbpOthrDtls.PerformCallback('SubmitOthrDtls');
        }

        // ---- R4: related persons ---------------------------------------------------------
        function AddRelated() {
            if (NeedCommon()) return;
            if (Trim(TxtCHName.GetText()) == '') { alert('Type the related person\'s name.'); return; }
            GvCHRecord.PerformCallback('SaveRecords~' + Val(rdCHPep) + '~' + appNo);
        }
        function UpdateRelated() {
            GvCHRecord.PerformCallback('Update~' + Val(ComboCHCountryE) + '~' + Val(ComboCHStateE) + '~' + Val(ComboCHCityE)
                + '~' + Val(ComboPEP) + '~' + Val(ComboCHIPVConTypeE) + '~' + Val(ComboRelWthapliE));
        }
        function GvCHRecord_End(s) {
            s = Flags(s);
            var names = { Name: 'the name', Pan: 'the PAN', Adrs: 'the address', Pin: 'the PIN', Contct: 'a phone or mobile number', OtherState: 'the other state' };
            if (s.cpRecordAdded == 'T') alert('Related person added.');
            if (s.cpUpdtAlrt) alert('Fill in ' + (names[s.cpUpdtAlrt] || s.cpUpdtAlrt) + '.');
            if (s.cpUpdated == 'U') alert('Related person updated.');
            if (s.cpAfterRowDeleted == 'D') alert('Related person deleted.');
            if (s.cpStateOthrShow) Show('trStateCHOthrE', s.cpStateOthrShow == 'T');
        }

        // ---- R7/R8: existing clients, saved applications, unsaved drafts ------------------
        function GroupChanged() {
            var g = ddlGroup.GetText();
            Show('spnGroupType', g == 'Group');
            if (g == 'Group') ddlgrouptype.PerformCallback('GroupTypeBind');
            txtSelectionID_hidden.SetText('');
            document.getElementById('spnSelection').innerHTML = '';
        }
        function FetchClients() {
            if (!CompanyOk()) return;
            if (Trim(txtSelectionID_hidden.GetText()) == '') { alert('Choose the ' + ddlGroup.GetText().toLowerCase() + ' selection first.'); return; }
            rdExCl.SetChecked(true);
            document.getElementById('spnNav').innerHTML = '';   // an empty list sends no page count
            GridEntryRecord.PerformCallback('FetchClientDetail');
        }
        function FetchForEdit() { if (CompanyOk()) GridEntryRecord.PerformCallback('FetchClientDetailForEdit'); }
        function UnsavedDrafts() { if (CompanyOk()) GridEntryRecord.PerformCallback('BindUnSavedEntries~' + Val(ComboCompany)); }
        function GoPage(d) {
            var p = curPage + d;
            if (p < 1 || p > pageCount) return;
            GridEntryRecord.PerformCallback('SearchByNavigation~' + p + '~PageNav');
        }
        function GridFilter(k) { GridEntryRecord.PerformCallback('BindFilter~' + curPage + '~' + k); }
        function GridEntryRecord_End(s) {
            s = Flags(s);
            if (s.cpSetGlobalFields) {
                var g = s.cpSetGlobalFields.split('~');
                SetHidden('Hdn_PageSize', g[0]);
                SetHidden('Hdn_PageNumber', g[1]);
            }
            if (s.cpRefreshNavPanel) {
                var r = s.cpRefreshNavPanel.split('~');
                curPage = parseInt(r[1], 10) || 1; pageCount = parseInt(r[2], 10) || 1;
                document.getElementById('spnNav').innerHTML = 'Page ' + curPage + ' of ' + pageCount + ' (' + r[3] + ' records)';
            }
            if (s.cpNoFileFound == 'T') alert('There are no unsaved drafts for this company.');
            if (s.cpAnotherUser == 'T') alert('This entry was made by another user; only its creator can delete it.');
            if (s.cpDBData == 'T') alert('This application is in the database and cannot be deleted here.');
            if (s.cpUserMatching == 'F') { GridEntryRecord.CancelEdit(); alert('This draft was made by another user.'); }
            if (s.cpBindEditClient == 'T') FetchForEdit();
            if (s.cpExistClientBind) {
                // ClientType!FormNo!BranchName!BranchID of the chosen client
                var a = s.cpExistClientBind.split('!');
                var n = CurrentNo();
                if (n == '') { GridEntryRecord.CancelEdit(); alert('Generate a form number or type the application number first.'); return; }
                if (a[0] != '') { ComboClType.SetValue(a[0]); Show('divRelated', a[0] == 'N'); }
                TxtBranch.SetText(a[2]);
                SetHidden('TxtBranch_hidden', a[3]);
                rdExCl.SetChecked(true);
                bindMode = 'exist';
                appNo = '';
                CbpComon.PerformCallback('SaveCommon~' + n);
            }
            if (s.cpBindForEdit == 'T') {
                if (s.cpUnsavedClientBind) { ComboClType.SetValue(s.cpUnsavedClientBind); Show('divRelated', s.cpUnsavedClientBind == 'N'); }
                if (s.cpAplicatnNo) { appNo = s.cpAplicatnNo; document.getElementById('spnAppNo').innerHTML = appNo; }
                bindMode = 'edit';
                CbpComon.PerformCallback('BindForEditCmn~' + appNo);
            }
        }

        // ---- R9: selection lists through the page's callback (CallServer) -----------------
        function SelectionLookup() {
            var g = ddlGroup.GetText();
            selKind = g; selItems = [];
            document.getElementById('spnPicked').innerHTML = '';
            if (g == 'Branch') CallServer('CallAjax-Branch', '');
            else if (g == 'Group') {
                var t = Trim(ddlgrouptype.GetText());
                if (t == '') { alert('Choose the group type.'); return; }
                CallServer('CallAjax-Group~' + t, '');
            }
            else CallServer('CallAjax-Client', '');
        }
        function ReceiveServerData(rValue, context) {
            var i = rValue.indexOf('!');
            var kind = rValue.substring(0, i), data = rValue.substring(i + 1);
            if (kind == 'AjaxQuery') {
                selQuery = data;
                Show('divSelect', true);
                document.getElementById('txtSelect').focus();
                return;
            }
            // Branch!12,15 / Group!3 / Client!'C001','C002': the selection the fetch uses
            txtSelectionID_hidden.SetText(kind == 'Client' ? data + '~~~~~' : data);
            document.getElementById('spnSelection').innerHTML = kind + ': ' + document.getElementById('spnPicked').innerHTML;
            Show('divSelect', false);
        }
        function SelectKeyUp(obj, evt) { CallAjax(obj, 'GenericAjaxList', evt, selQuery); }
        function SelectPicked(cols) {
            selItems.push(cols[cols.length > 1 ? 1 : 0] + ';' + cols[0]);
            var sp = document.getElementById('spnPicked');
            sp.innerHTML += (sp.innerHTML == '' ? '' : ', ') + cols[0];
            document.getElementById('txtSelect').value = '';
        }
        function SelectDone() {
            if (selItems.length == 0) { alert('Pick at least one entry.'); return; }
            CallServer(selKind + '~' + selItems.join(','), '');
        }

        // ---- R9: type-ahead lists (GenericAjaxList) --------------------------------------
        // query is the packed "table where ... $columns $order $group$count" the code puts in
        // the field's onkeyup; GenericAjaxList.ashx runs it for the typed text and answers one
        // match a line, its columns separated by tabs. Picking one puts the first column in the
        // field and the second in the field's "_hidden" companion.
        function CallAjax(obj, method, evt, query) {
            if (obj.tagName != 'INPUT') obj = obj.querySelector('input') || obj;
            var k = evt ? (evt.keyCode || evt.which) : 0;
            if (k == 9 || k == 13 || (k >= 37 && k <= 40)) return;
            var box = document.getElementById('divAjaxList'), letter = obj.value;
            if (Trim(letter) == '') { box.style.display = 'none'; return; }
            var xhr = new XMLHttpRequest();
            xhr.open('POST', 'GenericAjaxList.ashx', true);
            xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
            xhr.onreadystatechange = function () {
                if (xhr.readyState != 4 || obj.value != letter) return;
                box.innerHTML = '';
                var lines = xhr.status == 200 ? xhr.responseText.split('\n') : [];
                for (var i = 0; i < lines.length; i++) {
                    if (Trim(lines[i]) == '') continue;
                    var d = document.createElement('div');
                    d.appendChild(document.createTextNode(lines[i].split('\t')[0]));
                    d.onclick = (function (cols) { return function () { AjaxPick(obj, cols); }; })(lines[i].replace(/\r$/, '').split('\t'));
                    box.appendChild(d);
                }
                var r = obj.getBoundingClientRect();
                box.style.left = (r.left + window.pageXOffset) + 'px';
                box.style.top = (r.bottom + window.pageYOffset) + 'px';
                box.style.display = box.childNodes.length ? 'block' : 'none';
            };
            xhr.send('method=' + encodeURIComponent(method) + '&query=' + encodeURIComponent(query) + '&letter=' + encodeURIComponent(letter));
        }
        function AjaxPick(obj, cols) {
            document.getElementById('divAjaxList').style.display = 'none';
            if (obj.id == 'txtSelect') { SelectPicked(cols); return; }
            obj.value = cols[0];
            var h = HiddenFor(obj);
            if (h) h.value = cols.length > 1 ? cols[1] : cols[0];
        }
        function HiddenFor(obj) {
            var id = obj.id || '', base = id.replace(/_I$/, '');
            return document.getElementById(id + '_hidden') || document.getElementById(base + '_hidden')
                || (base != '' ? document.querySelector('[id$="' + base.replace(/^.*_/, '') + '_hidden"]') : null);
        }
    </script>
</head>
<body>
<form id="form1" runat="server">
<div id="divAjaxList"></div>
<div>
    <b>KYC Registration Form</b> &nbsp; Application: <span id="spnAppNo"></span> &nbsp; <span id="spnStatus" style="color:#060"></span>
</div>

<%-- ======================= Common part ======================= --%>
<fieldset><legend>Common</legend>
<table>
    <tr>
        <td>Company</td>
        <td><dxe:ASPxComboBox ID="ComboCompany" runat="server" ClientInstanceName="ComboCompany" ValueType="System.String" Width="220px">
                <ClientSideEvents SelectedIndexChanged="function(s,e){CompanyChanged();}" />
            </dxe:ASPxComboBox></td>
        <td>Client type</td>
        <td><dxe:ASPxComboBox ID="ComboClType" runat="server" ClientInstanceName="ComboClType" ValueType="System.String" SelectedIndex="0" Width="150px">
                <Items>
                    <dxe:ListEditItem Text="Individual" Value="I" />
                    <dxe:ListEditItem Text="Non-Individual" Value="N" />
                </Items>
                <ClientSideEvents SelectedIndexChanged="function(s,e){ClTypeChanged();}" />
            </dxe:ASPxComboBox></td>
        <td colspan="2">
            <dxe:ASPxRadioButton ID="rdNwCl" runat="server" Text="New client" GroupName="ClSource" Checked="True" />
            <dxe:ASPxRadioButton ID="rdExCl" runat="server" ClientInstanceName="rdExCl" Text="Existing client" GroupName="ClSource" />
            <dxe:ASPxRadioButton ID="rdImport" runat="server" Text="Import from" GroupName="ClSource" />
        </td>
        <td><dxe:ASPxComboBox ID="ComboAgency" runat="server" ValueType="System.String" SelectedIndex="0" Width="80px">
                <Items>
                    <dxe:ListEditItem Text="NDML" Value="NDML" />
                    <dxe:ListEditItem Text="CVL" Value="CVL" />
                    <dxe:ListEditItem Text="DotEx" Value="DotEx" />
                </Items>
            </dxe:ASPxComboBox></td>
    </tr>
</table>
<dxcp:ASPxCallbackPanel ID="CbpComon" runat="server" ClientInstanceName="CbpComon" OnCallback="CbpComon_Callback">
    <table>
        <tr>
            <td>Form no.</td>
            <td><dxcp:ASPxCallbackPanel ID="CbpFormNo" runat="server" ClientInstanceName="CbpFormNo" OnCallback="CbpFormNo_Callback">
                    <dxe:ASPxTextBox ID="TxtFormNo" runat="server" ClientInstanceName="TxtFormNo" Width="120px" />
                    <ClientSideEvents EndCallback="function(s,e){CbpFormNo_End(s);}" />
                </dxcp:ASPxCallbackPanel></td>
            <td><input type="button" value="New" onclick="NewForm()" /></td>
            <td>Application no.</td>
            <td><dxe:ASPxTextBox ID="TxtAppliNo" runat="server" ClientInstanceName="TxtAppliNo" Width="120px" MaxLength="16">
                    <ClientSideEvents TextChanged="function(s,e){AppliNoChanged();}" />
                </dxe:ASPxTextBox></td>
            <td>Application date</td>
            <td><dxe:ASPxDateEdit ID="AppliDt" runat="server" EditFormat="Custom" EditFormatString="dd-MM-yyyy" /></td>
        </tr>
        <tr>
            <td>Branch</td>
            <td colspan="4"><dxcp:ASPxCallbackPanel ID="CbpAppliNo" runat="server" ClientInstanceName="CbpAppliNo" OnCallback="CbpAppliNo_Callback">
                    <dxe:ASPxTextBox ID="TxtBranch" runat="server" ClientInstanceName="TxtBranch" Width="220px" />
                    <asp:HiddenField ID="TxtBranch_hidden" runat="server" />
                    <ClientSideEvents EndCallback="function(s,e){CbpAppliNo_End(s);}" />
                </dxcp:ASPxCallbackPanel></td>
            <td colspan="2"><input type="button" value="Save common part" onclick="SaveCommon()" /></td>
        </tr>
    </table>
    <ClientSideEvents EndCallback="function(s,e){CbpComon_End(s);}" />
</dxcp:ASPxCallbackPanel>
</fieldset>

<%-- ======================= Identity ======================= --%>
<fieldset><legend>Identity</legend>
<dxcp:ASPxCallbackPanel ID="CbpIdntty" runat="server" ClientInstanceName="CbpIdntty" OnCallback="CbpIdntty_Callback">
    <table>
        <tr>
            <td>Name (prefix, first, middle, last)</td>
            <td colspan="5">
                <dxe:ASPxTextBox ID="txtApplicantPrefix" runat="server" Width="50px" />
                <dxe:ASPxTextBox ID="TxtApplicntName" runat="server" Width="150px" />
                <dxe:ASPxTextBox ID="TxtApplicntMidlName" runat="server" Width="120px" />
                <dxe:ASPxTextBox ID="TxtApplicntLstName" runat="server" Width="150px" />
            </td>
        </tr>
        <tr>
            <td>Father/spouse name (as one text)</td>
            <td colspan="5"><dxe:ASPxTextBox ID="TxtFthrName" runat="server" Width="300px" /></td>
        </tr>
        <tr>
            <td><dxe:ASPxRadioButton ID="btnFather" runat="server" Text="Father" GroupName="FatherSpouse" Checked="True" />
                <dxe:ASPxRadioButton ID="btnSpouse" runat="server" Text="Spouse" GroupName="FatherSpouse" /></td>
            <td colspan="5">
                <dxe:ASPxTextBox ID="txtFatherPrefix" runat="server" Width="50px" />
                <dxe:ASPxTextBox ID="txtFatherFirstName" runat="server" Width="150px" />
                <dxe:ASPxTextBox ID="txtFatherMiddleName" runat="server" Width="120px" />
                <dxe:ASPxTextBox ID="txtFatherLastName" runat="server" Width="150px" />
            </td>
        </tr>
        <tr>
            <td>Mother's name</td>
            <td colspan="5">
                <dxe:ASPxTextBox ID="txtMotherNamePrefix" runat="server" Width="50px" />
                <dxe:ASPxTextBox ID="txtMotherFirstName" runat="server" Width="150px" />
                <dxe:ASPxTextBox ID="txtMotherMiddleName" runat="server" Width="120px" />
                <dxe:ASPxTextBox ID="txtMotherLastName" runat="server" Width="150px" />
            </td>
        </tr>
        <tr>
            <td>Maiden name</td>
            <td colspan="5">
                <dxe:ASPxTextBox ID="txtMaidenNamePrefix" runat="server" Width="50px" />
                <dxe:ASPxTextBox ID="txtMaidenNameFirst" runat="server" Width="150px" />
                <dxe:ASPxTextBox ID="txtMaidenNameMiddle" runat="server" Width="120px" />
                <dxe:ASPxTextBox ID="txtMaidenNameLast" runat="server" Width="150px" />
            </td>
        </tr>
        <tr>
            <td>Gender</td>
            <td><dxe:ASPxRadioButton ID="rdMale" runat="server" Text="Male" GroupName="Gender" />
                <dxe:ASPxRadioButton ID="rdFemale" runat="server" Text="Female" GroupName="Gender" /></td>
            <td>Marital status</td>
            <td><dxe:ASPxRadioButton ID="rdSingl" runat="server" Text="Single" GroupName="Marital" />
                <dxe:ASPxRadioButton ID="rdMrd" runat="server" Text="Married" GroupName="Marital" OnCheckedChanged="rdMrd_ChkChange" /></td>
            <td>Date of birth</td>
            <td><dxe:ASPxDateEdit ID="dobDt" runat="server" EditFormat="Custom" EditFormatString="dd-MM-yyyy" /></td>
        </tr>
        <tr>
            <td>Date of incorporation</td>
            <td><dxe:ASPxDateEdit ID="IncorpDt" runat="server" EditFormat="Custom" EditFormatString="dd-MM-yyyy" /></td>
            <td>Place of incorporation</td>
            <td><dxe:ASPxComboBox ID="ComboIncorpPlc" runat="server" ValueType="System.String" SelectedIndex="0" Width="150px">
                    <Items><dxe:ListEditItem Text="Kolkata" Value="Kolkata" /></Items>
                </dxe:ASPxComboBox></td>
            <td>Business commencement</td>
            <td><dxe:ASPxDateEdit ID="ComncmntDt" runat="server" EditFormat="Custom" EditFormatString="dd-MM-yyyy" /></td>
        </tr>
        <tr>
            <td>Nationality</td>
            <td colspan="3"><dxe:ASPxRadioButton ID="rdIndian" runat="server" Text="Indian" GroupName="Nationality" Checked="True" />
                <dxe:ASPxRadioButton ID="rdOthr" runat="server" Text="Other" GroupName="Nationality" />
                <dxe:ASPxTextBox ID="TxtOthr" runat="server" Width="150px" /></td>
            <td>Tax status</td>
            <td><dxe:ASPxComboBox ID="ComboStatus" runat="server" ClientInstanceName="ComboStatus" ValueType="System.String" Width="200px" OnCallback="ComboStatus_Callback">
                    <ClientSideEvents EndCallback="function(s,e){ComboStatus_End(s);}" />
                </dxe:ASPxComboBox></td>
        </tr>
        <tr>
            <td>NRI status proof</td>
            <td><dxe:ASPxComboBox ID="ComboNRIStatusPrf" runat="server" ValueType="System.String" Width="200px" /></td>
            <td>Other status</td>
            <td><dxe:ASPxTextBox ID="TxtOthrStatus" runat="server" Width="150px" /></td>
            <td>Residential status</td>
            <td><dxe:ASPxComboBox ID="cmbResidentialStatus" runat="server" ValueType="System.String" Width="200px" /></td>
        </tr>
        <tr>
            <td>PAN exempt</td>
            <td><dxe:ASPxRadioButton ID="rdPanxmptN" runat="server" Text="No" GroupName="PanExempt" Checked="True" />
                <dxe:ASPxRadioButton ID="rdPanxmptY" runat="server" Text="Yes" GroupName="PanExempt" /></td>
            <td>Exemption category</td>
            <td><dxe:ASPxComboBox ID="ComboPanExempt" runat="server" ValueType="System.String" Width="200px" /></td>
            <td>PAN</td>
            <td><dxe:ASPxTextBox ID="TxtPan" runat="server" Width="120px" MaxLength="10" /></td>
        </tr>
        <tr>
            <td>UID</td>
            <td><dxe:ASPxTextBox ID="TxtUIN" runat="server" Width="150px" /></td>
            <td>Company registration no.</td>
            <td><dxe:ASPxTextBox ID="TxtRegNo" runat="server" Width="150px" /></td>
            <td></td>
            <td></td>
        </tr>
        <tr>
            <td>Identity proof</td>
            <td><dxe:ASPxComboBox ID="ComboIdentityProof" runat="server" ValueType="System.String" Width="200px" /></td>
            <td>Other proof</td>
            <td><dxe:ASPxTextBox ID="TxtOthrProof" runat="server" Width="150px" /></td>
            <td>Identity number</td>
            <td><dxe:ASPxTextBox ID="txtIdentityNo" runat="server" Width="150px" /></td>
        </tr>
        <tr>
            <td>Account holder type flag</td>
            <td><dxe:ASPxComboBox ID="cmbAccHolderTypeFlag" runat="server" ClientInstanceName="cmbAccHolderTypeFlag" ValueType="System.String" Width="200px">
                    <ClientSideEvents SelectedIndexChanged="function(s,e){HolderFlagChanged();}" />
                </dxe:ASPxComboBox></td>
            <td>Account holder type</td>
            <td><dxe:ASPxComboBox ID="cmbAccHolderType" runat="server" ClientInstanceName="cmbAccHolderType" ValueType="System.String" Width="200px" OnCallback="cmbAccHolderType_CallBack" /></td>
            <td>Account type</td>
            <td><dxe:ASPxComboBox ID="AccType" runat="server" ValueType="System.String" Width="150px" /></td>
        </tr>
        <tr>
            <td>Country of incorporation</td>
            <td><dxe:ASPxComboBox ID="cmbCountryOfIncorporation" runat="server" ValueType="System.String" Width="200px" /></td>
            <td>Country of residence (tax)</td>
            <td><dxe:ASPxComboBox ID="cmbCountryresidenceTaxLaws" runat="server" ValueType="System.String" Width="200px" /></td>
            <td>Identification type</td>
            <td><dxe:ASPxComboBox ID="cmdIdentificationType" runat="server" ValueType="System.String" Width="200px" /></td>
        </tr>
        <tr>
            <td>TIN</td>
            <td><dxe:ASPxTextBox ID="txtTIN" runat="server" Width="150px" /></td>
            <td>TIN issuing country</td>
            <td><dxe:ASPxComboBox ID="cmbTINCountry" runat="server" ValueType="System.String" Width="200px" /></td>
            <td>Jurisdiction of residence</td>
            <td><dxe:ASPxComboBox ID="cmbJurisdictionofresidence" runat="server" ValueType="System.String" Width="200px" /></td>
        </tr>
        <tr>
            <td>Resident TIN</td>
            <td><dxe:ASPxTextBox ID="txtResidentTIN" runat="server" Width="150px" /></td>
            <td>Place of birth</td>
            <td><dxe:ASPxTextBox ID="txtPlaceogBirth" runat="server" Width="150px" /></td>
            <td>Country of birth</td>
            <td><dxe:ASPxComboBox ID="cmbCountryofBirth" runat="server" ValueType="System.String" Width="200px" /></td>
        </tr>
        <tr>
            <td>Address type</td>
            <td><dxe:ASPxComboBox ID="cmbAddressType" runat="server" ValueType="System.String" Width="200px" /></td>
            <td>Correspondence district</td>
            <td><dxe:ASPxTextBox ID="txtLocDist" runat="server" Width="150px" /></td>
            <td>Permanent district</td>
            <td><dxe:ASPxTextBox ID="txtPAdddist" runat="server" Width="150px" /></td>
        </tr>
        <tr>
            <td>Jurisdiction address</td>
            <td colspan="3"><dxe:ASPxComboBox ID="cmbJDAddressType" runat="server" ValueType="System.String" Width="420px" /></td>
            <td>Jurisdiction address type</td>
            <td><dxe:ASPxComboBox ID="cmbJDAddType" runat="server" ValueType="System.String" Width="200px" /></td>
        </tr>
        <tr>
            <td>Jurisdiction address (if different)</td>
            <td colspan="5">
                <dxe:ASPxTextBox ID="txtJDAddress1" runat="server" Width="200px" />
                <dxe:ASPxTextBox ID="txtJDAddress2" runat="server" Width="200px" />
                <dxe:ASPxTextBox ID="txtJDAddress3" runat="server" Width="200px" />
            </td>
        </tr>
        <tr>
            <td>City / state / country</td>
            <td colspan="5">
                <dxe:ASPxComboBox ID="cmbJDCity" runat="server" ValueType="System.String" Width="150px" />
                <dxe:ASPxComboBox ID="cmbJDState" runat="server" ValueType="System.String" Width="150px" />
                <dxe:ASPxComboBox ID="cmbJDCountry" runat="server" ValueType="System.String" Width="150px" />
            </td>
        </tr>
        <tr>
            <td>District / PIN</td>
            <td><dxe:ASPxTextBox ID="txtJDDistrict" runat="server" Width="150px" />
                <dxe:ASPxTextBox ID="txtJDPin" runat="server" Width="80px" /></td>
            <td>Jurisdiction address proof</td>
            <td><dxe:ASPxComboBox ID="cmbJDCrpndsAdrs" runat="server" ValueType="System.String" Width="200px" /></td>
            <td>Proof valid till</td>
            <td><dxe:ASPxDateEdit ID="dateJDValidDt" runat="server" EditFormat="Custom" EditFormatString="dd-MM-yyyy" /></td>
        </tr>
    </table>
    <ClientSideEvents EndCallback="function(s,e){CbpIdntty_End(s);}" />
</dxcp:ASPxCallbackPanel>
<input type="button" value="Save identity" onclick="SaveIdntty()" />
</fieldset>

<%-- ======================= Address ======================= --%>
<fieldset><legend>Address</legend>
<dxcp:ASPxCallbackPanel ID="CbpAdrs" runat="server" ClientInstanceName="CbpAdrs" OnCallback="CbpAdrs_Callback">
    <table>
        <tr>
            <td>Correspondence address</td>
            <td colspan="5">
                <dxe:ASPxTextBox ID="TxtAddress1" runat="server" Width="200px" />
                <dxe:ASPxTextBox ID="TxtAddress2" runat="server" Width="200px" />
                <dxe:ASPxTextBox ID="TxtAddress3" runat="server" Width="200px" />
            </td>
        </tr>
        <tr>
            <td>Country / state / other state</td>
            <td colspan="3">
                <dxe:ASPxComboBox ID="ComboCountry" runat="server" ValueType="System.String" Width="150px" />
                <dxe:ASPxComboBox ID="ComboState" runat="server" ValueType="System.String" Width="150px" />
                <dxe:ASPxTextBox ID="TxtStateOthr" runat="server" Width="120px" />
            </td>
            <td>City / PIN</td>
            <td><dxe:ASPxComboBox ID="ComboCity" runat="server" ValueType="System.String" Width="150px" />
                <dxe:ASPxTextBox ID="TxtPin" runat="server" Width="80px" /></td>
        </tr>
        <tr>
            <td>Phone office / residence</td>
            <td><dxe:ASPxTextBox ID="TxtTelOfc" runat="server" Width="120px" />
                <dxe:ASPxTextBox ID="TxtTelRes" runat="server" Width="120px" /></td>
            <td>Mobile / fax</td>
            <td><dxe:ASPxTextBox ID="TxtMobileNo" runat="server" Width="120px" />
                <dxe:ASPxTextBox ID="TxtFaxNo" runat="server" Width="120px" /></td>
            <td>E-mail</td>
            <td><dxe:ASPxTextBox ID="TxtEmlID" runat="server" Width="200px" /></td>
        </tr>
        <tr>
            <td>Address proof</td>
            <td><dxe:ASPxComboBox ID="ComboCrpndsAdrs" runat="server" ValueType="System.String" Width="200px" /></td>
            <td>Other proof</td>
            <td><dxe:ASPxTextBox ID="TxtOthrAdrsPrf" runat="server" Width="150px" /></td>
            <td>Valid till</td>
            <td><dxe:ASPxDateEdit ID="ValidDt" runat="server" EditFormat="Custom" EditFormatString="dd-MM-yyyy" /></td>
        </tr>
        <tr>
            <td colspan="6"><dxe:ASPxCheckBox ID="CbSame" runat="server" Text="Permanent address same as correspondence address" /></td>
        </tr>
        <tr>
            <td>Permanent address</td>
            <td colspan="5">
                <dxe:ASPxTextBox ID="TxtAddress1P" runat="server" Width="200px" />
                <dxe:ASPxTextBox ID="TxtAddress2P" runat="server" Width="200px" />
                <dxe:ASPxTextBox ID="TxtAddress3P" runat="server" Width="200px" />
            </td>
        </tr>
        <tr>
            <td>Country / state / other state</td>
            <td colspan="3">
                <dxe:ASPxComboBox ID="ComboCountryP" runat="server" ValueType="System.String" Width="150px" />
                <dxe:ASPxComboBox ID="ComboStateP" runat="server" ValueType="System.String" Width="150px" />
                <dxe:ASPxTextBox ID="TxtStateOthrP" runat="server" Width="120px" />
            </td>
            <td>City / PIN</td>
            <td><dxe:ASPxComboBox ID="ComboCityP" runat="server" ValueType="System.String" Width="150px" />
                <dxe:ASPxTextBox ID="TxtPinP" runat="server" Width="80px" /></td>
        </tr>
        <tr>
            <td>Permanent address type</td>
            <td><dxe:ASPxComboBox ID="cmbPaddressType" runat="server" ValueType="System.String" Width="200px" /></td>
            <td>Proof / other proof</td>
            <td><dxe:ASPxComboBox ID="ComboRegAdrs" runat="server" ValueType="System.String" Width="200px" />
                <dxe:ASPxTextBox ID="TxtOthrAdrsPrfP" runat="server" Width="150px" /></td>
            <td>Valid till</td>
            <td><dxe:ASPxDateEdit ID="ValidDtP" runat="server" EditFormat="Custom" EditFormatString="dd-MM-yyyy" /></td>
        </tr>
    </table>
    <ClientSideEvents EndCallback="function(s,e){CbpAdrs_End(s);}" />
</dxcp:ASPxCallbackPanel>
<input type="button" value="Save address" onclick="SaveAdrs()" />
</fieldset>

<%-- ======================= Other details ======================= --%>
<fieldset><legend>Other details</legend>
<dxcp:ASPxCallbackPanel ID="CbpOthrDtls" runat="server" ClientInstanceName="CbpOthrDtls" OnCallback="CbpOthrDtls_Callback">
    <table>
        <tr>
            <td>Gross annual income</td>
            <td><dxe:ASPxComboBox ID="ComboAnnualIncm" runat="server" ClientInstanceName="ComboAnnualIncm" ValueType="System.String" Width="200px" OnCallback="ComboAnnualIncm_Callback" /></td>
            <td>Net worth / as on</td>
            <td><dxe:ASPxTextBox ID="TxtAmnt" runat="server" Width="100px" />
                <dxe:ASPxDateEdit ID="IncmDt" runat="server" EditFormat="Custom" EditFormatString="dd-MM-yyyy" /></td>
            <td>Client id</td>
            <td><dxe:ASPxTextBox ID="TxtClientID" runat="server" Width="120px" /></td>
        </tr>
        <tr>
            <td>Occupation</td>
            <td><dxe:ASPxComboBox ID="ComboOccupation" runat="server" ValueType="System.String" Width="200px" /></td>
            <td>Other occupation</td>
            <td><dxe:ASPxTextBox ID="TxtothrOccu" runat="server" Width="150px" /></td>
            <td>Occupation details</td>
            <td><dxe:ASPxTextBox ID="MemoOccu" runat="server" Width="200px" /></td>
        </tr>
        <tr>
            <td>Politically exposed</td>
            <td colspan="5"><dxe:ASPxRadioButtonList ID="rdPEP" runat="server" RepeatDirection="Horizontal" /></td>
        </tr>
        <tr>
            <td>Other information</td>
            <td colspan="5"><dxe:ASPxTextBox ID="MemoOthrInfo" runat="server" Width="400px" /></td>
        </tr>
        <tr>
            <td>Forex / gaming / money lending</td>
            <td colspan="5">
                <dxe:ASPxRadioButton ID="rdYes" runat="server" Text="Any: yes" GroupName="Risky" />
                <dxe:ASPxRadioButton ID="rdNo" runat="server" Text="no" GroupName="Risky" Checked="True" /> &nbsp;
                Forex <dxe:ASPxRadioButton ID="rdForexY" runat="server" Text="yes" GroupName="Forex" />
                <dxe:ASPxRadioButton ID="rdForexN" runat="server" Text="no" GroupName="Forex" Checked="True" /> &nbsp;
                Gaming <dxe:ASPxRadioButton ID="rdGamingY" runat="server" Text="yes" GroupName="Gaming" />
                <dxe:ASPxRadioButton ID="rdGamingN" runat="server" Text="no" GroupName="Gaming" Checked="True" /> &nbsp;
                Money lending <dxe:ASPxRadioButton ID="rdMoneyLendingY" runat="server" Text="yes" GroupName="MoneyLending" />
                <dxe:ASPxRadioButton ID="rdMoneyLendingN" runat="server" Text="no" GroupName="MoneyLending" Checked="True" />
            </td>
        </tr>
        <tr>
            <td>IPV by (type / person)</td>
            <td><dxe:ASPxComboBox ID="ComboIPVConType" runat="server" ClientInstanceName="ComboIPVConType" ValueType="System.String" Width="150px">
                    <ClientSideEvents SelectedIndexChanged="function(s,e){IpvTypeChanged();}" />
                </dxe:ASPxComboBox></td>
            <td colspan="2"><dxcp:ASPxCallbackPanel ID="CbpIpvBy" runat="server" ClientInstanceName="CbpIpvBy" OnCallback="CbpIpvBy_Callback">
                    <dxe:ASPxTextBox ID="TxtIPVby" runat="server" Width="200px" />
                    <asp:HiddenField ID="TxtIPVby_hidden" runat="server" />
                </dxcp:ASPxCallbackPanel></td>
            <td>IPV date</td>
            <td><dxe:ASPxDateEdit ID="IpvDt" runat="server" EditFormat="Custom" EditFormatString="dd-MM-yyyy" /></td>
        </tr>
        <tr>
            <td>Relation with broker</td>
            <td colspan="5"><dxe:ASPxTextBox ID="TxtRelBrokr" runat="server" Width="300px" /></td>
        </tr>
    </table>
    <ClientSideEvents EndCallback="function(s,e){CbpOthrDtls_End(s);}" />
</dxcp:ASPxCallbackPanel>
<input type="button" value="Save other details" onclick="SaveOthrDtls()" />
<input type="button" value="Reset" onclick="ResetForm()" />
</fieldset>

<%-- ======================= Related persons (client type N) ======================= --%>
<div id="divRelated" style="display:none">
<fieldset><legend>Related persons</legend>
<table>
    <tr>
        <td>Name (prefix, first, middle, last)</td>
        <td colspan="5">
            <dxe:ASPxTextBox ID="txtRPPrefix" runat="server" Width="50px" />
            <dxe:ASPxTextBox ID="TxtCHName" runat="server" ClientInstanceName="TxtCHName" Width="150px" />
            <dxe:ASPxTextBox ID="txtRPMiddleName" runat="server" Width="120px" />
            <dxe:ASPxTextBox ID="txtRPLastName" runat="server" Width="150px" />
        </td>
    </tr>
    <tr>
        <td><dxe:ASPxRadioButton ID="rbtnRPFather" runat="server" Text="Father" GroupName="RPFatherSpouse" Checked="True" />
            <dxe:ASPxRadioButton ID="rbtnRPSpouse" runat="server" Text="Spouse" GroupName="RPFatherSpouse" /></td>
        <td colspan="5">
            <dxe:ASPxTextBox ID="txtRPFatherPrefix" runat="server" Width="50px" />
            <dxe:ASPxTextBox ID="txtRPFatherFirstName" runat="server" Width="150px" />
            <dxe:ASPxTextBox ID="txtRPFatherMiddleName" runat="server" Width="120px" />
            <dxe:ASPxTextBox ID="txtRPFatherLastName" runat="server" Width="150px" />
        </td>
    </tr>
    <tr>
        <td>Mother's name</td>
        <td colspan="5">
            <dxe:ASPxTextBox ID="txtRPMotherPrefix" runat="server" Width="50px" />
            <dxe:ASPxTextBox ID="txtRPMotherFirstName" runat="server" Width="150px" />
            <dxe:ASPxTextBox ID="txtRPMotherMiddleName" runat="server" Width="120px" />
            <dxe:ASPxTextBox ID="txtRPMotherLastName" runat="server" Width="150px" />
        </td>
    </tr>
    <tr>
        <td>DIN/UID / PAN</td>
        <td><dxe:ASPxTextBox ID="TxtCHUIN" runat="server" Width="120px" />
            <dxe:ASPxTextBox ID="TxtCHPan" runat="server" Width="100px" MaxLength="10" /></td>
        <td>Relationship</td>
        <td><dxe:ASPxComboBox ID="ComboRelWthapli" runat="server" ValueType="System.String" Width="180px" /></td>
        <td colspan="2"><dxe:ASPxCheckBox ID="chkControllingPerson" runat="server" Text="Controlling person" /></td>
    </tr>
    <tr>
        <td>Address</td>
        <td colspan="5">
            <dxe:ASPxTextBox ID="TxtCHAddress1" runat="server" Width="200px" />
            <dxe:ASPxTextBox ID="TxtCHAddress2" runat="server" Width="200px" />
            <dxe:ASPxTextBox ID="TxtCHAddress3" runat="server" Width="200px" />
        </td>
    </tr>
    <tr>
        <td>Country / state / other state</td>
        <td colspan="3">
            <dxe:ASPxComboBox ID="ComboCHCountry" runat="server" ValueType="System.String" Width="150px" />
            <dxe:ASPxComboBox ID="ComboCHState" runat="server" ValueType="System.String" Width="150px" />
            <dxe:ASPxTextBox ID="TxtStateCHOthr" runat="server" Width="120px" />
        </td>
        <td>City / PIN</td>
        <td><dxe:ASPxComboBox ID="ComboCHCity" runat="server" ValueType="System.String" Width="150px" />
            <dxe:ASPxTextBox ID="TxtCHPin" runat="server" Width="80px" /></td>
    </tr>
    <tr>
        <td>Phone office / residence</td>
        <td><dxe:ASPxTextBox ID="TxtCHTelOfc" runat="server" Width="120px" />
            <dxe:ASPxTextBox ID="TxtCHTelRes" runat="server" Width="120px" /></td>
        <td>Mobile</td>
        <td><dxe:ASPxTextBox ID="TxtCHMobileNo" runat="server" Width="120px" /></td>
        <td>E-mail</td>
        <td><dxe:ASPxTextBox ID="TxtCHEmlID" runat="server" Width="200px" /></td>
    </tr>
    <tr>
        <td>Politically exposed</td>
        <td colspan="5"><dxe:ASPxRadioButtonList ID="rdCHPep" runat="server" ClientInstanceName="rdCHPep" RepeatDirection="Horizontal" /></td>
    </tr>
    <tr>
        <td>IPV by (type / person)</td>
        <td><dxe:ASPxComboBox ID="ComboCHIPVConType" runat="server" ClientInstanceName="ComboCHIPVConType" ValueType="System.String" Width="150px">
                <ClientSideEvents SelectedIndexChanged="function(s,e){CHIpvTypeChanged();}" />
            </dxe:ASPxComboBox></td>
        <td colspan="2"><dxcp:ASPxCallbackPanel ID="CbpCHIpvBy" runat="server" ClientInstanceName="CbpCHIpvBy" OnCallback="CbpCHIpvBy_Callback">
                <dxe:ASPxTextBox ID="TxtCHIPVby" runat="server" Width="200px" />
                <asp:HiddenField ID="TxtCHIPVby_hidden" runat="server" />
            </dxcp:ASPxCallbackPanel></td>
        <td>IPV date</td>
        <td><dxe:ASPxDateEdit ID="CHIpvDt" runat="server" EditFormat="Custom" EditFormatString="dd-MM-yyyy" /></td>
    </tr>
    <tr>
        <td>Relation with broker</td>
        <td colspan="3"><dxe:ASPxTextBox ID="TxtRelWthBrokr" runat="server" Width="300px" /></td>
        <td colspan="2"><input type="button" value="Add related person" onclick="AddRelated()" /></td>
    </tr>
</table>
<dxwgv:ASPxGridView ID="GvCHRecord" runat="server" ClientInstanceName="GvCHRecord" KeyFieldName="RowID" AutoGenerateColumns="False" Width="100%"
    OnCustomCallback="GvCHRecord_CustomCallback" OnHtmlEditFormCreated="GvCHRecord_HtmlEditFormCreated" OnRowDeleting="GvCHRecord_RowDeleting">
    <Columns>
        <dxwgv:GridViewCommandColumn VisibleIndex="0">
            <EditButton Visible="True" />
            <DeleteButton Visible="True" />
        </dxwgv:GridViewCommandColumn>
        <dxwgv:GridViewDataTextColumn FieldName="RowID" Caption="#" VisibleIndex="1" />
        <dxwgv:GridViewDataTextColumn FieldName="Name" Caption="Name" VisibleIndex="2" />
        <dxwgv:GridViewDataTextColumn FieldName="PAN" Caption="PAN" VisibleIndex="3" />
        <dxwgv:GridViewDataTextColumn FieldName="Address1" Caption="Address" VisibleIndex="4" />
        <dxwgv:GridViewDataTextColumn FieldName="CityText" Caption="City" VisibleIndex="5" />
        <dxwgv:GridViewDataTextColumn FieldName="StateText" Caption="State" VisibleIndex="6" />
        <dxwgv:GridViewDataTextColumn FieldName="CountryText" Caption="Country" VisibleIndex="7" />
        <dxwgv:GridViewDataTextColumn FieldName="Mobile" Caption="Mobile" VisibleIndex="8" />
        <dxwgv:GridViewDataTextColumn FieldName="RelText" Caption="Relationship" VisibleIndex="9" />
        <dxwgv:GridViewDataTextColumn FieldName="PepText" Caption="PEP" VisibleIndex="10" />
        <dxwgv:GridViewDataTextColumn FieldName="IPVDoneByText" Caption="IPV by" VisibleIndex="11" />
        <dxwgv:GridViewDataTextColumn FieldName="IPVDate" Caption="IPV date" VisibleIndex="12" />
    </Columns>
    <Templates>
        <EditForm>
            <table>
                <tr>
                    <td>Name (prefix, first, middle, last)</td>
                    <td colspan="3">
                        <dxe:ASPxTextBox ID="txtRPPrefixE" runat="server" ClientInstanceName="txtRPPrefixE" Width="50px" Text='<%# Eval("KYCDetail_RPersonPrefix") %>' />
                        <dxe:ASPxTextBox ID="TxtCHNameE" runat="server" ClientInstanceName="TxtCHNameE" Width="150px" Text='<%# Eval("Name") %>' />
                        <dxe:ASPxTextBox ID="txtRPMiddleNameE" runat="server" ClientInstanceName="txtRPMiddleNameE" Width="120px" Text='<%# Eval("KYCDetail_RPersonMiddleName") %>' />
                        <dxe:ASPxTextBox ID="txtRPLastNameE" runat="server" ClientInstanceName="txtRPLastNameE" Width="150px" Text='<%# Eval("KYCDetail_RPersonLastName") %>' />
                    </td>
                </tr>
                <tr>
                    <td><dxe:ASPxRadioButton ID="rbtnRPFatherE" runat="server" ClientInstanceName="rbtnRPFatherE" Text="Father" GroupName="RPFatherSpouseE" Checked='<%# Convert.ToString(Eval("KYCDetail_RPersonFatherorSpouseNameFlag")) != "S" %>' />
                        <dxe:ASPxRadioButton ID="rbtnRPSpouseE" runat="server" ClientInstanceName="rbtnRPSpouseE" Text="Spouse" GroupName="RPFatherSpouseE" Checked='<%# Convert.ToString(Eval("KYCDetail_RPersonFatherorSpouseNameFlag")) == "S" %>' /></td>
                    <td colspan="3">
                        <dxe:ASPxTextBox ID="txtRPFatherPrefixE" runat="server" ClientInstanceName="txtRPFatherPrefixE" Width="50px" Text='<%# Eval("KYCDetail_RPersonFatherPrefix") %>' />
                        <dxe:ASPxTextBox ID="txtRPFatherFirstNameE" runat="server" ClientInstanceName="txtRPFatherFirstNameE" Width="150px" Text='<%# Eval("KYCDetail_RPersonFatherFirstName") %>' />
                        <dxe:ASPxTextBox ID="txtRPFatherMiddleNameE" runat="server" ClientInstanceName="txtRPFatherMiddleNameE" Width="120px" Text='<%# Eval("KYCDetail_RPersonFatherMiddle") %>' />
                        <dxe:ASPxTextBox ID="txtRPFatherLastNameE" runat="server" ClientInstanceName="txtRPFatherLastNameE" Width="150px" Text='<%# Eval("KYCDetail_RPersonFatherLastName") %>' />
                    </td>
                </tr>
                <tr>
                    <td>Mother's name</td>
                    <td colspan="3">
                        <dxe:ASPxTextBox ID="txtRPMotherPrefixE" runat="server" ClientInstanceName="txtRPMotherPrefixE" Width="50px" Text='<%# Eval("KYCDetail_RPersonMotherPrefix") %>' />
                        <dxe:ASPxTextBox ID="txtRPMotherFirstNameE" runat="server" ClientInstanceName="txtRPMotherFirstNameE" Width="150px" Text='<%# Eval("KYCDetail_RPersonMotherFirstName") %>' />
                        <dxe:ASPxTextBox ID="txtRPMotherMiddleNameE" runat="server" ClientInstanceName="txtRPMotherMiddleNameE" Width="120px" Text='<%# Eval("KYCDetail_RPersonMotherMiddle") %>' />
                        <dxe:ASPxTextBox ID="txtRPMotherLastNameE" runat="server" ClientInstanceName="txtRPMotherLastNameE" Width="150px" Text='<%# Eval("KYCDetail_RPersonMotherLastName") %>' />
                    </td>
                </tr>
                <tr>
                    <td>DIN/UID / PAN</td>
                    <td><dxe:ASPxTextBox ID="TxtCHUINE" runat="server" ClientInstanceName="TxtCHUINE" Width="120px" Text='<%# Eval("DinUid") %>' />
                        <dxe:ASPxTextBox ID="TxtCHPanE" runat="server" ClientInstanceName="TxtCHPanE" Width="100px" Text='<%# Eval("PAN") %>' /></td>
                    <td>Relationship</td>
                    <td><dxe:ASPxComboBox ID="ComboRelWthapliE" runat="server" ClientInstanceName="ComboRelWthapliE" ValueType="System.String" Width="180px" />
                        <dxe:ASPxCheckBox ID="chkKYCDetail_ContrllingPerson" runat="server" ClientInstanceName="chkKYCDetail_ContrllingPerson" Text="Controlling person" Checked='<%# Convert.ToString(Eval("KYCDetail_ContrllingPerson")) == "Y" %>' /></td>
                </tr>
                <tr>
                    <td>Address</td>
                    <td colspan="3">
                        <dxe:ASPxTextBox ID="TxtCHAddress1E" runat="server" ClientInstanceName="TxtCHAddress1E" Width="200px" Text='<%# Eval("Address1") %>' />
                        <dxe:ASPxTextBox ID="TxtCHAddress2E" runat="server" ClientInstanceName="TxtCHAddress2E" Width="200px" Text='<%# Eval("Address2") %>' />
                        <dxe:ASPxTextBox ID="TxtCHAddress3E" runat="server" ClientInstanceName="TxtCHAddress3E" Width="200px" Text='<%# Eval("Address3") %>' />
                    </td>
                </tr>
                <tr>
                    <td>Country / state / city / PIN</td>
                    <td colspan="3">
                        <dxe:ASPxComboBox ID="ComboCHCountryE" runat="server" ClientInstanceName="ComboCHCountryE" ValueType="System.String" Width="150px" />
                        <dxe:ASPxComboBox ID="ComboCHStateE" runat="server" ClientInstanceName="ComboCHStateE" ValueType="System.String" Width="150px">
                            <ClientSideEvents SelectedIndexChanged="function(s,e){Show('trStateCHOthrE', s.GetValue() == '99');}" />
                        </dxe:ASPxComboBox>
                        <dxe:ASPxComboBox ID="ComboCHCityE" runat="server" ClientInstanceName="ComboCHCityE" ValueType="System.String" Width="150px" />
                        <dxe:ASPxTextBox ID="TxtCHPinE" runat="server" ClientInstanceName="TxtCHPinE" Width="80px" Text='<%# Eval("PIN") %>' />
                    </td>
                </tr>
                <tr id="trStateCHOthrE" style="display:none">
                    <td>Other state</td>
                    <td colspan="3"><dxe:ASPxTextBox ID="TxtStateCHOthrE" runat="server" ClientInstanceName="TxtStateCHOthrE" Width="150px" Text='<%# Eval("StateOther") %>' /></td>
                </tr>
                <tr>
                    <td>Phone office / residence / mobile</td>
                    <td colspan="3">
                        <dxe:ASPxTextBox ID="TxtCHTelOfcE" runat="server" ClientInstanceName="TxtCHTelOfcE" Width="120px" Text='<%# Eval("OPhone") %>' />
                        <dxe:ASPxTextBox ID="TxtCHTelResE" runat="server" ClientInstanceName="TxtCHTelResE" Width="120px" Text='<%# Eval("RPhone") %>' />
                        <dxe:ASPxTextBox ID="TxtCHMobileNoE" runat="server" ClientInstanceName="TxtCHMobileNoE" Width="120px" Text='<%# Eval("Mobile") %>' />
                    </td>
                </tr>
                <tr>
                    <td>E-mail</td>
                    <td><dxe:ASPxTextBox ID="TxtCHEmlIDE" runat="server" ClientInstanceName="TxtCHEmlIDE" Width="200px" Text='<%# Eval("Email") %>' /></td>
                    <td>Politically exposed</td>
                    <td><dxe:ASPxComboBox ID="ComboPEP" runat="server" ClientInstanceName="ComboPEP" ValueType="System.String" Width="220px" /></td>
                </tr>
                <tr>
                    <td>IPV by (type / person) / date</td>
                    <td colspan="3">
                        <dxe:ASPxComboBox ID="ComboCHIPVConTypeE" runat="server" ClientInstanceName="ComboCHIPVConTypeE" ValueType="System.String" Width="150px" />
                        <asp:TextBox ID="TxtCHIPVbyE" runat="server" Width="200px" Text='<%# Eval("IPVDoneByText") %>' />
                        <dxe:ASPxDateEdit ID="CHIpvDtE" runat="server" EditFormat="Custom" EditFormatString="dd-MM-yyyy" />
                    </td>
                </tr>
                <tr>
                    <td>Relation with broker</td>
                    <td colspan="3"><dxe:ASPxTextBox ID="TxtRelWthBrokrE" runat="server" ClientInstanceName="TxtRelWthBrokrE" Width="300px" Text='<%# Eval("RelationWithBroker") %>' /></td>
                </tr>
                <tr>
                    <td colspan="4"><input type="button" value="Update" onclick="UpdateRelated()" />
                        <input type="button" value="Cancel" onclick="GvCHRecord.CancelEdit()" /></td>
                </tr>
            </table>
        </EditForm>
    </Templates>
    <ClientSideEvents EndCallback="function(s,e){GvCHRecord_End(s);}" />
</dxwgv:ASPxGridView>
</fieldset>
</div>

<%-- ======================= Documents check and submit ======================= --%>
<fieldset><legend>Documents and submit</legend>
<dxcp:ASPxCallbackPanel ID="CbpImage" runat="server" ClientInstanceName="CbpImage" OnCallback="CbpImage_Callback">
    Mandatory document types:
    <dxe:ASPxComboBox ID="ComboListMandatry" runat="server" ValueType="System.String" Width="250px" />
    <span id="spnDocs"></span>
    <ClientSideEvents EndCallback="function(s,e){CbpImage_End(s);}" />
</dxcp:ASPxCallbackPanel>
<input type="button" value="Check documents" onclick="CheckDocs()" />
<input type="button" value="Delete documents" onclick="DeleteDocs('<%: _EntryProfileType %>')" />
<input type="button" id="btnSubmit" value="Submit" onclick="SubmitForm()" style="display:none" />
</fieldset>

<%-- ======================= Existing clients / saved applications / drafts ======================= --%>
<fieldset><legend>Existing clients and saved applications</legend>
<table>
    <tr>
        <td>From</td>
        <td><dxe:ASPxDateEdit ID="RecordFrmDt" runat="server" EditFormat="Custom" EditFormatString="dd-MM-yyyy" /></td>
        <td>To</td>
        <td><dxe:ASPxDateEdit ID="RecordToDt" runat="server" EditFormat="Custom" EditFormatString="dd-MM-yyyy" /></td>
        <td>By</td>
        <td><dxe:ASPxComboBox ID="ddlGroup" runat="server" ClientInstanceName="ddlGroup" ValueType="System.String" SelectedIndex="0" Width="100px">
                <Items>
                    <dxe:ListEditItem Text="Branch" Value="Branch" />
                    <dxe:ListEditItem Text="Group" Value="Group" />
                    <dxe:ListEditItem Text="Client" Value="Client" />
                </Items>
                <ClientSideEvents SelectedIndexChanged="function(s,e){GroupChanged();}" />
            </dxe:ASPxComboBox></td>
        <td><span id="spnGroupType" style="display:none">Group type
            <dxe:ASPxComboBox ID="ddlgrouptype" runat="server" ClientInstanceName="ddlgrouptype" ValueType="System.String" Width="150px" OnCallback="ddlgrouptype_Callback" /></span></td>
        <td><input type="button" value="Choose..." onclick="SelectionLookup()" /></td>
    </tr>
    <tr>
        <td>Selection</td>
        <td colspan="3"><dxe:ASPxTextBox ID="txtSelectionID_hidden" runat="server" ClientInstanceName="txtSelectionID_hidden" Width="250px" /></td>
        <td colspan="4"><span id="spnSelection"></span></td>
    </tr>
</table>
<div id="divSelect" style="display:none">
    Type to search: <input type="text" id="txtSelect" autocomplete="off" onkeyup="SelectKeyUp(this, event)" />
    Picked: <span id="spnPicked"></span>
    <input type="button" value="Use selection" onclick="SelectDone()" />
    <input type="button" value="Close" onclick="Show('divSelect', false)" />
</div>
<input type="button" value="Fetch existing clients" onclick="FetchClients()" />
<input type="button" value="Saved applications" onclick="FetchForEdit()" />
<input type="button" value="Unsaved drafts" onclick="UnsavedDrafts()" />
&nbsp; <input type="button" value="&lt;" onclick="GoPage(-1)" /> <span id="spnNav"></span> <input type="button" value="&gt;" onclick="GoPage(1)" />
<input type="button" value="Filter row" onclick="GridFilter('s')" />
<input type="button" value="Clear filter" onclick="GridFilter('All')" />
<dxwgv:ASPxGridView ID="GridEntryRecord" runat="server" ClientInstanceName="GridEntryRecord" KeyFieldName="RowID" AutoGenerateColumns="False" Width="100%"
    OnCustomCallback="GridEntryRecord_CustomCallback" OnHtmlEditFormCreated="GridEntryRecord_HtmlEditFormCreated"
    OnRowDeleting="GridEntryRecord_RowDeleting" OnCommandButtonInitialize="GridEntryRecord_CommandButtonInitialize">
    <Columns>
        <dxwgv:GridViewCommandColumn VisibleIndex="0">
            <EditButton Visible="True" />
            <DeleteButton Visible="True" />
        </dxwgv:GridViewCommandColumn>
        <dxwgv:GridViewDataTextColumn FieldName="RowID" Caption="#" VisibleIndex="1" />
        <dxwgv:GridViewDataTextColumn FieldName="FormNo" Caption="Form no." VisibleIndex="2" />
        <dxwgv:GridViewDataTextColumn FieldName="ApplicatnNo" Caption="Application no." VisibleIndex="3" />
        <dxwgv:GridViewDataTextColumn FieldName="ClntID" Caption="Client id" VisibleIndex="4" />
        <dxwgv:GridViewDataTextColumn FieldName="ClntUCC" Caption="UCC" VisibleIndex="5" />
        <dxwgv:GridViewDataTextColumn FieldName="Name" Caption="Name" VisibleIndex="6" />
        <dxwgv:GridViewDataTextColumn FieldName="DOB" Caption="Date of birth" VisibleIndex="7" />
        <%-- The code lists the form's correspondence address (Adrs1) as RegisteredAddress, the permanent one (PAdrs1) as CorrespondenceAddress. --%>
        <dxwgv:GridViewDataTextColumn FieldName="RegisteredAddress" Caption="Correspondence address" VisibleIndex="8" />
        <dxwgv:GridViewDataTextColumn FieldName="CorrespondenceAddress" Caption="Permanent address" VisibleIndex="9" />
        <dxwgv:GridViewDataTextColumn FieldName="Status" Caption="Status" VisibleIndex="10" />
        <dxwgv:GridViewDataTextColumn FieldName="CreatedBy" Caption="Created by" VisibleIndex="11" />
        <dxwgv:GridViewDataTextColumn FieldName="CreateDateTime" Caption="Created on" VisibleIndex="12" />
        <dxwgv:GridViewDataTextColumn FieldName="ClientType" Caption="Client type" VisibleIndex="13" />
        <dxwgv:GridViewDataTextColumn FieldName="BindWith" Visible="False" />
    </Columns>
    <Templates>
        <EditForm>Loading the chosen entry into the form...</EditForm>
    </Templates>
    <ClientSideEvents EndCallback="function(s,e){GridEntryRecord_End(s);}" />
</dxwgv:ASPxGridView>
</fieldset>

<%-- ======================= Hidden fields ======================= --%>
<asp:HiddenField ID="Hdn_CompanyID" runat="server" />
<asp:HiddenField ID="Hdn_PageSize" runat="server" />
<asp:HiddenField ID="Hdn_PageNumber" runat="server" />
<asp:HiddenField ID="hdn_GridBindOrNotBind" runat="server" />
<asp:HiddenField ID="HiddenField_I_NI_BindIndicator" runat="server" Value="0" />
<asp:HiddenField ID="hdnApplicantNameUpdateFlag" runat="server" Value="0" />
<asp:HiddenField ID="hdnPersonalEntityDetailsUpdateFlag" runat="server" Value="0" />
<asp:HiddenField ID="hdnAddressDetailsUpdateFlag" runat="server" Value="0" />
<asp:HiddenField ID="hdnContactDetailsUpdateFlag" runat="server" Value="0" />
<asp:HiddenField ID="hdnRemarksUpdateFlag" runat="server" Value="0" />
<asp:HiddenField ID="hdnKYCVerificationUpdateFlag" runat="server" Value="0" />
<asp:HiddenField ID="hdnIdentityDetailsUpdateFlag" runat="server" Value="0" />
<asp:HiddenField ID="hdnRelatedPersonDetailsFlag" runat="server" Value="0" />
<asp:HiddenField ID="hdnControllingPersonDetailsFlag" runat="server" Value="0" />
<asp:HiddenField ID="hdnImageDetailsUpdateFlag" runat="server" Value="0" />
</form>
</body>
</html>
