/*
 * Builds a collapsible pane that shows the profile fields of an archive item as generated input
 * controls and writes edited values back. The mode (Profile or Move) is kept in session, and
 * GetDatabasePath uses it to choose the source or the destination database path. That path drives
 * every later step. In OnInit one control per database field is created into m_aControls, in the
 * order given by the ProfileOrder table. The profile combo then decides, through ProfileField rows
 * matched on profile name and lowercase database file name, which of those controls are shown,
 * relabelled or made read-only. ValidateData, StoreData and GetProfileValuesXML then walk the same
 * m_aControls list. When the previous-values checkbox is visible and checked, StoreData saves
 * every control's value in session, and DisplayData uses those values to fill fields that are
 * empty on the next item.
 */
namespace GenericControls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Web.Security;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Xml;
    using Telerik.Web.UI;
    using System.Data;
    using Alchemy;
    using BusinessLogicLibrary;
    using DocumentRouter;

	public class ProfilePane : System.Web.UI.UserControl
	{
        protected Table tbHeader;
        protected Table tbContent;

        /// <summary>
        /// Set through HideCheckBox; the header and _InitContent only show the previous-values
        /// checkbox when this is false.
        /// </summary>
        private bool bHideCheckBox = false;
        /// <summary>
        /// Filled from the app setting UsePreviousProfileValue in _InitHeader; stays false when
        /// that setting is missing or not a boolean.
        /// </summary>
        private bool bUsePreviousValue = false;

        public bool HideCheckBox
        {
            set { bHideCheckBox = value; }
            get { return bHideCheckBox; }
        }

        /// <summary>
        /// Holds one CtrlBuilder per displayed database field, excluding the profile name field and
        /// full-text fields; _InitContent clears and rebuilds it, and the profile combo is never in
        /// it.
        /// </summary>
        protected ArrayList m_aControls = new ArrayList();
        public enum eMode { Unknown, Move, Profile };

        /// <summary>
        /// Stays Unknown until the Mode setter or LoadSession assigns it; while Unknown,
        /// GetDatabasePath returns "" and the pane hides everything.
        /// </summary>
        private eMode m_Mode = eMode.Unknown;

        public eMode Mode
        {
            get
            {
                return m_Mode;
            }
            // Order matters here: the mode goes to session first so later requests restore it in
            // OnInit. Refresh then rebuilds the field controls for the new path before the combo
            // is filled and visibility is applied. The item values shown are always read from
            // AuDbSourcePath, even in Move mode, where the fields and lookups come from the
            // destination database.
            set
            {
                m_Mode = value;
                BLSA_SessionManager.SetString(this.Page, "ProfileMode", m_Mode.ToString());
                Refresh();
                string sPath = GetDatabasePath(this.Page);
                // Without a database path ProfileChanged only hides the combo and all field
                // controls.
                if (sPath.Equals(""))
                {
                    ProfileChanged();
                    return;
                }
                FillProfileCombo(sPath);
                ProfileChanged();
                FillLookUpTables(sPath);
                if ((m_Mode == eMode.Profile) || (m_Mode == eMode.Move))
                {
                    string sAuDbPath = BLSA_SessionManager.GetString(this.Page, "AuDbSourcePath");
                    string sNoticeId = BLSA_SessionManager.GetString(this.Page, "AuDbSourceItem");
                    // Both session values must be present; the item id is expected to be numeric
                    // text for Convert.ToInt32.
                    if ((sAuDbPath == "") || (sNoticeId == ""))
                        return;
                    DisplayData(sAuDbPath, Convert.ToInt32(sNoticeId));
                }
            }
        }

        #region Declarations
        /// <summary>
        /// Image for the header button whose click toggles the content table through imgBtn_Click.
        /// </summary>
        string _ImgBtnSRC = "~/images/button_up_down.png";
        /// <summary>
        /// Name of the archive field that stores the profile name. _InitContent resolves it once,
        /// from the Archive setting for the database path or else the app setting ProfileField. An
        /// empty value means the profile is never read from or written to an item.
        /// GetCurrentProfile and ProfileChanged declare locals of the same name that hide this
        /// field.
        /// </summary>
        private string sProfile = "";
        #endregion

        protected override void OnInit(EventArgs e)
        {
            // The mode must be restored before the controls are built, because the database path
            // and checkbox visibility depend on it. Creating the dynamic controls in OnInit lets
            // ASP.NET restore their view state and posted values on postback.
            LoadSession();
            _InitControls();
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Reads back the string written by the Mode setter; a missing or unrecognised value leaves
        /// the current mode as it is.
        /// </summary>
        private void LoadSession()
        {
            string sMode = BLSA_SessionManager.GetString(this.Page, "ProfileMode");
            if (sMode == null)
                return;
            switch (sMode)
			{
                case "Profile":
						m_Mode = eMode.Profile;
						break;
                case "Move":
						m_Mode = eMode.Move;
						break;
			}
        }

        #region Web Form Designer generated code
        private void InitializeComponent()
        {    
        }
        #endregion

        /// <summary>
        /// The previous visibility is read before the base value changes. Only a hidden-to-shown
        /// transition re-runs ProfileChanged, so field visibility is recomputed whenever the pane
        /// reappears. The base getter also reports false while a parent is hidden.
        /// </summary>
        public override bool Visible
        {
            set {
                bool isVisible = Visible;
                base.Visible = value;
                if (isVisible==false)
                {
                    if (value == true)
                        ProfileChanged();
                }
            }
            get { return base.Visible;}
        }

        
        /// <summary>
        /// On a postback while the pane is hidden, the previous-values checkbox is reset from the
        /// app setting UsePreviousProfileValueChecked. A missing or non-boolean setting fails
        /// bool.Parse, and the catch stores "False" so the setting exists afterwards.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
		{
            if (IsPostBack && !this.Visible)
            {
                CheckBox cbx = (CheckBox)this.FindControl("chkSaveUnknownProfileValues");
                if (cbx != null)
                {
                    bool bChecked = false;
                    try
                    {
                        bChecked = bool.Parse(BLSA_SessionManager.GetAppSetting(this.Page, "UsePreviousProfileValueChecked"));
                    }
                    catch
                    {
                        BLSA_SessionManager.SetAppSetting(this.Page, "UsePreviousProfileValueChecked", bChecked.ToString());
                    }
                    cbx.Checked = bChecked;
                }
            }
		}

        /// <summary>
        /// Builds the header row with the toggle button and the previous-values checkbox.
        /// </summary>
        private void _InitHeader()
        {
            //ImageButton to maximize pane
            ImageButton imgBtn = new ImageButton();
            imgBtn.ImageUrl = _ImgBtnSRC;
            imgBtn.Click += new ImageClickEventHandler(imgBtn_Click);

            try
            {
                bUsePreviousValue = bool.Parse(BLSA_SessionManager.GetAppSetting(this.Page, "UsePreviousProfileValue"));
            }
            catch
            {
                BLSA_SessionManager.SetAppSetting(this.Page, "UsePreviousProfileValue", bUsePreviousValue.ToString());
            }
            //CheckBox to use/ignore values of previous notice
            CheckBox cbx = new CheckBox();
            // Fixed ID: Page_Load, _InitContent and GetUsePreviousValueCheck all find the checkbox
            // by this name.
            cbx.ID = "chkSaveUnknownProfileValues";
            cbx.ToolTip = "Veldwaarden onthouden voor de lege velden van het volgende document";
            cbx.Text = "";
            cbx.Visible = !bHideCheckBox && bUsePreviousValue;
            cbx.EnableViewState = true;
            cbx.AutoPostBack = false;

            PaneBuilder.CreateHeaderWithCheckBox(ref tbHeader, "<u>P</u>rofiel", "Alt+P", ref imgBtn, ref cbx);
        }
        /// <summary>
        /// Rebuilds the content table: the profile combo first, then one row per field, then an
        /// empty row. Rows and m_aControls are cleared first so a Refresh does not add duplicates.
        /// AddProfileFields calls ProfileChanged at its end, so visibility is applied once the rows
        /// exist.
        /// </summary>
        private void _InitContent()
        {
            CheckBox cbx = (CheckBox)this.FindControl("chkSaveUnknownProfileValues");
            if (cbx != null)
            {
                // Visibility is applied again here so a Refresh picks up a changed HideCheckBox or
                // mode, and the checkbox is shown only in Move mode.
                cbx.Visible = !bHideCheckBox && bUsePreviousValue;
                if (m_Mode != eMode.Move)
                    cbx.Visible = false;   // No need to use/ignore for ProfilePane
            }

            // sProfile is resolved only while it is empty, so the first non-empty result is kept
            // for later refreshes.
            if (sProfile == "")
            {
                string sPath = GetDatabasePath(this.Page);
                if (sPath != "")
                    sProfile = BLSA_SessionManager.GetSetting(this.Page, "Archive", "auDBPath = '" + sPath + "'", "", "ProfileNameField");
            }
            if (sProfile == "")
                sProfile = BLSA_SessionManager.GetAppSetting(this.Page, "ProfileField");
            tbContent.Rows.Clear();
            m_aControls.Clear();
            tbContent.CssClass = "PaneContent";
            tbContent.Width = new Unit("100%");
            // The profile combo posts back on change and goes to ProfileChanged(object,
            // EventArgs); it is stored in m_dpProfile, not in m_aControls.
            CtrlBuilder ctrl = new CtrlBuilder("Profiel", "dpProfile", CtrlTypeEnum.CtrlCombo, ref tbContent, true, "Profiel", this.Page);
            m_dpProfile = ctrl;
            this.dpProfile().SelectedIndexChanged += new EventHandler(this.ProfileChanged);
            this.dpProfile().AutoPostBack = true;
            this.dpProfile().EnableViewState = true;
            this.dpProfile().AccessKey = "P";
            AddProfileFields();
            PaneBuilder.AddEmptyRow(ref tbContent);
            
        }
        private void _InitControls()
        {
            _InitHeader();
            _InitContent();
        }

        /// <summary>
        /// Creates the control for one database field, with its type chosen from the field's
        /// DataType and optional order row; drOrder is null for fields not listed in ProfileOrder.
        /// </summary>
        private void AddProfileControl(DataRow drField, DataRow drOrder)
        {
            string sField = drField["FieldName"].ToString();
            // The profile name field is edited through the profile combo, so it gets no control of
            // its own.
            if (sField == sProfile)
                return;
            string sID = sField;
            string sLookup = "";  // property LookUpTable
            bool bIsCheckMark = false;
            string sCheckTrue = "";
            string sCheckFalse = "";

            CtrlTypeEnum ctrlType = CtrlTypeEnum.CtrlText;
            // Data types not listed here keep the plain text control.
            switch (drField["DataType"].ToString())
            {
                case "auDataDate":
                    ctrlType = CtrlTypeEnum.CtrlDate;
                    break;
                case "auDataFloat":
                    ctrlType = CtrlTypeEnum.CtrlFloat;
                    break;
                case "auDataLong":
                    ctrlType = CtrlTypeEnum.CtrlInteger;
                    break;
                case "auDataInteger":
                    ctrlType = CtrlTypeEnum.CtrlInteger;
                    break;
                case "auDataTimestamp":
                    ctrlType = CtrlTypeEnum.CtrlDateTime;
                    break;
                case "auDataText":
                    ctrlType = CtrlTypeEnum.CtrlText;
                    // Only text fields read a lookup name and checkbox settings from the order
                    // row.
                    if (drOrder != null)
                    {
                        sLookup = drOrder["Lookup"].ToString();
                        bIsCheckMark = drOrder["IsCheckBox"].ToString().ToLower() == "true";
                        if (bIsCheckMark)
                        {
                            sCheckTrue = drOrder["CheckBoxTrue"].ToString();
                            sCheckFalse = drOrder["CheckBoxFalse"].ToString();
                        }
                    }
                    break;
            }


            bool bHighLight = false;
            switch (drField["FieldType"].ToString())
            {
                case "auFieldTitle":
                    bHighLight = true;
                    break;
                case "auFieldUserDefined":
                    bHighLight = true;
                    break;
                // Full-text fields get no control at all.
                case "auFieldFullText":
                    return;
            }

            // An archive lookup table replaces the order row's lookup when that lookup is empty or
            // the archive table is strict. The "#" prefix marks it as an archive lookup for
            // FillLookUpTables, and it also cancels any checkbox setting.
            if (!drField["LookupTable"].ToString().Equals(""))
            {
                if (string.IsNullOrEmpty(sLookup) || (drField["LookupTableStrict"].ToString().ToLower() == "true"))
                {
                    sLookup = "#" + drField["LookupTable"].ToString();
                    bIsCheckMark = false;
                }
            }
            if (!string.IsNullOrEmpty(sLookup))
                ctrlType = CtrlTypeEnum.CtrlComboRad;
            // A checkbox wins over a non-archive lookup and clears it. For example, a text field
            // whose order row has IsCheckBox "true" and Lookup "L", and no archive table, briefly
            // becomes a combo and then a CtrlCheckBox with an empty lookup. With an archive table
            // "T" that is strict, it stays a CtrlComboRad with lookup "#T".
            if (sLookup.StartsWith("#") || bIsCheckMark == false)
                bIsCheckMark = false;
            else
            {
                ctrlType = CtrlTypeEnum.CtrlCheckBox;
                sLookup = "";
            }

            // Spaces become underscores, so field "Doc Type" gets the ID "ProfileDoc_Type".
            string ctlID = "Profile" + sField.Replace(" ", "_");
            CtrlBuilder ctrl = new CtrlBuilder(sField, ctlID, ctrlType, ref tbContent, bHighLight, sID, this.Page);
            ctrl.LookUpTable = sLookup;
            if (bIsCheckMark)
            {
                ctrl.CheckTrue = sCheckTrue;
                ctrl.CheckFalse = sCheckFalse;
            }
            m_aControls.Add(ctrl);           
        }


        public DropDownList dpProfile()
        {
            // Valid only after _InitContent has created m_dpProfile.
            return (DropDownList)m_dpProfile.control;
        }

        /// <summary>
        /// Besides rebuilding the controls, the remembered profile in session is cleared so
        /// GetCurrentProfile cannot fall back to a choice made for the previous database.
        /// </summary>
        public void Refresh()
        {
            this._InitContent();
            if (Session["SelectedProfile"] != null)
            {
                Session["SelectedProfile"] = null;
            }
        }

        /// <summary>
        /// Returns without adding controls or calling ProfileChanged when there is no path or the
        /// field names cannot be read.
        /// </summary>
        public void AddProfileFields()
		{
            string sPath = GetDatabasePath(this.Page);
            if (sPath == "")
                return;
            DataTable pDataTable = null;
            AlchemyClient a = BLSA_SessionManager.GetAlchemy(this.Page);
            if (!a.GetFieldNames(sPath, ref pDataTable))
                return;
            DataTable dtOrder = BLSA_SessionManager.GetTable(this.Page, "ProfileOrder");
            // ProfileOrder rows for this database file, sorted by their Order column.
            DataRow[] drOrder = dtOrder.Select("auDBFile = '" + GetAuDbFile(sPath) + "'", "Order");
            foreach (DataRow drO in drOrder)
            {
                DataRow[] drFields = pDataTable.Select("FieldName = '" + drO["FieldName"].ToString() + "'");
                // A field is placed only when exactly one database field matches. It is then
                // removed so the second loop adds only the fields not listed, in the order
                // GetFieldNames returned them.
                if (drFields.Length==1)
                {
                    AddProfileControl(drFields[0], drO);
                    pDataTable.Rows.Remove(drFields[0]);
                }
            }
            foreach (DataRow dr in pDataTable.Rows)
            {
                AddProfileControl(dr, null);
            }

            ProfileChanged();
        }

        /// <summary>
        /// Loads an item and copies its profile name and field values into the controls.
        /// </summary>
        public void DisplayData(string sPath, int nItemID)
        {
            AlchemyClient a = BLSA_SessionManager.GetAlchemy(this.Page);
            AltaLix.Item obj = a.GetItemByDatabaseAndID(sPath, nItemID);
            if (obj == null)
                return;
            if ( !sProfile.Equals( "" ) )
            {
                System.String pSName;
                pSName = a.GetFieldValue(ref obj, sProfile);
                try
                {
                    // Setting SelectedValue to a name not in the combo throws; the catch keeps the
                    // current selection.
                    if ( pSName != "" )
                        this.dpProfile().SelectedValue = pSName;
                }
                catch { }
            }
            if (m_aControls.Count > 0)
            {
                DataTable pDataTable = null;
                a.GetFieldNames(sPath, ref pDataTable);
                bool bUsePrevInput = GetUsePreviousValueCheck();

                foreach (object o in m_aControls)
                {
                    CtrlBuilder ctrl = (CtrlBuilder)o;
                    // For fields present in the database, the item value is used and previous
                    // values only fill it when it is empty. For fields the database lacks,
                    // previous values are the only source.
                    if (pDataTable.Select("FieldName = '" + ctrl.FieldName + "'").Length > 0)
                    {
                        ctrl.Value = a.GetFieldValue(ref obj, ctrl.FieldName);
                        if (bUsePrevInput && String.IsNullOrEmpty( ctrl.Value ))
                        {
                            Hashtable ht = (Hashtable)this.Page.Session["PreviousProfileValues"];
                            if (ht != null)
                            {
                                if (ht[ctrl.FieldName] != null)
                                    ctrl.Value = ht[ctrl.FieldName].ToString();
                            }
                        }
                    }
                    else
                    {
                        if (bUsePrevInput)
                        {
                            Hashtable ht = (Hashtable)this.Page.Session["PreviousProfileValues"];
                            if (ht != null)
                            {
                                if (ht[ctrl.FieldName] != null)
                                    ctrl.Value = ht[ctrl.FieldName].ToString();
                            }
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Returns true only when the app setting UsePreviousProfileValue is true and the checkbox
        /// exists, is checked and is visible. Because _InitContent hides the checkbox outside Move
        /// mode, the result there is false.
        /// </summary>
        private Boolean GetUsePreviousValueCheck()
        {
            bool bOk = false;
            try {bOk = bool.Parse(BLSA_SessionManager.GetAppSetting(this.Page, "UsePreviousProfileValue"));}
            catch{ BLSA_SessionManager.SetAppSetting(this.Page, "UsePreviousProfileValue", bOk.ToString()); }

            if (bOk)
            {
                CheckBox cbx = (CheckBox)this.FindControl("chkSaveUnknownProfileValues");
                if (cbx != null)
                {
                    bOk = cbx.Checked && cbx.Visible;
                }
                else
                {
                    bOk = false;
                }
            }
            return bOk;
        }


        /// <summary>
        /// Fails with a message in sError when no profile is selected or at the first control that
        /// breaks its ProfileField rule. Controls without a matching row are not checked.
        /// </summary>
        public bool ValidateData(ref string sError)
		{
            string sPath = GetDatabasePath(this.Page);
            string sFile = GetAuDbFile(sPath);
            string sProfileName= GetCurrentProfile();
            if (sProfileName == "")
            {
                sError = "Error Geen profile geselecteerd";
                return false;
            }

            DataTable pProfileFields = BLSA_SessionManager.GetTable(Page, "ProfileField");

            foreach (object o in m_aControls)
            {
                CtrlBuilder cntr = (CtrlBuilder)o;
                string sFieldName = cntr.FieldName;
                string sSearch = string.Format("Profile = '{0}' AND auDBFile = '{1}' AND FieldName = '{2}'", sProfileName, sFile, sFieldName);
                DataRow[] drProfile = pProfileFields.Select(sSearch);
                if (drProfile.Length > 0)
                {
                    bool bMandatory = true;
                    // A missing or non-boolean Mandatory column leaves the field mandatory.
                    try { bMandatory = bool.Parse(drProfile[0]["Mandatory"].ToString()); }
                    catch { }
                    if (bMandatory)
                    {
                        if (cntr.Value == "")
                        {
                            sError = string.Format("Fout: Profielveld '{0}' is niet ingevuld.", cntr.FieldName);
                            return false;
                        }
                    }
                    string sRegEx = "";
                    try { sRegEx = drProfile[0]["RegEx"].ToString(); }
                    catch { }
                    if (!string.IsNullOrEmpty(sRegEx))
                    {
                        // The pattern is applied even to empty values of optional fields, so a
                        // pattern that rejects "" makes the field required.
                        if (!Regex.IsMatch(cntr.Value, sRegEx))
                        {
                            string sRegExMessage = "";
                            try { sRegExMessage = drProfile[0]["RegExMessage"].ToString(); }
                            catch (Exception) { }
                            if (string.IsNullOrEmpty(sRegExMessage))
                            {
                                // A custom RegExMessage may contain {0}, which is replaced by the
                                // field name.
                                sRegExMessage = "Fout: Profielveld '{0}' voldoet niet opgegeven formaat.";
                            }
                            sError = string.Format(sRegExMessage, cntr.FieldName);
                            return false;
                        }
                    }
                }
            }
           return true;
		}


        /// <summary>
        /// Writes the profile name and every changed visible, editable field to the item, and
        /// reports each change in changedFields as name, old value and new value. The first failed
        /// write stops the loop and returns false, and the error text comes from the AlchemyClient.
        /// </summary>
        public bool StoreData(string sAuDbPath, int iItemId, out IList<LogField> changedFields, ref string sError)
        {
            changedFields = new List<LogField>();
            AlchemyClient a = BLSA_SessionManager.GetAlchemy(this.Page);

            AltaLix.Item pItem = a.GetItemByDatabaseAndID(sAuDbPath, iItemId);
            if (pItem == null)
            {
                sError = a.GetError();
                return false;
            }
            if (sProfile != "")
            {
                a.PutFieldValue(ref pItem, sProfile, this.dpProfile().SelectedValue);
            }
            Hashtable ht = new Hashtable();
            foreach (object o in m_aControls)
            {
                CtrlBuilder cntr = (CtrlBuilder)o;
                if (cntr.Visible && cntr.CanEdit)
                {
                    string sOldValue = a.GetFieldValue(ref pItem, cntr.FieldName);
                    // A stored value ending in " 00:00:00" loses that suffix, so a date-only
                    // control value compares equal and is not written or logged again.
                    if (sOldValue.EndsWith(" 00:00:00"))
                        sOldValue = sOldValue.Replace(" 00:00:00", "");
                    if (!sOldValue.Equals(cntr.Value))
                    {
                        if (!a.PutFieldValue(ref pItem, cntr.FieldName, cntr.Value))
                        {
                            sError = string.Format("Error Store Field '{0}', {1}", cntr.FieldName, a.GetError());
                            return false;
                        }
                        var logEntry = new LogField(cntr.FieldName, sOldValue, cntr.Value);
                        changedFields.Add(logEntry);
                    }
                }
                // Every control's value is collected, hidden or not, so the next item can reuse it
                // through DisplayData.
                ht.Add(cntr.FieldName, cntr.Value);
            }

            bool bUsePrevInput = GetUsePreviousValueCheck();
            if (bUsePrevInput) 
                this.Page.Session.Add("PreviousProfileValues", ht);
            return true;
        }

        /// <summary>
        /// A selection in the combo wins and is remembered in session. When the combo has no
        /// selection, for example after HideControls cleared it, the remembered name is used, and
        /// otherwise "".
        /// </summary>
        public string GetCurrentProfile()
        {
            string sProfile = this.dpProfile().SelectedValue;
            if (string.IsNullOrEmpty(sProfile))
            {
                try
                {
                    if (Session["SelectedProfile"] != null)
                        sProfile = Session["SelectedProfile"].ToString();
                }
                catch (Exception) { }
            }
            else
            {
                Session["SelectedProfile"] = sProfile;
            }
            return sProfile;
        }

		public void Maximize(bool bBig)
		{
            // The session key includes the control ID, so several panes on one page keep separate
            // states; only the content table is hidden, not the header.
            string sSession = "ShowBig" + this.ID.ToString();
            this.Page.Session[sSession] = bBig;
            this.tbContent.Visible = bBig;
		}


        /// <summary>
        /// Lists the profile names whose auDBFile equals the lowercase database file name. When
        /// none match, a single "Default" entry is added so a profile can always be selected.
        /// </summary>
        public void FillProfileCombo(string sPath)
        {
            this.dpProfile().Items.Clear();
            m_dpProfile.Visible = true;
            string sFile = GetAuDbFile(sPath);
            DataTable dtProfile = BLSA_SessionManager.GetTable(this.Page, "Profile");

            string sSearch = "auDBFile = '" + sFile + "'";
            DataRow[] drProfile = BLSA_SessionManager.GetTable(Page, "Profile").Select(sSearch);
            foreach (DataRow dr in drProfile)
            {
                string sProfileName = dr["ProfileName"].ToString();
                this.dpProfile().Items.Add(sProfileName);
            }
            if (this.dpProfile().Items.Count == 0)
            {
                this.dpProfile().Items.Add("Default");
            }
        }

        /// <summary>
        /// Fills every control that has a lookup. The RadComboBox cast relies on AddProfileControl
        /// giving CtrlComboRad to every control whose lookup is not empty. Each list starts with an
        /// empty item so no value can be chosen.
        /// </summary>
        public void FillLookUpTables(string sPath)
        {
            AlchemyClient a = BLSA_SessionManager.GetAlchemy(this.Page);
            foreach (object o in m_aControls)
            {
                CtrlBuilder ctrl = (CtrlBuilder)o;
                if (ctrl.LookUpTable != "")
                {
                    RadComboBox Cbo = (RadComboBox)(((CtrlBuilder)o).control);
                    Cbo.Items.Clear();
                    
                    if (ctrl.LookUpTable.StartsWith("#"))
                    {
                        string[] LookUpValues = null;
                        bool bStrictLookUp = true; 
                        a.GetLookupTableValues(sPath, ctrl.LookUpTable.Substring(1), ref LookUpValues, ref bStrictLookUp);
                        // A missing archive lookup leaves only this control unfilled.
                        if (LookUpValues == null)
                            continue;
                        Cbo.Items.Add(new RadComboBoxItem(""));
                        foreach (string s in LookUpValues)
                            Cbo.Items.Add(new RadComboBoxItem(s, s));
                        // For archive tables custom text is allowed only when the table is not
                        // strict. The local lookup branch below sets it from the lookup's CanEdit.
                        Cbo.AllowCustomText = !bStrictLookUp;
                        Cbo.Filter = RadComboBoxFilter.Contains;
                    }
                    else
                    {
                        bool bCanEdit = false;
                        // Local lookups come from LookupManager, which also says whether free text
                        // is allowed.
                        DataRow[] drTable = BusinessLogicLibrary.LookupManager.GetLookupValues(this.Page, ctrl.LookUpTable, out bCanEdit);

                        Cbo.Items.Add(new RadComboBoxItem(""));
                        foreach (DataRow dr in drTable)
                            Cbo.Items.Add(new RadComboBoxItem(dr["Text"].ToString(), dr["Value"].ToString()));
                        Cbo.AllowCustomText = bCanEdit;
                        Cbo.Filter = RadComboBoxFilter.Contains;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the lowercase part after the last backslash or, when there is none or it is the
        /// first character, after the last slash. For example, "D:\Data\Main.DB" gives "main.db". A
        /// path with neither separator is returned whole and not lowercased.
        /// </summary>
        private string GetAuDbFile(string sAuDbPath)
        {
            if (sAuDbPath == "")
                return "";
            string sFile = sAuDbPath;
            int n = sAuDbPath.LastIndexOf("\\");
            if (n <= 0) n = sAuDbPath.LastIndexOf("/");
            if (n >= 0)
                sFile = sAuDbPath.Substring(n + 1).ToLower();
            return sFile;
        }

        /// <summary>
        /// Applies the selected profile to the field controls. When there is no path or profile,
        /// the combo and all fields are hidden.
        /// </summary>
        public void ProfileChanged()
        {
            string sPath = GetDatabasePath(this.Page);
            if (sPath == "")
            {
                HideControls();
                return;
            }
            string sFile = GetAuDbFile(sPath);
            string sProfile = GetCurrentProfile();
            if (sProfile == "")
            {
                HideControls();
                return;
            }
            DataTable dtProfileFields = BLSA_SessionManager.GetTable(this.Page, "ProfileField");

            string sSearch = string.Format("Profile = '{0}' AND auDBFile = '{1}'", sProfile, sFile);
            DataRow[] drFields = dtProfileFields.Select(sSearch);
            // When the profile has no rows for this file, the app setting DefaultProfile decides:
            // "allfields" shows every control, and any other value shows only controls that are
            // not read-only.
            if (drFields.Length == 0)
            {
                string sDefaultProfile = BLSA_SessionManager.GetAppSetting(this.Page, "DefaultProfile").ToLower();
                foreach (object o in m_aControls)
                {
                    CtrlBuilder cntr = (CtrlBuilder)o;
                    switch (sDefaultProfile)
                    {
                        case "allfields": 
                            cntr.Visible = true;
                            break;
                        default: // "nofields":
                            cntr.Visible = !cntr.ReadOnly;
                            break;
                    }
                }
                return;
            }

            // Each control is shown only when a row exists for this profile, file and field.
            foreach (object o in m_aControls)
            {
                CtrlBuilder cntr = (CtrlBuilder)o;
                string sFieldName = cntr.FieldName;
                sSearch = string.Format("Profile = '{0}' AND auDBFile = '{1}' AND FieldName = '{2}'", sProfile, sFile, sFieldName);
                drFields = dtProfileFields.Select(sSearch);
                if (drFields.Length > 0)
                {
                    cntr.Visible = true;
                    String sText = drFields[0]["DisplayText"].ToString();
                    if (sText.Length > 0) cntr.LabelText = sText;
                    // ReadOnly can be switched on here but never back off.
                    if (!cntr.ReadOnly)
                        cntr.ReadOnly = drFields[0]["ReadOnly"].ToString().ToLower().Trim() == "true";
                    // An empty column arrives as DBNull, whose text is "", which gives an empty
                    // default.
                    if (drFields[0]["DefaultValue"] != null)
                    {
                        cntr.DefaultValue = ParseProfileFormat(drFields[0]["DefaultValue"].ToString());
                    }
                    if (drFields[0]["TriggerClientUpdate"] != null)
                    {
                        // A missing or non-boolean value leaves TriggerClientUpdate as it was.
                        try { cntr.TriggerClientUpdate = bool.Parse(drFields[0]["TriggerClientUpdate"].ToString()); }
                        catch { }
                    }
                }
                else
                    cntr.Visible = false;
            }
        }

        private string ParseProfileFormat(string sValue)
        {
            // Returns the value unchanged.
            return sValue;
        }


        private void imgBtn_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // With no stored state the content counts as shown, so the first click collapses it.
            bool bShow = true;
            string sSession = "ShowBig" + this.ID.ToString();
            if (this.Page.Session[sSession] != null)
            {
                bShow = bool.Parse(this.Page.Session[sSession].ToString());
            }
            bShow = !bShow;
            Maximize(bShow);
        }

        /// <summary>
        /// Handler for the combo's SelectedIndexChanged; it stores the selection even when it is
        /// empty.
        /// </summary>
        private void ProfileChanged(object sender, System.EventArgs e)
        {
            ProfileChanged();
            Session["SelectedProfile"] = dpProfile().SelectedValue;
        }

        public void HideControls()
        {
            // Emptying the combo makes GetCurrentProfile fall back to the name remembered in
            // session.
            this.dpProfile().Items.Clear();
            m_dpProfile.Visible = false;
            foreach (object o in m_aControls)
            {
                CtrlBuilder cntr = (CtrlBuilder)o;
                cntr.Visible = false;
            }
        }

        /// <summary>
        /// In Profile mode it returns the source path from session, in Move mode the destination
        /// path, and otherwise "". An Unknown mode is first restored from session.
        /// </summary>
        public string GetDatabasePath(System.Web.UI.Page page)
        {
            if (m_Mode == eMode.Unknown)
                LoadSession();
            switch (m_Mode)
            {
                case eMode.Profile:
                    return BLSA_SessionManager.GetString(this.Page, "AuDbSourcePath");
                case eMode.Move:
                    return BLSA_SessionManager.GetString(this.Page, "AuDbDestPath");
                default:
                    return "";
            }
        }


        /// <summary>
        /// Builds a UTF-8 document with a Fields root and one Field element per value, each with a
        /// FieldName attribute. The profile name comes first when a profile field is known,
        /// followed by each visible, editable control. Any exception is returned as text in sError.
        /// </summary>
        public bool GetProfileValuesXML(ref string xmlValues, ref string sError)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlDeclaration docDeclaration = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
                XmlElement ProfileNode = xmlDoc.CreateElement("Fields");
                xmlDoc.AppendChild(ProfileNode);
                xmlDoc.InsertBefore(docDeclaration, ProfileNode);

                if (sProfile != "")
                {
                    string sValue = dpProfile().SelectedValue;
                    AddXmlField(xmlDoc, ProfileNode, sProfile, sValue, false, "", ref sError);
                }

                foreach (object o in m_aControls)
                {
                    CtrlBuilder cntr = (CtrlBuilder)o;
                    if (cntr.Visible && cntr.CanEdit)
                    {
                        string sValue = cntr.Value;
                        bool bIsCheckMark = cntr.IsChecked();
                        string sCheckTrue = cntr.CheckTrue;
                        if (!AddXmlField(xmlDoc, ProfileNode, cntr.FieldName, sValue, bIsCheckMark, sCheckTrue, ref sError))
                        {
                            sError = string.Format("Error building Field '{0}', {1}", cntr.FieldName, sError);
                            return false;
                        }
                    }
                }
                xmlValues = xmlDoc.InnerXml;
                return true;
            }
            catch (Exception e)
            {
                sError = "Exception in GetProfileValuesXml: " + e.Message;
                return false;
            }
        }


        /// <summary>
        /// The sProfile parameter is the field name written to the FieldName attribute; an empty
        /// name fails with "No FieldName specified".
        /// </summary>
        private bool AddXmlField(XmlDocument xml, XmlElement FieldsNode, string sProfile, string sValue, bool isCheckMark, string sCheckTrue, ref string sError)
        {
            try
            {
                if (string.IsNullOrEmpty(sProfile))
                {
                    sError = "No FieldName specified";
                    return false;
                }

                XmlElement fieldNode = xml.CreateElement("Field");
                // The HTML-encoded value is parsed back as XML, so the element's text equals the
                // original: "a<b" becomes "a&lt;b" and is read back as text "a<b".
                fieldNode.InnerXml = HttpUtility.HtmlEncode(sValue.ToString());
                XmlAttribute elementAttr = xml.CreateAttribute("FieldName");
                elementAttr.Value = sProfile;
                fieldNode.Attributes.Append(elementAttr);
                // The CheckTrue attribute is added only when the caller passes true.
                if (isCheckMark)
                {
                    elementAttr = xml.CreateAttribute("CheckTrue");
                    elementAttr.Value = sCheckTrue;
                    fieldNode.Attributes.Append(elementAttr);
                }

                FieldsNode.AppendChild(fieldNode);
                return true;
            }
            catch (Exception e)
            {
                sError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Builder for the profile combo, created in _InitContent and read through dpProfile.
        /// </summary>
        protected CtrlBuilder m_dpProfile;

        /// <summary>
        /// Linear search of m_aControls; returns the first control with this exact field name, or
        /// null when there is none.
        /// </summary>
        internal CtrlBuilder GetControl(string FieldName)
        {
            foreach (Object o in m_aControls)
            {
                CtrlBuilder b = (CtrlBuilder) o;
                if (b.FieldName == FieldName)
                {
                    return b;
                }
            }

            return null;
        }
    }
}
