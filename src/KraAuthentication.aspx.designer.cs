public partial class Kra_KraAuthentication
{
    protected global::DevExpress.Web.ASPxEditors.ASPxDateEdit dtDate;
    protected global::DevExpress.Web.ASPxEditors.ASPxDateEdit dtToDate;
    protected global::DevExpress.Web.ASPxEditors.ASPxButton BtnShow;
    protected global::DevExpress.Web.ASPxEditors.ASPxButton Btnupdate;
    protected global::DevExpress.Web.ASPxEditors.ASPxComboBox CmbRecordChoser;
    protected global::DevExpress.Web.ASPxGridView.ASPxGridView GvAuthRecord;
    protected global::DevExpress.Web.ASPxGridView.ASPxGridView gridpartner;
    protected global::DevExpress.Web.ASPxPopupControl.ASPxPopupControl PopUp_ScripAlert;
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
