/*
 * Server-side part of a recipient picker pane. On first load the source list is filled from the
 * session table SendTo, sorted by name. Client-side script functions wired in _InitHeader move
 * items into the destination list and keep the hidden SelectedMail field in step. The server reads
 * the chosen recipients only from that hidden field, through GetCurrentName and GetCurrentEmail. A
 * header image button toggles the content table, and imgBtn_Click and Maximize share the expanded
 * state in session under ShowBig plus the control ID.
 */
namespace GenericControls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using DocumentRouter;
    using BusinessLogicLibrary;
    using System.Data;


    public class SendToPane : System.Web.UI.UserControl
    {
        protected Table tbHeader;
        protected Table tbContent;
        protected Label lblSendTo;
        protected ListBox ListMail2;
        protected Label lblEmail;
        protected TextBox textMail;
        protected HtmlInputHidden SelectedMail;
        protected HtmlInputImage btnTo;
        protected HtmlInputImage btnDelete;
        protected ListBox ListMailTo;

        private string _ImgBtnSRC = @"~/images/button_up_down.png";


        protected override void OnInit(EventArgs e)
        {
            // Header and content are set up during Init, before base.OnInit raises the Init event.
            this._InitControls();
            this.InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
        }

        public void ResetMail()
        {
            textMail.Text = "";
        }

        public string GetCurrentName()
        {
            return SelectedMail.Value;
        }

        public string GetCurrentEmail()
        {
            string value = GetCurrentName();
            // An empty field returns an empty string without splitting.
            if (value == "")
                return "";
            string emails = "";
            //into array
            string[] VEmail = value.Split(';');
            for (int i = 0; i < VEmail.Length; i++ )
            {
                if (VEmail[i] != null)
                {
                    if (VEmail[i].Trim() == "")
                        VEmail[i] = null;
                    else
                    {
                        for (int j = i+1; j < VEmail.Length; j++ )
                        {
                            if (VEmail[j] != null)
                            {
                                if (VEmail[j].Trim().ToLower() == VEmail[i].Trim().ToLower())
                                    VEmail[j] = null;
                            }
                        }
                    }
                }
            }

            foreach (string sDtl in VEmail)
            {
                if (sDtl != null)
                {
                    string sMail = sDtl.Trim();
                    if (emails == "")
                        emails = sMail;
                    else
                        emails = emails + "; " + sMail;
                }
            }            

            return emails;
        }

        public void Maximize(bool bBig)
        {
            // The key includes the control ID, so several panes on one page keep separate states.
            string stKey = "ShowBig" + this.ID.ToString();
            Page.Session[stKey] = bBig;
            tbContent.Visible = bBig;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Filling the list only on the first request keeps postbacks from adding the rows a
            // second time.
            if (!Page.IsPostBack)
            {
                InitCbSendTo();
            }
        }

        private void InitCbSendTo()
        {
            DataTable tbl = BusinessLogicLibrary.BLSA_SessionManager.GetTable(this.Page, "SendTo");
            foreach (DataRow row in tbl.Select("", "Name"))
            {
                // Item text shows the Name column while the item value holds the E-mail column.
                ListMail2.Items.Add(new ListItem(row["Name"].ToString(), row["E-mail"].ToString()));
            }
        }

        private void _InitHeader()
        {
            ImageButton imgBtn = new ImageButton();
            imgBtn.ImageUrl = _ImgBtnSRC;
            imgBtn.Click += new ImageClickEventHandler(imgBtn_Click);
            DocumentRouter.PaneBuilder.CreateHeader(ref tbHeader, "<u>G</u>eadresseerde", "Alt+G", ref imgBtn);

            // One call, taking the IDs of the source list, quick entry box, destination list and
            // hidden field, serves both the source list double-click and the To button.
            string browserSide = "javascript:AddItem ('{0}', '{1}', '{2}', '{3}')";
            string sFunction = string.Format(browserSide,
                                     ListMail2.ClientID, //Source List
                                     textMail.ClientID,   //Quick Buffer
                                     ListMailTo.ClientID, //Destination List
                                     SelectedMail.ClientID); //Hidden field that will get updated upon link click

            ListMail2.Attributes.Add("OnDblClick", sFunction);
            ListMail2.AccessKey = "G";
            ListMailTo.Attributes.Add("onfocus", "OnSelectFocus('divNames', '" + ListMailTo.ClientID + "');");
            ListMailTo.Attributes.Add("OnDblClick",
                                      "javascript:DeleteListItem('" + ListMailTo.ClientID + "', '" +
                                      SelectedMail.ClientID + "');");

            // Returning false stops the image input from submitting the form, so adding a
            // recipient stays on the client.
            btnTo.Attributes.Add("onclick", sFunction + "; return false;");
            btnDelete.Attributes.Add("OnClick",
                                     "javascript:DeleteListItem('" + ListMailTo.ClientID + "', '" +
                                     SelectedMail.ClientID + "'); return false;");

            // The block is registered under a fixed key and the page type, so it is emitted once
            // per page. InitList calls RebuildList with the hidden field and destination list IDs.
            this.Page.ClientScript.RegisterClientScriptBlock(this.Page.GetType(), "myRebuildList", "<script language=\"javascript\">\n" +
                                                          "function InitList()\n" +
                                                          "{\n" +
                                                          " RebuildList('" + SelectedMail.ClientID + "', '" + ListMailTo.ClientID + "');\n" +
                                                          "}\n" +
                                                          "</script>");
        }


        private void _InitContent()
        {
            tbContent.CssClass = "PaneContent";
            tbContent.Width = new Unit("100%");
        }

        public void _InitControls()
        {
            _InitHeader();
            _InitContent();
        }

        private void imgBtn_Click(object sender, ImageClickEventArgs e)
        {
            // With no stored state the pane counts as expanded, so the first click collapses it.
            // For example, a stored true becomes false and hides the content table.
            bool bBig = true;
            string stKey = "ShowBig" + this.ID.ToString();
            if (Page.Session[stKey] != null)
            {
                bBig = bool.Parse(Page.Session[stKey].ToString());
            }
            bBig = !bBig;
            Maximize(bBig);
        }

        private void btnSend_Click(object sender, ImageClickEventArgs e)
        {
        }
    }
}
