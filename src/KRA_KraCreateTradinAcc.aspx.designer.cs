public partial class KRA_KraCreateTradinAcc
{
    protected global::DevExpress.Web.ASPxEditors.ASPxDateEdit dtDate;
    protected global::DevExpress.Web.ASPxEditors.ASPxDateEdit dtToDate;
    protected global::DevExpress.Web.ASPxEditors.ASPxComboBox CmbRecordChoser;
    protected global::DevExpress.Web.ASPxGridView.ASPxGridView GvAuthRecord;
    protected global::DevExpress.Web.ASPxCallbackPanel.ASPxCallbackPanel CbpSuggestdocument;
    protected global::System.Web.UI.WebControls.HiddenField hdnstore;
}
