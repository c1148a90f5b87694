public partial class Kra_KraAuthentication_ImageViewer
{
    protected global::DevExpress.Web.ASPxCallbackPanel.ASPxCallbackPanel CbpSuggestdocument;
}
