<%@ Page Language="C#" AutoEventWireup="true" Inherits="KRA_KraCreateTradinAcc" %>
<%@ Register Assembly="KRA" Namespace="DevExpress.Web.ASPxEditors" TagPrefix="dxe" %>
<%@ Register Assembly="KRA" Namespace="DevExpress.Web.ASPxGridView" TagPrefix="dxwgv" %>
<%@ Register Assembly="KRA" Namespace="DevExpress.Web.ASPxCallbackPanel" TagPrefix="dxcp" %>
<!DOCTYPE html>
<html>
<head>
    <title>Create Trading Accounts</title>
    <script type="text/javascript">
        function el(id) {
            return document.getElementById(id) || document.querySelector('[id$="_' + id + '"]');
        }
        function height() {
            if (window.frameElement) window.frameElement.style.height = (document.body.scrollHeight + 20) + 'px';
        }
        function PageLoad() {
        }
        // The GS_UCCPATTERN setting is missing (Page_Load): nothing can be listed.
        function callpage() {
            el('divaccounts').style.display = 'none';
            el('divnopattern').style.display = '';
        }
        var lastCommand = '';
        // hdnstore is "next" once the selected rows are shown with their UCC, empty for the list.
        function GridCommand(cmd) {
            lastCommand = cmd;
            // The list commands (buttons and the record chooser's L/U/A) leave the Next view.
            if (cmd == 'Show' || cmd == 'back' || cmd == 'L' || cmd == 'U' || cmd == 'A') el('hdnstore').value = '';
            GvAuthRecord.PerformCallback(cmd);
        }
        function GvAuthRecord_EndCallback(s, e) {
            if (lastCommand == 'Next') el('hdnstore').value = 'next';
            if (lastCommand == 'create') el('hdnstore').value = '';
            lastCommand = '';
            if (s.cpEmpty == 'nullvalue') alert('No pending record found.');
            else if (s.cpEmptyoth == 'nullvalue') alert('No record found.');
            height();
        }
        // The first cell in Manual mode (GvAuthRecord_HtmlRowCreated): a UCC typed by hand.
        function openpopupgrid(id) {
            el('hdnkycid').value = id;
            el('divucc').style.display = '';
            CbpSuggestdocument.PerformCallback('Systemucc~' + id);
        }
        function SaveUcc() {
            CbpSuggestdocument.PerformCallback('Generated~' + el('txtucc').value + '~' + el('hdnkycid').value);
        }
        function CbpSuggestdocument_EndCallback(s, e) {
            if (s.cpSystemucc != null) {
                el('divucc').style.display = '';
                el('txtucc').value = s.cpSystemucc.split('~')[1];
            }
            if (s.cpGenerated != null) {
                var r = s.cpGenerated.split('~');
                if (r[0] == 'Succ') {
                    alert(r[1]);
                    el('divucc').style.display = 'none';
                    GridCommand(el('hdnstore').value == 'next' ? 'Next' : 'Show');
                }
                else {
                    alert(r[0] + ': ' + r[1]);
                }
            }
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <div id="divaccounts">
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
                        <ClientSideEvents SelectedIndexChanged="function(s,e){GridCommand(s.GetValue());}" />
                    </dxe:ASPxComboBox>
                </td>
                <td>
                    <input type="button" value="Show" onclick="GridCommand('Show');" />
                    <input type="button" value="Next" onclick="GridCommand('Next');" />
                    <input type="button" value="Back" onclick="GridCommand('back');" />
                    <input type="button" value="Create" onclick="GridCommand('create');" />
                    <a href="javascript:void(0);" onclick="GridCommand('s');">Filter</a>
                    <a href="javascript:void(0);" onclick="GridCommand('All');">All Records</a>
                </td>
            </tr>
        </table>
        <%-- Columns 0 and 1: the one of Auto and the one of Manual (Page code hides the other); column 2 the
             selection; column 6 is relabelled UCC and 8 to 12 are hidden after Next. --%>
        <dxwgv:ASPxGridView ID="GvAuthRecord" runat="server" ClientInstanceName="GvAuthRecord" KeyFieldName="kycmain_id" AutoGenerateColumns="False" Width="100%"
            OnCustomCallback="GvAuthRecord_CustomCallback" OnHtmlRowCreated="GvAuthRecord_HtmlRowCreated">
            <Columns>
                <dxwgv:GridViewDataTextColumn FieldName="SystemUCC" Caption="System UCC" VisibleIndex="0" />
                <dxwgv:GridViewDataTextColumn FieldName="ManualUCC" Caption="Enter UCC" VisibleIndex="1" />
                <dxwgv:GridViewCommandColumn ShowSelectCheckbox="True" VisibleIndex="2" />
                <dxwgv:GridViewDataTextColumn FieldName="kycmain_id" Caption="ID" VisibleIndex="3" />
                <dxwgv:GridViewDataTextColumn FieldName="FormNo" Caption="Form No" VisibleIndex="4" />
                <dxwgv:GridViewDataTextColumn FieldName="ClientName" Caption="Client Name" VisibleIndex="5" />
                <dxwgv:GridViewDataTextColumn FieldName="ClientCode" Caption="Client Code" VisibleIndex="6" />
                <dxwgv:GridViewDataTextColumn FieldName="PAN" Caption="PAN" VisibleIndex="7" />
                <dxwgv:GridViewDataTextColumn FieldName="ClientType" Caption="Client Type" VisibleIndex="8" />
                <dxwgv:GridViewDataTextColumn FieldName="Branch" Caption="Branch" VisibleIndex="9" />
                <dxwgv:GridViewDataTextColumn FieldName="Company" Caption="Company" VisibleIndex="10" />
                <dxwgv:GridViewDataTextColumn FieldName="AuthDate" Caption="Authorized On" VisibleIndex="11" />
                <dxwgv:GridViewDataTextColumn FieldName="partner" Caption="Partner" VisibleIndex="12" />
            </Columns>
            <SettingsPager PageSize="20" />
            <ClientSideEvents EndCallback="function(s,e){GvAuthRecord_EndCallback(s,e);}" />
        </dxwgv:ASPxGridView>
        <dxcp:ASPxCallbackPanel ID="CbpSuggestdocument" runat="server" ClientInstanceName="CbpSuggestdocument" OnCallback="CbpSuggestdocument_Callback">
            <ClientSideEvents EndCallback="function(s,e){CbpSuggestdocument_EndCallback(s,e);}" />
        </dxcp:ASPxCallbackPanel>
        <div id="divucc" style="display:none">
            UCC <input type="text" id="txtucc" maxlength="20" />
            <input type="hidden" id="hdnkycid" />
            <input type="button" value="Save UCC" onclick="SaveUcc();" />
            <input type="button" value="Close" onclick="el('divucc').style.display='none';" />
        </div>
        </div>
        <div id="divnopattern" style="display:none;color:Red">The UCC pattern (GS_UCCPATTERN) is not set up: trading accounts cannot be created.</div>
        <asp:HiddenField ID="hdnstore" runat="server" />
    </form>
</body>
</html>
