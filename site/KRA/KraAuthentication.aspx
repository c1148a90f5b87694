<%@ Page Language="C#" AutoEventWireup="true" Inherits="Kra_KraAuthentication" %>
<%@ Register Assembly="KRA" Namespace="DevExpress.Web.ASPxEditors" TagPrefix="dxe" %>
<%@ Register Assembly="KRA" Namespace="DevExpress.Web.ASPxGridView" TagPrefix="dxwgv" %>
<%@ Register Assembly="KRA" Namespace="DevExpress.Web.ASPxPopupControl" TagPrefix="dxpc" %>
<!DOCTYPE html>
<html>
<head>
    <title>KYC Authorization</title>
    <script type="text/javascript">
        // Fits the frame that holds this page (the larger program opens its pages in a frame).
        function height() {
            if (window.frameElement) window.frameElement.style.height = (document.body.scrollHeight + 20) + 'px';
        }
        function PageLoad() {
        }
        // Show, the record type and the filter links all call the grid back; the page code reads
        // the first part of the parameter.
        function ShowRecords() {
            GvAuthRecord.PerformCallback('Show');
        }
        function RecordTypeChanged(s, e) {
            GvAuthRecord.PerformCallback(s.GetValue());
        }
        function UpdateRecords() {
            if (GvAuthRecord.GetSelectedRowCount() == 0) {
                alert('Select at least one record to authorize.');
                return;
            }
            GvAuthRecord.PerformCallback('Update');
        }
        function GvAuthRecord_EndCallback(s, e) {
            if (s.cpEmpty == 'nullvalue') {
                alert('No pending record found for this date range.');
            }
            else if (s.cpEmptyoth == 'nullvalue') {
                alert('No record found for this date range and record type.');
            }
            if (s.cpmsgshow != null && s.cpmsgshow != '') {
                alert(s.cpmsgshow);
                // The message comes instead of the rows: list them again to show the approvals,
                // with the approved rows no longer selected.
                s.UnselectRows();
                GvAuthRecord.PerformCallback('Show');
            }
            height();
        }
        // A click on the Documents cell (the last one: <no>_<company>_<profile>) opens the document viewer
        // of that application: its submitted draft and its document records.
        function OpenDocuments(e) {
            var td = e.htmlEvent.target.closest('td'), name = td ? td.textContent.trim() : '';
            if (!td || td != td.parentNode.lastElementChild || name == '') return;
            window.open('ImageViewer.aspx?parentF=../KRA/KRADoc/KRA_' + encodeURIComponent(name) + '_Saved&docF=KRADocRecords_'
                + encodeURIComponent(name) + '&appFor=Customer/Client');
        }
        // The partner cell of a non-individual record (GvAuthRecord_HtmlRowCreated).
        function openpopupgrid(id) {
            gridpartner.PerformCallback(id);
        }
        function gridpartner_EndCallback(s, e) {
            if (s.cpopencontrol == 'open') PopUp_ScripAlert.Show();
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <table>
            <tr>
                <td>From Date</td>
                <td><dxe:ASPxDateEdit ID="dtDate" runat="server" EditFormat="Custom" EditFormatString="dd-MM-yyyy" Width="110px" /></td>
                <td>To Date</td>
                <td><dxe:ASPxDateEdit ID="dtToDate" runat="server" EditFormat="Custom" EditFormatString="dd-MM-yyyy" Width="110px" /></td>
                <td>Records</td>
                <td>
                    <dxe:ASPxComboBox ID="CmbRecordChoser" runat="server" ValueType="System.String" SelectedIndex="0" Width="150px">
                        <Items>
                            <dxe:ListEditItem Text="Pending" Value="L" />
                            <dxe:ListEditItem Text="Authorized" Value="U" />
                            <dxe:ListEditItem Text="All" Value="A" />
                        </Items>
                        <ClientSideEvents SelectedIndexChanged="function(s,e){RecordTypeChanged(s,e);}" />
                    </dxe:ASPxComboBox>
                </td>
                <td><dxe:ASPxButton ID="BtnShow" runat="server" Text="Show" AutoPostBack="False">
                        <ClientSideEvents Click="function(s,e){ShowRecords();}" />
                    </dxe:ASPxButton></td>
                <td><dxe:ASPxButton ID="Btnupdate" runat="server" Text="Authorize" AutoPostBack="False">
                        <ClientSideEvents Click="function(s,e){UpdateRecords();}" />
                    </dxe:ASPxButton></td>
                <td><a href="javascript:void(0);" onclick="GvAuthRecord.PerformCallback('s');">Filter</a>
                    <a href="javascript:void(0);" onclick="GvAuthRecord.PerformCallback('All');">All Records</a></td>
            </tr>
        </table>
        <%-- Cell 0 is the selection column, cell 7 the status, cell 10 the partner (GvAuthRecord_HtmlRowCreated). --%>
        <dxwgv:ASPxGridView ID="GvAuthRecord" runat="server" ClientInstanceName="GvAuthRecord" KeyFieldName="kycmain_id" AutoGenerateColumns="False" Width="100%"
            OnCustomCallback="GvAuthRecord_CustomCallback" OnHtmlRowCreated="GvAuthRecord_HtmlRowCreated">
            <Columns>
                <dxwgv:GridViewCommandColumn ShowSelectCheckbox="True" VisibleIndex="0" />
                <dxwgv:GridViewDataTextColumn FieldName="kycmain_id" Caption="ID" VisibleIndex="1" />
                <dxwgv:GridViewDataTextColumn FieldName="FormNo" Caption="Form No" VisibleIndex="2" />
                <dxwgv:GridViewDataTextColumn FieldName="AppliNo" Caption="Application No" VisibleIndex="3" />
                <dxwgv:GridViewDataTextColumn FieldName="ClientName" Caption="Client Name" VisibleIndex="4" />
                <dxwgv:GridViewDataTextColumn FieldName="PAN" Caption="PAN" VisibleIndex="5" />
                <dxwgv:GridViewDataTextColumn FieldName="ClientType" Caption="Client Type" VisibleIndex="6" />
                <dxwgv:GridViewDataTextColumn FieldName="Status" Caption="Status" VisibleIndex="7" />
                <dxwgv:GridViewDataTextColumn FieldName="Pending" Caption="Pending" VisibleIndex="8" />
                <dxwgv:GridViewDataTextColumn FieldName="AuthorizedBy" Caption="Authorized By" VisibleIndex="9" />
                <dxwgv:GridViewDataTextColumn FieldName="partner" Caption="Partner" VisibleIndex="10" />
                <dxwgv:GridViewDataTextColumn FieldName="DocFile" Caption="Documents (click)" VisibleIndex="11" />
            </Columns>
            <SettingsPager PageSize="20" />
            <ClientSideEvents EndCallback="function(s,e){GvAuthRecord_EndCallback(s,e);}" RowClick="function(s,e){OpenDocuments(e);}" />
        </dxwgv:ASPxGridView>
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
    </form>
</body>
</html>
