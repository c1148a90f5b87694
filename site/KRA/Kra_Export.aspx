<%@ Page Language="C#" AutoEventWireup="true" Inherits="KRA_Kra_Export" %>
<%@ Register Assembly="KRA" Namespace="DevExpress.Web.ASPxEditors" TagPrefix="dxe" %>
<%@ Register Assembly="KRA" Namespace="DevExpress.Web.ASPxGridView" TagPrefix="dxwgv" %>
<%@ Register Assembly="KRA" Namespace="DevExpress.Web.ASPxCallbackPanel" TagPrefix="dxcp" %>
<%@ Register Assembly="KRA" Namespace="DevExpress.Web.ASPxPopupControl" TagPrefix="dxpc" %>
<!DOCTYPE html>
<html>
<head>
    <title>Export KYC Data For KRAs</title>
    <script type="text/javascript">
        // An element by its server ID, also inside a naming container.
        function el(id) {
            return document.getElementById(id) || document.querySelector('[id$="_' + id + '"]');
        }
        function height() {
            if (window.frameElement) window.frameElement.style.height = (document.body.scrollHeight + 20) + 'px';
        }
        function PageLoad() {
        }
        // Another user works in this menu (the lock check in Page_Load): nothing is listed.
        function message(names) {
            alert('Export is in use by: ' + names);
            el('divexport').style.display = 'none';
        }
        // Record type U lists the records (GvAuthRecord); the others list the exported batches
        // (BatchCancelGrid), as DataFetchandGridBind binds them.
        function ShowGrids(type) {
            el('divrecords').style.display = type == 'U' ? '' : 'none';
            el('divbatches').style.display = type == 'U' ? 'none' : '';
        }
        function ShowRecords() {
            var type = CmbRecordChoser.GetValue();
            ShowGrids(type);
            if (type == 'U') GvAuthRecord.PerformCallback('Show');
            else BatchCancelGrid.PerformCallback('Show');
        }
        function ExportTypeChanged(s, e) {
            cddlimtype.PerformCallback('Intermediary Role~' + s.GetValue());
        }
        function NextRecords() {
            GvAuthRecord.PerformCallback('Next');
        }
        function GvAuthRecord_EndCallback(s, e) {
            if (s.cpvalidate == 'imidnotexist') alert('The company has no KRA intermediary id.');
            if (s.cpEmpty == 'nullvalue' || s.cpEmptyoth == 'nullvalue') alert('No record found.');
            if (s.cpexportidentifier == 'open') {
                el('B_cptotaldoc').innerHTML = s.cptotaldoc;
                el('B_cpexportdoc').innerHTML = s.cpexportdoc;
                el('B_auto').innerHTML = s.cpbatchnumber;
                el('hdnbatch').value = s.cpbatchnumber;
                popup_export.Show();
            }
            height();
        }
        function ProceedExport() {
            var batch = el('chkparamucc').checked ? txtmanualbatch.GetText() : el('hdnbatch').value;
            el('hdnbatchnumber').value = batch;
            CbpSuggestdocument.PerformCallback('Export~' + batch);
        }
        // A batch number of BatchCancelGrid (Batchcancelgrid_HtmlRowCreated): confirm its cancel.
        function openpopupgrid(batch, count) {
            el('hdnbatch').value = batch;
            el('sapn_totalcancelbatch').innerHTML = 'Cancel batch ' + batch + ' of ' + count + ' record(s)?';
            el('divcancel').style.display = '';
        }
        function CancelBatch() {
            CbpSuggestdocument.PerformCallback('Cancelbatch~' + el('hdnbatch').value);
        }
        function CbpSuggestdocument_EndCallback(s, e) {
            if (s.cpbatchexist == 'Exist') alert('This batch number is already used.');
            if (s.cpmessage == 'message') alert('Nothing to export.');
            // The cancelled batch's records are back among the records to export: list those.
            if (s.cpcancelbatch == 'successfullycancel') {
                alert('Batch cancelled.');
                CmbRecordChoser.SetValue('U');
                ShowRecords();
            }
            // Download the file just written (a postback), and list what is left to export.
            if (s.cpdownload == 'downloadcomplete') {
                popup_export.Hide();
                alert('Batch ' + s.cpsuccess + ' exported.');
                el('BtnForExportEvent').click();
                GvAuthRecord.PerformCallback('Show');
            }
        }
        // The partner cell of a non-individual record (GvAuthRecord_HtmlRowCreated).
        function openpopupgridc(id) {
            gridpartner.PerformCallback(id);
        }
        function gridpartner_EndCallback(s, e) {
            if (s.cpopencontrol == 'open') PopUp_ScripAlert.Show();
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <div id="divexport">
        <table>
            <tr>
                <td>From Date</td>
                <td><dxe:ASPxDateEdit ID="dtDate" runat="server" EditFormat="Custom" EditFormatString="dd-MM-yyyy" Width="110px" /></td>
                <td>To Date</td>
                <td><dxe:ASPxDateEdit ID="dtToDate" runat="server" EditFormat="Custom" EditFormatString="dd-MM-yyyy" Width="110px" /></td>
                <td>Company</td>
                <td><dxe:ASPxComboBox ID="ddlcompanytype" runat="server" ValueType="System.String" Width="200px" /></td>
            </tr>
            <tr>
                <td>Client Type</td>
                <td>
                    <dxe:ASPxComboBox ID="ddlClientType" runat="server" ValueType="System.String" SelectedIndex="0" Width="110px">
                        <Items>
                            <dxe:ListEditItem Text="Individual" Value="I" />
                            <dxe:ListEditItem Text="Non Individual" Value="N" />
                        </Items>
                    </dxe:ASPxComboBox>
                </td>
                <td>KRA</td>
                <td>
                    <dxe:ASPxComboBox ID="ddlExportType" runat="server" ValueType="System.String" Width="110px">
                        <ClientSideEvents SelectedIndexChanged="function(s,e){ExportTypeChanged(s,e);}" />
                    </dxe:ASPxComboBox>
                </td>
                <td>Role</td>
                <td><dxe:ASPxComboBox ID="ddlimtype" runat="server" ClientInstanceName="cddlimtype" ValueType="System.String" Width="200px" OnCallback="cddlimtype_Callback" /></td>
            </tr>
            <tr>
                <td>Records</td>
                <td>
                    <dxe:ASPxComboBox ID="CmbRecordChoser" runat="server" ClientInstanceName="CmbRecordChoser" ValueType="System.String" SelectedIndex="0" Width="150px">
                        <Items>
                            <dxe:ListEditItem Text="To Export" Value="U" />
                            <dxe:ListEditItem Text="Exported Batches" Value="L" />
                            <dxe:ListEditItem Text="All Batches" Value="A" />
                        </Items>
                        <ClientSideEvents SelectedIndexChanged="function(s,e){ShowRecords();}" />
                    </dxe:ASPxComboBox>
                </td>
                <td><dxe:ASPxButton ID="BtnShow" runat="server" Text="Show" AutoPostBack="False">
                        <ClientSideEvents Click="function(s,e){ShowRecords();}" />
                    </dxe:ASPxButton></td>
                <td><dxe:ASPxButton ID="Btnupdate" runat="server" Text="Next" AutoPostBack="False">
                        <ClientSideEvents Click="function(s,e){NextRecords();}" />
                    </dxe:ASPxButton></td>
                <td colspan="2"><a href="javascript:void(0);" onclick="GvAuthRecord.PerformCallback('s');">Filter</a>
                    <a href="javascript:void(0);" onclick="GvAuthRecord.PerformCallback('All');">All Records</a></td>
            </tr>
        </table>
        <div id="divrecords">
            <%-- Cell 0 is the selection column, cell 11 the partner (GvAuthRecord_HtmlRowCreated). --%>
            <dxwgv:ASPxGridView ID="GvAuthRecord" runat="server" ClientInstanceName="GvAuthRecord" KeyFieldName="kycmain_id" AutoGenerateColumns="False" Width="100%"
                OnCustomCallback="GvAuthRecord_CustomCallback" OnHtmlRowCreated="GvAuthRecord_HtmlRowCreated" OnProcessColumnAutoFilter="GvAuthRecord_ProcessColumnAutoFilter">
                <Columns>
                    <dxwgv:GridViewCommandColumn ShowSelectCheckbox="True" VisibleIndex="0" />
                    <dxwgv:GridViewDataTextColumn FieldName="kycmain_id" Caption="ID" VisibleIndex="1" />
                    <dxwgv:GridViewDataTextColumn FieldName="FormNo" Caption="Form No" VisibleIndex="2" />
                    <dxwgv:GridViewDataTextColumn FieldName="AppliNo" Caption="Application No" VisibleIndex="3" />
                    <dxwgv:GridViewDataTextColumn FieldName="ClientName" Caption="Client Name" VisibleIndex="4" />
                    <dxwgv:GridViewDataTextColumn FieldName="PAN" Caption="PAN" VisibleIndex="5" />
                    <dxwgv:GridViewDataTextColumn FieldName="ClientType" Caption="Client Type" VisibleIndex="6" />
                    <dxwgv:GridViewDataTextColumn FieldName="Company" Caption="Company" VisibleIndex="7" />
                    <dxwgv:GridViewDataTextColumn FieldName="AuthDate" Caption="Authorized On" VisibleIndex="8" />
                    <dxwgv:GridViewDataTextColumn FieldName="batchnumber" Caption="Batch No" VisibleIndex="9" />
                    <dxwgv:GridViewDataTextColumn FieldName="ExportDate" Caption="Exported On" VisibleIndex="10" />
                    <dxwgv:GridViewDataTextColumn FieldName="partner" Caption="Partner" VisibleIndex="11" />
                </Columns>
                <SettingsPager PageSize="20" />
                <ClientSideEvents EndCallback="function(s,e){GvAuthRecord_EndCallback(s,e);}" />
            </dxwgv:ASPxGridView>
        </div>
        <div id="divbatches" style="display:none">
            <%-- Cell 0 is the detail row button, cell 1 the batch number (Batchcancelgrid_HtmlRowCreated). --%>
            <dxwgv:ASPxGridView ID="BatchCancelGrid" runat="server" ClientInstanceName="BatchCancelGrid" KeyFieldName="batchnumber" AutoGenerateColumns="False" Width="100%"
                OnCustomCallback="BatchCancelGrid_CustomCallback" OnHtmlRowCreated="Batchcancelgrid_HtmlRowCreated">
                <ClientSideEvents EndCallback="function(s,e){GvAuthRecord_EndCallback(s,e);}" />
                <Columns>
                    <dxwgv:GridViewDataTextColumn FieldName="batchnumber" Caption="Batch Number" VisibleIndex="0" />
                    <dxwgv:GridViewDataTextColumn FieldName="Counting" Caption="Records" VisibleIndex="1" />
                </Columns>
                <SettingsDetail ShowDetailRow="True" />
                <Templates>
                    <DetailRow>
                        <dxwgv:ASPxGridView ID="DetailGrid" runat="server" Width="100%" OnInit="DetailGrid_Init" />
                    </DetailRow>
                </Templates>
            </dxwgv:ASPxGridView>
        </div>
        <dxcp:ASPxCallbackPanel ID="CbpSuggestdocument" runat="server" ClientInstanceName="CbpSuggestdocument" OnCallback="CbpSuggestdocument_Callback">
            <div id="divcancel" style="display:none">
                <span id="sapn_totalcancelbatch" runat="server"></span>
                <dxe:ASPxButton ID="btnyes" runat="server" Text="Yes" AutoPostBack="False">
                    <ClientSideEvents Click="function(s,e){CancelBatch();}" />
                </dxe:ASPxButton>
                <dxe:ASPxButton ID="btnno" runat="server" Text="No" AutoPostBack="False">
                    <ClientSideEvents Click="function(s,e){el('divcancel').style.display='none';}" />
                </dxe:ASPxButton>
            </div>
            <ClientSideEvents EndCallback="function(s,e){CbpSuggestdocument_EndCallback(s,e);}" />
        </dxcp:ASPxCallbackPanel>
        </div>
        <dxpc:ASPxPopupControl ID="popup_export" runat="server" ClientInstanceName="popup_export" HeaderText="Export" Width="400px" Height="200px"
            Modal="True">
            <ContentCollection>
                <dxpc:PopupControlContentControl ID="PopupControlContentControl" runat="server">
                    <p>Records listed: <b id="B_cptotaldoc" runat="server"></b></p>
                    <p>Records selected: <b id="B_cpexportdoc" runat="server"></b></p>
                    <p>Batch number: <b id="B_auto" runat="server"></b></p>
                    <p><asp:CheckBox ID="chkparamucc" runat="server" Text="Batch number by hand" />
                        <dxe:ASPxTextBox ID="txtmanualbatch" runat="server" ClientInstanceName="txtmanualbatch" Width="100px" /></p>
                    <dxe:ASPxButton ID="btnproceed" runat="server" Text="Export" AutoPostBack="False">
                        <ClientSideEvents Click="function(s,e){ProceedExport();}" />
                    </dxe:ASPxButton>
                    <dxe:ASPxButton ID="btncancelpopup" runat="server" Text="Cancel" AutoPostBack="False">
                        <ClientSideEvents Click="function(s,e){popup_export.Hide();}" />
                    </dxe:ASPxButton>
                </dxpc:PopupControlContentControl>
            </ContentCollection>
        </dxpc:ASPxPopupControl>
        <dxpc:ASPxPopupControl ID="PopUp_ScripAlert" runat="server" ClientInstanceName="PopUp_ScripAlert" HeaderText="Related Persons" Width="700px" Height="300px"
            Modal="True">
            <ContentCollection>
                <dxpc:PopupControlContentControl ID="PopupControlContentControl1" runat="server">
                    <dxwgv:ASPxGridView ID="gridpartner" runat="server" ClientInstanceName="gridpartner" Width="100%"
                        OnCustomCallback="gridpartner_CustomCallback">
                        <ClientSideEvents EndCallback="function(s,e){gridpartner_EndCallback(s,e);}" />
                    </dxwgv:ASPxGridView>
                </dxpc:PopupControlContentControl>
            </ContentCollection>
        </dxpc:ASPxPopupControl>
        <asp:HiddenField ID="hdnbatch" runat="server" />
        <asp:HiddenField ID="hdnbatchnumber" runat="server" />
        <asp:HiddenField ID="hdnexcel" runat="server" />
        <asp:HiddenField ID="hdngridbindornot" runat="server" />
        <div style="display:none">
            <asp:Button ID="BtnForExportEvent" runat="server" Text="Download" OnClick="cmbExport_SelectedIndexChanged" />
            <asp:Button ID="BtnForExportEvent1" runat="server" Text="Export" OnClick="cmbExport1_SelectedIndexChanged" />
        </div>
    </form>
</body>
</html>
