<%@ Page Language="C#" AutoEventWireup="true" Inherits="Kra_KraAuthentication_ImageViewer" %>
<%@ Register Assembly="KRA" Namespace="DevExpress.Web.ASPxCallbackPanel" TagPrefix="dxcp" %>
<!DOCTYPE html>
<html>
<head>
    <title>Documents</title>
    <script type="text/javascript">
        function SignOff() {
            window.location = '../SignIn/Login.aspx';
        }
        var imageCount = 0;
        // A stored name or path as text in the markup built below.
        function esc(s) {
            return s.replace(/&/g, '&amp;').replace(/</g, '&lt;').replace(/"/g, '&quot;');
        }
        // The application's images (Page_Load): sources and type names "~"-separated, "No Image" for
        // a missing file, "none" when there is nothing; the KRA status "1" verified, "0" not, with
        // the images marked wrong in reason ("img1$img3").
        function imageanchorset(sources, names, krastatus, reason) {
            var div = document.getElementById('divimages');
            div.innerHTML = '';
            imageCount = 0;
            if (sources == 'none') {
                div.innerHTML = 'No Image';
                return;
            }
            var src = sources.split('~');
            var nm = names.split('~');
            var marked = '$' + reason + '$';
            for (var i = 0; i < src.length; i++) {
                var id = 'img' + (i + 1);
                var box = document.createElement('div');
                box.style.display = 'inline-block';
                box.style.margin = '6px';
                box.style.verticalAlign = 'top';
                var html = '<div>' + esc(nm[i] || '') + '</div>';
                if (src[i] == 'No Image') html += '<div style="width:200px;height:150px;border:1px solid #999">No Image</div>';
                else html += '<a href="../KRA/KRADOC/' + esc(src[i]) + '" target="_blank"><img src="../KRA/KRADOC/' + esc(src[i]) + '" style="width:200px;height:150px;border:1px solid #999" /></a>';
                html += '<div><label><input type="checkbox" id="' + id + '"' + (marked.indexOf('$' + id + '$') >= 0 ? ' checked="checked"' : '') + ' /> Wrong</label></div>';
                box.innerHTML = html;
                div.appendChild(box);
                imageCount++;
            }
            var st = document.getElementById('spanstatus');
            if (krastatus == '1') st.innerHTML = 'Verified';
            else if (krastatus == '0') st.innerHTML = 'Not verified: ' + esc(reason.split('$').join(', '));
            else st.innerHTML = 'Not checked yet';
        }
        // Opens the page again for the documents of the client or of its contact persons (appFor).
        function ShowFor(appFor) {
            window.location.search = window.location.search.replace(/([?&]appFor=)[^&]*/, '$1' + encodeURIComponent(appFor));
        }
        function MarkedImages() {
            var m = [];
            for (var i = 1; i <= imageCount; i++) {
                if (document.getElementById('img' + i).checked) m.push('img' + i);
            }
            return m;
        }
        function Verify() {
            var m = MarkedImages();
            CbpSuggestdocument.PerformCallback('openpopup~' + m.length + '~' + m.join('$'));
        }
        function CbpSuggestdocument_EndCallback(s, e) {
            if (s.cptotaldoc != null) {
                if (confirm('Documents: ' + s.cptotaldoc + ', verified: ' + s.cpverifieddoc + '. Save the verification?'))
                    CbpSuggestdocument.PerformCallback('proceed~' + s.cpverifieddoc + '~' + s.cptotaldoc);
            }
            if (s.cpupdatedoc == 'close') alert('Verification saved.');
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <div><a href="javascript:ShowFor('Customer/Client');">Client documents</a> | <a href="javascript:ShowFor('ContactPerson');">Contact person documents</a></div>
        <div>Status: <span id="spanstatus"></span></div>
        <div id="divimages"></div>
        <input type="button" value="Verify" onclick="Verify();" />
        <dxcp:ASPxCallbackPanel ID="CbpSuggestdocument" runat="server" ClientInstanceName="CbpSuggestdocument" OnCallback="CbpSuggestdocument_Callback">
            <ClientSideEvents EndCallback="function(s,e){CbpSuggestdocument_EndCallback(s,e);}" />
        </dxcp:ASPxCallbackPanel>
    </form>
</body>
</html>
