public partial class KRA_Kra_Export
{
    protected DevExpress.Web.ASPxEditors.ASPxDateEdit dtDate;
    protected DevExpress.Web.ASPxEditors.ASPxDateEdit dtToDate;
    protected DevExpress.Web.ASPxEditors.ASPxComboBox ddlcompanytype;
    protected DevExpress.Web.ASPxEditors.ASPxComboBox ddlClientType;
    protected DevExpress.Web.ASPxEditors.ASPxComboBox ddlExportType;
    protected DevExpress.Web.ASPxEditors.ASPxComboBox ddlimtype;
    protected DevExpress.Web.ASPxEditors.ASPxButton BtnShow;
    protected DevExpress.Web.ASPxEditors.ASPxButton Btnupdate;
    protected DevExpress.Web.ASPxEditors.ASPxComboBox CmbRecordChoser;
    protected DevExpress.Web.ASPxGridView.ASPxGridView GvAuthRecord;
    protected DevExpress.Web.ASPxGridView.ASPxGridView BatchCancelGrid;
    protected System.Web.UI.HtmlControls.HtmlGenericControl B_cptotaldoc;
    protected System.Web.UI.HtmlControls.HtmlGenericControl B_cpexportdoc;
    protected System.Web.UI.HtmlControls.HtmlGenericControl B_auto;
    protected System.Web.UI.WebControls.CheckBox chkparamucc;
    protected DevExpress.Web.ASPxEditors.ASPxTextBox txtmanualbatch;
    protected DevExpress.Web.ASPxEditors.ASPxButton btnproceed;
    protected DevExpress.Web.ASPxEditors.ASPxButton btncancelpopup;
    protected System.Web.UI.HtmlControls.HtmlGenericControl sapn_totalcancelbatch;
    protected DevExpress.Web.ASPxEditors.ASPxButton btnyes;
    protected DevExpress.Web.ASPxEditors.ASPxButton btnno;
    protected DevExpress.Web.ASPxCallbackPanel.ASPxCallbackPanel CbpSuggestdocument;
    protected DevExpress.Web.ASPxPopupControl.PopupControlContentControl PopupControlContentControl;
    protected DevExpress.Web.ASPxPopupControl.ASPxPopupControl popup_export;
    protected DevExpress.Web.ASPxGridView.ASPxGridView gridpartner;
    protected DevExpress.Web.ASPxPopupControl.PopupControlContentControl PopupControlContentControl1;
    protected DevExpress.Web.ASPxPopupControl.ASPxPopupControl PopUp_ScripAlert;
    protected System.Web.UI.WebControls.HiddenField hdnbatch;
    protected System.Web.UI.WebControls.HiddenField hdnbatchnumber;
    protected System.Web.UI.WebControls.HiddenField hdnexcel;
    protected System.Web.UI.WebControls.HiddenField hdngridbindornot;
    protected System.Web.UI.WebControls.Button BtnForExportEvent;
    protected System.Web.UI.WebControls.Button BtnForExportEvent1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
}
