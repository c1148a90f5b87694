<%@ Page Language="C#" AutoEventWireup="true" Inherits="Kra_KraDoc_Imagedelete" %>
<%@ Register Assembly="KRA" Namespace="DevExpress.Web.ASPxEditors" TagPrefix="dxe" %>
<%@ Register Assembly="KRA" Namespace="DevExpress.Web.ASPxCallbackPanel" TagPrefix="dxcp" %>
<%@ Register Assembly="KRA" Namespace="DevExpress.Web.ASPxPopupControl" TagPrefix="dxpc" %>
<!DOCTYPE html>
<html>
<head>
    <title>Delete Documents</title>
    <script type="text/javascript">
        function Page_Load() {
        }
        function SignOff() {
            window.location = '../SignIn/Login.aspx';
        }
        function el(id) {
            return document.getElementById(id) || document.querySelector('[id$="_' + id + '"]');
        }
        var imageCount = 0;
        // A stored name or path as text in the markup built below.
        function esc(s) {
            return s.replace(/&/g, '&amp;').replace(/</g, '&lt;').replace(/"/g, '&quot;');
        }
        // The application's images (Page_Load): paths and type names "~"-separated, "No Image" for a
        // missing file, "none" when there is nothing. Image n is marked invalid by check box "imgn".
        function imageanchorset(paths, names) {
            var div = document.getElementById('divimages');
            div.innerHTML = '';
            imageCount = 0;
            if (paths == 'none') {
                div.innerHTML = 'No Image';
                return;
            }
            var src = paths.split('~');
            var nm = names.split('~');
            for (var i = 0; i < src.length; i++) {
                var id = 'img' + (i + 1);
                var box = document.createElement('div');
                box.style.display = 'inline-block';
                box.style.margin = '6px';
                box.style.verticalAlign = 'top';
                var html = '<div>' + esc(nm[i] || '') + '</div>';
                if (src[i] == 'No Image') html += '<div style="width:200px;height:150px;border:1px solid #999">No Image</div>';
                else html += '<img src="../KRA/KRADOC/' + esc(src[i]) + '" style="width:200px;height:150px;border:1px solid #999" />';
                html += '<div><label><input type="checkbox" id="' + id + '" /> Invalid</label></div>';
                box.innerHTML = html;
                div.appendChild(box);
                imageCount++;
            }
        }
        function MarkedImages() {
            var m = [];
            for (var i = 1; i <= imageCount; i++) {
                if (document.getElementById('img' + i).checked) m.push('img' + i);
            }
            return m;
        }
        function DeleteMarked() {
            var m = MarkedImages();
            if (m.length == 0) {
                alert('Mark the invalid documents first.');
                return;
            }
            CbpSuggestdocument.PerformCallback('openpopup~' + m.length + '~' + m.join('$'));
        }
        function ClearMarks() {
            for (var i = 1; i <= imageCount; i++) document.getElementById('img' + i).checked = false;
        }
        function Proceed() {
            var q = /[?&]docF=([^&]*)/.exec(window.location.search);
            CbpSuggestdocument.PerformCallback('proceed~' + (q ? decodeURIComponent(q[1]) : '') + '~' + MarkedImages().join('$'));
        }
        function CbpSuggestdocument_EndCallback(s, e) {
            if (s.cptotaldoc != null) {
                el('B_cptotaldoc').innerHTML = s.cptotaldoc;
                el('B_cpverifieddoc').innerHTML = s.cpverifieddoc;
                PopUp_ScripAlert.Show();
            }
            if (s.cpupdatedoc == 'close') {
                PopUp_ScripAlert.Hide();
                alert('The marked documents are deleted.');
                window.location.reload();
            }
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <div id="divimages"></div>
        <dxe:ASPxButton ID="btnok" runat="server" Text="Delete Marked" AutoPostBack="False">
            <ClientSideEvents Click="function(s,e){DeleteMarked();}" />
        </dxe:ASPxButton>
        <dxe:ASPxButton ID="btncancel" runat="server" Text="Clear Marks" AutoPostBack="False">
            <ClientSideEvents Click="function(s,e){ClearMarks();}" />
        </dxe:ASPxButton>
        <dxcp:ASPxCallbackPanel ID="CbpSuggestdocument" runat="server" ClientInstanceName="CbpSuggestdocument" OnCallback="CbpSuggestdocument_Callback">
            <ClientSideEvents EndCallback="function(s,e){CbpSuggestdocument_EndCallback(s,e);}" />
        </dxcp:ASPxCallbackPanel>
        <dxpc:ASPxPopupControl ID="PopUp_ScripAlert" runat="server" ClientInstanceName="PopUp_ScripAlert" HeaderText="Delete Documents" Width="350px" Height="150px"
            Modal="True">
            <ContentCollection>
                <dxpc:PopupControlContentControl runat="server">
                    <p>Documents: <b id="B_cptotaldoc" runat="server"></b></p>
                    <p>Marked invalid: <b id="B_cpverifieddoc" runat="server"></b></p>
                    <dxe:ASPxButton ID="btnproceed" runat="server" Text="Delete" AutoPostBack="False">
                        <ClientSideEvents Click="function(s,e){Proceed();}" />
                    </dxe:ASPxButton>
                    <dxe:ASPxButton ID="btncancelpopup" runat="server" Text="Cancel" AutoPostBack="False">
                        <ClientSideEvents Click="function(s,e){PopUp_ScripAlert.Hide();}" />
                    </dxe:ASPxButton>
                </dxpc:PopupControlContentControl>
            </ContentCollection>
        </dxpc:ASPxPopupControl>
    </form>
</body>
</html>
