namespace DocumentRouter
{
    public partial class _Default
    {
        protected GenericControls.ReportPane ReportPane1;
        protected GenericControls.SendToPane SendToPane1;
        protected GenericControls.LocationPane LocationPane1;
        protected GenericControls.SearchPane SearchPane1;
        protected GenericControls.ProfilePane ProfilePane1;
        protected System.Web.UI.HtmlControls.HtmlForm DefaultForm;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected Telerik.Web.UI.RadWindowManager RadWindowManager1;
        protected Telerik.Web.UI.RadFormDecorator RadFormDecorator1;
        protected Telerik.Web.UI.RadAjaxPanel RadAjaxPanel1;
        protected System.Web.UI.WebControls.Image Image1;
        protected System.Web.UI.WebControls.Label lblHeader;
        protected System.Web.UI.WebControls.Label lblError;
        protected System.Web.UI.WebControls.Button btnTabReport;
        protected System.Web.UI.WebControls.Button btnTabSearch;
        protected System.Web.UI.WebControls.Button btnTabAdd;
        protected System.Web.UI.WebControls.ImageButton btnSettings;
        protected System.Web.UI.WebControls.ImageButton btnActionReport;
        protected System.Web.UI.WebControls.ImageButton btnLogOut;
        protected System.Web.UI.WebControls.ImageButton btnHelp;
        protected System.Web.UI.WebControls.Image waitImg;
        protected System.Web.UI.WebControls.Button btnTabSendTo;
        protected System.Web.UI.WebControls.Button btnTabLocation;
        protected System.Web.UI.WebControls.Button btnTabProfile;
        protected System.Web.UI.HtmlControls.HtmlGenericControl subFrame;
        protected System.Web.UI.HtmlControls.HtmlGenericControl ContentFrame;
        protected System.Web.UI.WebControls.ImageButton btnSend;
        protected System.Web.UI.WebControls.ImageButton btnStore;
        protected System.Web.UI.WebControls.ImageButton btnPublish;
        protected System.Web.UI.WebControls.ImageButton btnSave;
    }
}
