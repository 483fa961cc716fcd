/*
 * A user control for choosing a location: a database drop-down followed by up to five folder
 * drop-downs, each listing the children of the choice before it, under a header button that
 * collapses the pane. All drop-downs are built in OnInit through CtrlBuilder and kept in
 * m_aControls in display order, with index 0 as the database list. Changing the database posts
 * back and fills the first folder list. Folder lists call the client-side updateFolder instead,
 * and UpdateCombos rebuilds them from posted values. GetSelectedDatabase and GetSelectedItemID
 * read the result, and the collapsed state lives in session per control ID.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BusinessLogicLibrary;
using Alchemy;
using Telerik.Web.UI;
using DocumentRouter;


namespace GenericControls
{
    public partial class LocationPane : System.Web.UI.UserControl
    {
        protected Label lblDatabase;
        protected DropDownList m_dpDatabase;
        protected Table tbHeader;
        protected Table tbContent;
        /// <summary>
        /// One database list plus five folder levels. This also bounds the IDs to dpLocation0
        /// through dpLocation5, which combo_Location reads back as a single digit.
        /// </summary>
        private int nMaxCombos = 6;
        private string _ImgBtnSRC = "~/images/button_up_down.png";
        /// <summary>
        /// Holds CtrlBuilder objects, not the drop-downs themselves; their control property gives
        /// the DropDownList.
        /// </summary>
        protected ArrayList m_aControls = new System.Collections.ArrayList();

        #region Page Events
        /// <summary>
        /// Controls are built before base.OnInit so they exist in time for view state, posted
        /// values and the SelectedIndexChanged handler on postback.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            _InitControls();
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {

        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The database list is filled only on first load; on postbacks its items come back
            // from view state.
            dpDatabase.Attributes.Add("onchange", "javascript:ShowWait();");
            if (!Page.IsPostBack)
            {
                AddDatabases();
            }
        }
        #endregion Page Events

        #region Create controls functions
        #region Create header
        private void _InitHeader()
        {
            ImageButton imgBtn = new ImageButton();
            imgBtn.ImageUrl = _ImgBtnSRC;
            imgBtn.Click += new ImageClickEventHandler(imgBtn_Click);

            // The underlined L in the caption and the Alt+L tooltip match the AccessKey "L" given
            // to the database list.
            PaneBuilder.CreateHeader(ref tbHeader, "<u>L</u>okatie", "Alt+L", ref imgBtn);
        }
        #endregion Create Header

        #region Create content
        private void _InitContent()
        {
            tbContent.CssClass = "PaneContent";
            tbContent.Width = new Unit("100%");
            
            // Each drop-down gets its own borderless table inside a row of tbContent. Row IDs are
            // "Location" plus the index and drop-down IDs are "dpLocation" plus the index. Index 0
            // is captioned Databases, the others Folder 1 to Folder 5.
            for (int ictrl = 0; ictrl < nMaxCombos; ictrl++)
            {

                Table tbldp = new Table();
                tbldp.ID = "tbldpLocation" + ictrl;
                tbldp.CssClass = "PaneContent";
                tbldp.Width = new Unit("100%");
                tbldp.BorderWidth = new Unit(0);
                tbldp.CellSpacing = 0;

                TableRow tr1 = new TableRow();
                tr1.ID = "Location" + ictrl.ToString();

                tbContent.Rows.Add(tr1);

                TableCell td = new TableCell();

                tr1.Cells.Add(td);

                td.Controls.Add(tbldp);

                string caption = "";
                if (ictrl == 0)
                {
                    caption = "Databases";
                }
                else
                {
                    caption = "Folder " + ictrl.ToString();
                }

                CtrlBuilder ctrl = new CtrlBuilder(caption, "dpLocation" + ictrl, CtrlTypeEnum.CtrlCombo, ref tbldp, true, caption, Page); ;
                DropDownList dpLocation = (DropDownList)ctrl.control;

                if (ictrl == 0)
                {
                    // Only the database list posts back; its handler loads the folders of the
                    // chosen database into dpLocation1.
                    dpLocation.SelectedIndexChanged += new EventHandler(combo_Location);
                    dpDatabase = dpLocation;
                    dpLocation.AutoPostBack = true;
                    dpLocation.Attributes.Add("onchange", "javascript:ShowWait();");
                    dpLocation.AccessKey = "L";
                }
                else
                {
                    // The client call gets the index of the next list, so dpLocation2 calls
                    // updateFolder(3, value).
                    dpLocation.Attributes.Add("onchange", "javascript:updateFolder(" + string.Format("{0}", ictrl + 1) + ", this.value);");
                }

                m_aControls.Add(ctrl);
            }
            PaneBuilder.AddEmptyRow(ref tbContent);
        }
        #endregion Create Content
        public void _InitControls()
        {
            _InitHeader();
            _InitContent();
        }
        #endregion Create controls functions

        public DropDownList dpDatabase
        {
            get { return m_dpDatabase; }
            set { m_dpDatabase = value; }
        }

        #region Public functions
        /// <summary>
        /// Returns false while the content is collapsed, even if a database is chosen.
        /// </summary>
        public bool IsLocationSelected()
        {
            if (!tbContent.Visible)
                return false;
            string Path = GetSelectedDatabase();
            return (Path != "");
        }

        /// <summary>
        /// Entries are keyed by title. A database is skipped when its title can't be read or the
        /// user lacks permission (checked with '&amp;' in the title replaced by '_'). Of two
        /// databases with the same title, only the first one's path is kept. Titles are sorted and
        /// added after a blank first item, and the blank item is selected. Any exception leaves the
        /// list as filled so far.
        /// </summary>
        public void AddDatabases()
        {
            try
            {
                AlchemyClient alc = BLSA_SessionManager.GetAlchemy(Page);
                string[] databases = new string[] { };

                
                alc.GetCurrentDatabases(ref databases);

                if (m_aControls.Count == 0)
                {
                    return;
                }
                DropDownList dpDatabase = (DropDownList)((CtrlBuilder)m_aControls[0]).control;

                dpDatabase.Items.Add(new ListItem("", ""));

                Hashtable htDatabase = new Hashtable();  //Store based on Database title
                ArrayList TitleList = new ArrayList();

                string DatabaseTitle;
                string AlchemyPath;

                foreach(string sDatabase in databases)
                {
                    DatabaseTitle = "";
                    if (alc != null && alc.GetDatabaseTitle(sDatabase, ref DatabaseTitle) && BLDM_DocumentManager.HasUserDatabasePermission(Page, DatabaseTitle.Replace("&","_")))
                    {
                       AlchemyPath = sDatabase;
                       // The item value is the path as converted by PathToAlchemyPath, which is
                       // what GetSelectedDatabase later returns.
                       alc.PathToAlchemyPath(ref AlchemyPath);
                        if(!htDatabase.Contains(DatabaseTitle))
                        {
                            TitleList.Add(DatabaseTitle);
                            htDatabase.Add(DatabaseTitle, new ListItem(DatabaseTitle, AlchemyPath));
                        }
                    }
                }
                TitleList.Sort();

                foreach(string sTitle in TitleList)
                {
                    try
                    {
                        ListItem li = (ListItem)htDatabase[sTitle];
                        if (dpDatabase.Items.FindByText(sTitle) == null)
                        {
                            dpDatabase.Items.Add(li);
                        }
                    }
                    catch(Exception) { }
                }
                dpDatabase.SelectedIndex = 0;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the selected value of the first list, or "" for the blank item or when no lists
        /// were built.
        /// </summary>
        public string GetSelectedDatabase()
        {
            string Path = "";
            if (m_aControls.Count == 0)
            {
                return Path;
            }
            DropDownList dpDatabase = (DropDownList)((CtrlBuilder)m_aControls[0]).control;
            Path = dpDatabase.SelectedValue;
            return Path;
        }

        /// <summary>
        /// Walks the lists in order and stops at the first missing, hidden or unselected one ("" or
        /// the "-1" blank). The database list contributes 0 and each folder list its item ID, so
        /// the deepest choice wins. A database plus Folder 1 "17" with Folder 2 blank gives 17, a
        /// database alone gives 0, and nothing chosen gives -1. A non-numeric folder value throws
        /// from Convert.ToInt32.
        /// </summary>
        public int GetSelectedItemID()
        {
            int nItemID = -1; int nCount = 0;
            foreach (CtrlBuilder cb in m_aControls)
            {
                DropDownList dp = (DropDownList)cb.control;
                if (dp == null)
                {
                    return nItemID;
                }
                if (!dp.Visible)
                {
                    return nItemID;
                }
                string sItemID = dp.SelectedValue;
                if (sItemID == "" || sItemID == "-1")
                {
                    return nItemID;
                }
                if (nCount == 0)
                {
                    nItemID = 0;
                }
                else
                {
                    nItemID = Convert.ToInt32(sItemID);
                }
                ++nCount;
                
            }
            return nItemID;
        }

        /// <summary>
        /// The session key includes this control's ID, so several panes on one page keep separate
        /// states.
        /// </summary>
        public void Maximize(bool bBig)
        {
            string sSessionID = "ShowBig" + this.ID.ToString();
            Page.Session[sSessionID] = bBig;
            tbContent.Visible = bBig;
        }

        #endregion Public functions

        #region Control events
        private void imgBtn_Click(object sender, ImageClickEventArgs e)
        {
            // With nothing stored, the pane counts as shown, so the first click collapses it; the
            // value is flipped before Maximize saves it.
            bool bShow = true;
            string sSessionID = "ShowBig" + this.ID.ToString();
            if (Page.Session[sSessionID]!=null)
            {
                bShow = Boolean.Parse(Page.Session[sSessionID].ToString());
            }
            bShow = !bShow;                 //Invert is needed !!
            Maximize(bShow);
        }
        #endregion Control events

        #region Control events
        private void combo_Location(object sender, EventArgs e)
        {
            string sDatabase = GetSelectedDatabase();
            // The chosen database is also kept in session under AuDbDestPath.
            Page.Session["AuDbDestPath"] = sDatabase;
            int nSelecetdFolder = 0;
            DropDownList combo_Location = (DropDownList)sender;
            // "dpLocation" is ten characters, so this takes the single digit after it. For
            // dpLocation0 the folder stays 0, and dpLocation1 receives the children of item 0.
            string cnt = combo_Location.ID.Substring(10, 1);
            int ictrl = Convert.ToInt32(cnt);

            if(combo_Location.ID != "dpLocation0")
                nSelecetdFolder = Convert.ToInt32(combo_Location.SelectedValue);
                                            
            FillChildFolders(Page, sDatabase, nSelecetdFolder, ictrl + 1);
        }
        #endregion Control events

        #region Private functions
        /// <summary>
        /// Finds the list at nControlIndex by ID and refills it. When there are children, a "-1"
        /// blank item comes first and is selected; when there are none, the list is left empty. An
        /// index past the last list finds no control and changes nothing.
        /// </summary>
        private void FillChildFolders(System.Web.UI.Page page, string sPath, int nItem, int nControlIndex)
        {
            ArrayList aItems = new ArrayList();
            AlchemyClient alc = BLSA_SessionManager.GetAlchemy(page);
            alc.GetChildFolders(sPath, nItem, ref aItems);
            Control cLocation = this.FindControl("dpLocation" + nControlIndex.ToString());
            if (cLocation != null)
            {
                DropDownList dp = (DropDownList)cLocation;
                dp.Items.Clear();
                if (aItems.Count > 0)
                {
                    dp.Items.Add(new ListItem("", "-1"));
                    foreach (object oItem in aItems)
                    {
                        AuItem item = (AuItem)oItem;
                        dp.Items.Add(new ListItem(item.Title, item.ItemId.ToString()));
                    }
                    dp.SelectedIndex = 0;
                }
            }
        }
        /// <summary>
        /// Reads a list's raw form value from the request, keyed by the fixed prefix LocationPane1,
        /// IdSeparator and the list's ID. Returns "" when the field was not posted or the index is
        /// out of range.
        /// </summary>
        private string GetPostedLocation(int nControlIndex)
        {
            try
            {
                Control cLocation = ((CtrlBuilder)m_aControls[nControlIndex]).control;
                string sLocation = "LocationPane1" + IdSeparator + cLocation.ID;
                if (Page.Request[sLocation] != null)
                    return Page.Request[sLocation];
                return "";
            }
            catch
            {
                return "";
            }
        }
        #endregion Private functions

        #region Internal functions
        /// <summary>
        /// Restores the folder lists from the posted values. If a database is chosen, Folder 1
        /// posted nothing and it already has items, the lists keep what view state restored.
        /// Otherwise each list is handled in order: "-1" leaves it untouched, no value empties it,
        /// and a real value is selected and its children loaded into the next list. Example: posted
        /// 17 and 42 select 17, fill dpLocation2, then select 42 there and fill dpLocation3.
        /// </summary>
        internal void UpdateCombos(System.Web.UI.Page page)
        {
            try
            {
                if (m_aControls.Count == 0)
                {
                    return;
                }
                string sDatabase = GetSelectedDatabase();
                try
                {
                    if (!string.IsNullOrEmpty(sDatabase) && GetPostedLocation(1) == "")
                    {
                        DropDownList combo_Location = (DropDownList)((CtrlBuilder)m_aControls[1]).control;
                        if (combo_Location.Items.Count != 0)
                        {
                            return;
                        }
                    }
                }
                catch { }
                for (int ictrl=1; ictrl<m_aControls.Count; ictrl++)
                {
                    DropDownList dpLocation = (DropDownList)((CtrlBuilder)m_aControls[ictrl]).control;
                    string sItem = GetPostedLocation(ictrl);
                    if (sItem == "-1")
                    {
                        continue;
                    }
                    if (string.IsNullOrEmpty(sItem))
                    {
                        dpLocation.Items.Clear();
                        continue;
                    }
                    else
                    {
                        try
                        {
                            // Setting a value the list does not hold throws; the catch moves on to
                            // the next list and leaves this one unchanged.
                            dpLocation.SelectedValue = sItem;
                            FillChildFolders(Page, sDatabase, Int32.Parse(sItem), ictrl + 1);
                        }
                        catch { }

                    }
                }
            }
            catch { }
        }



        #endregion Internal functions




    }
}
