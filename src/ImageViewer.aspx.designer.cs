public partial class Kra_KraAuthentication_ImageViewer
{
    protected global::DevExpress.Web.ASPxCallbackPanel.ASPxCallbackPanel CbpSuggestdocument;
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
