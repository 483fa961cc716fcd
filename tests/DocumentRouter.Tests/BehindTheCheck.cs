using System.Collections.Generic;
using System.IO;

namespace DocumentRouter.Tests
{
    /// <summary>
    /// Copies of the licence-checking pages in the tests' own runtime copy of the site (folder Behind/,
    /// beside DocumentRouter/), whose first load goes on behind the licence check, which stays in force:
    /// after the page's own Load, which stops at the check, the copy runs the steps that the page's
    /// Page_Load runs after its check (private members by reflection). The check's own message is taken
    /// down, as a passed check shows none. Postbacks run the page's own code unchanged, and a relative
    /// redirect, such as UploadPage's to Default.aspx, stays behind the check.
    /// </summary>
    public static class BehindTheCheck
    {
        private const string Script = @"
<script runat=""server"">
    object Call(string method, params object[] arguments)
    {
        return GetType().BaseType.GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, arguments);
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        if (IsPostBack || !BusinessLogicLibrary.BLVA_ValidateSettingsMgr.ValidateUser(this))
            return;
STEPS
    }
</script>
";

        private static readonly Dictionary<string, string> Steps = new Dictionary<string, string>
        {
            ["Default.aspx"] = @"
        lblError.Visible = false;
        if (!(bool)Call(""CheckAlchemy"") || !(bool)Call(""tempAddDatabases""))
        {
            btnTab_Click(btnTabSendTo, null);
            return;
        }
        string sDBPath = Request.QueryString.Get(""Page"");
        if (sDBPath != null)
        {
            if (!BusinessLogicLibrary.BLMM_MailManager.DecryptUrl(this, ref sDBPath))
            {
                btnTab_Click(btnTabSendTo, null);
                SetError(""Fout met openen locatie vanuit e-mail. Neem contact op met uw beheerder."", BusinessLogicLibrary.BLAB_AbstractBusinessClass.Error);
                return;
            }
            bool bFound = ReportPane1.InitUrlReport(sDBPath);
            if (ReportPane1.GetWarning != """")
                SetWarning(ReportPane1.GetWarning);
            else if (!bFound)
                SetWarning(""Document is reeds gewist."");
            Call(""RefreshDoc"");
            return;
        }
        Session[""Mijn Documenten""] = null;
        string sTab = Request.QueryString.Get(""Tab"");
        if (string.IsNullOrEmpty(sTab) && Session[""SelectedTab""] != null)
            sTab = Session[""SelectedTab""].ToString();
        Session.Remove(""SelectedTab"");
        bool bResult = ReportPane1.InitReportPane();
        if (!string.IsNullOrEmpty(sTab) && sTab != ""Report"")
        {
            btnTabLeft_Click(btnTabSearch, null);
            return;
        }
        btnTab_Click(btnTabSendTo, null);
        if (!bResult)
        {
            SetError(""Document niet gevonden."", ReportPane1.GetError);
            return;
        }
        Call(""RefreshDoc"");",
            ["UploadPage.aspx"] = @"
        lblError.Visible = false;
        if (BusinessLogicLibrary.BLSA_SessionManager.GetAppSetting(this, ""AllowAdd"").Trim().ToUpper() != ""TRUE"")
            Response.Redirect(""Default.aspx"");
        if (!(bool)Call(""tempAddDatabases""))
            return;
        Call(""EnableRightPane"");
        Call(""InitUpload"");",
            ["UploadProfile.aspx"] = @"
        HiddenError.Value = """";
        if (!(bool)Call(""tempAddDatabases""))
            return;
        BusinessLogicLibrary.BLSA_SessionManager.SetString(this.Page, ""AuDbSourcePath"", """");
        BusinessLogicLibrary.BLSA_SessionManager.SetString(this.Page, ""AuDbSourceItem"", """");
        Call(""EnableRightPane"");
        if (string.IsNullOrEmpty(LocationPane1.GetSelectedDatabase()))
            ProfilePane1.HideControls();",
            ["ActionReport.aspx"] = @"
        lblError.Visible = false;
        ShowResults();",
        };

        /// <summary>Writes the copies into the runtime copy of the site in this folder.</summary>
        public static void Write(string site)
        {
            Directory.CreateDirectory(Path.Combine(site, "Behind"));
            foreach (var page in Steps)
                File.WriteAllText(Path.Combine(site, "Behind", page.Key), File.ReadAllText(Path.Combine(site, "DocumentRouter", page.Key)) + Script.Replace("STEPS", page.Value));
        }
    }
}
