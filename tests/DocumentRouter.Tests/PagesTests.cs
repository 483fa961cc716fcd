/*
 * Tests for the settings tabs and grids, help, info, the action report, the upload pages, the
 * error page and an extra form, all driven through Browser sessions on the shared site and checked
 * against both the rendered HTML and the files the site writes under the run folder. Admin opens
 * Settings as the administrator on one tab, RowCommand finds a grid row's postback argument by the
 * row's leading cells, and SettingsFile reads back the saved settings. Upload, also used by
 * MainScreenTests, runs the two-page upload: the profile page posts the location and profile
 * values, its hidden fields are copied into the upload page's form, and a multipart post sends the
 * form with the file.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using BusinessLogicLibrary;
using Xunit;

namespace DocumentRouter.Tests
{
    /// <summary>The jobs of Settings, Help, Info, ActionReport, the upload pages, ErrorPage and WebForm1.</summary>
    [Collection("Site")]
    public class PagesTests
    {
        private readonly SiteFixture site;

        public PagesTests(SiteFixture site)
        {
            this.site = site;
        }

        private string SiteFile(params string[] path)
        {
            // Joins the run folder, "site" and the given parts, e.g. site/Data/auSettings.xml.
            return Path.Combine(new[] { site.RunFolder, "site" }.Concat(path).ToArray());
        }

        private static Browser Admin(string tab)
        {
            var admin = new Browser("DOCROUTER\\beheer", "beheer");
            admin.Get("Settings.aspx");
            admin.Click(tab);
            return admin;
        }

        /// <summary>The grid command for the row whose cells start with these values.</summary>
        private static string RowCommand(Browser browser, string grid, string command, params string[] cells)
        {
            // The cells must be the row's leading cells, rendered as adjacent <td> elements
            // holding exactly these texts.
            string row = string.Concat(cells.Select(c => "<td>" + Regex.Escape(c) + "</td>"));
            // Singleline lets the lazy .*? reach the first postback after those cells for this
            // grid and command, e.g. "Delete:3"; the result is empty when none is found.
            return Regex.Match(browser.Page, row + ".*?__doPostBack\\(&#39;" + grid + "&#39;,&#39;(" + command + ":\\d+)&#39;\\)", RegexOptions.Singleline).Groups[1].Value;
        }

        /// <summary>The settings file as the site wrote it.</summary>
        private DataSet SettingsFile()
        {
            var settings = new DataSet();
            settings.ReadXml(SiteFile("Data", "auSettings.xml"));
            return settings;
        }

        [Fact]
        public void EachSettingsTabListsItsTable()
        {
            // Pairs of a tab button's id and words from its grid's title, read two at a time.
            var tabs = new[] { "btnGeneral", "Instellingen", "btnMail", "E-mail groepen", "btnArchive", "Archieven", "btnTabReport", "Overzichten",
                "btnTabProfile", "Profielen", "btnField", "Profielvelden", "btnAdmin", "Beheerders", "btnRoles", "Rollen", "btnLookup", "Lookup definities", "btnLookupValues", "Lookup waarden" };
            for (int i = 0; i < tabs.Length; i += 2)
            {
                Browser admin = Admin(tabs[i]);
                Assert.Contains(tabs[i + 1], Regex.Match(admin.Page, "class=\"GridTitle\">([^<]*)<").Groups[1].Value);
                // The clicked tab's button must carry the active class, and no grid error may
                // show.
                Assert.Contains("class=\"TabButtonActive\"", Regex.Match(admin.Page, "<input[^>]*id=\"" + tabs[i] + "\"[^>]*>").Value);
                Assert.DoesNotContain("GridError", admin.Page);
            }
            // The roles tab lists the role that Info reports for the user.
            Assert.Contains("<td>Secretariaat</td>", Admin("btnRoles").Page);
        }

        [Fact]
        public void NewSettingsRowIsWrittenToTheFile()
        {
            Browser admin = Admin("btnMail");
            // New opens an empty row, and SaveNew posts its fields f0, f1 and f2 in column order.
            admin.PostBack("CCDynamicGrid1", "New");
            admin.PostBack("CCDynamicGrid1", "SaveNew", "CCDynamicGrid1$f0", "Piet Bakker", "CCDynamicGrid1$f1", "piet@localhost", "CCDynamicGrid1$f2", "DOCROUTER\\piet");
            Assert.Contains("<td>Piet Bakker</td><td>piet@localhost</td>", admin.Page);
            Assert.Contains("<E-mail>piet@localhost</E-mail>", File.ReadAllText(SiteFile("Data", "auSettings.xml")));
        }

        [Fact]
        public void NewRowLeftWithoutNumberGetsTheNextNumberOfItsTable()
        {
            Browser admin = Admin("btnTabReport");
            // The id a new row should get: with ids 1, 2 and 4 it is 5.
            int next = SettingsFile().Tables["Report"].Rows.Cast<DataRow>().Max(r => (int)r["Id"]) + 1;
            admin.PostBack("CCDynamicGrid1", "New");
            // The id field is left empty, so the site must number the row itself.
            admin.PostBack("CCDynamicGrid1", "SaveNew", "CCDynamicGrid1$f0", "", "CCDynamicGrid1$f1", "Jaaroverzicht");
            Assert.Equal(next, SettingsFile().Tables["Report"].Select("Title = 'Jaaroverzicht'").Single()["Id"]);
            // The row is deleted again, so later tests see the table as before.
            admin.PostBack("CCDynamicGrid1", RowCommand(admin, "CCDynamicGrid1", "Delete", next.ToString(), "Jaaroverzicht"));
        }

        [Fact]
        public void ProfileRenamedTwiceInOneVisitTakesItsFieldsAlongAndAnEditKeepsItsLookup()
        {
            Browser admin = Admin("btnTabProfile");
            // The profile is renamed and then renamed back; each time every field row of
            // archief.ald must follow the new name, with none left under the old one.
            foreach (string[] rename in new[] { new[] { "Factuur", "Factuur tijdelijk" }, new[] { "Factuur tijdelijk", "Factuur" } })
            {
                admin.PostBack("CCDynamicGrid1", RowCommand(admin, "CCDynamicGrid1", "Edit", "2", "archief.ald", rename[0]));
                admin.PostBack("CCDynamicGrid1", "SaveEdit", "CCDynamicGrid1$f2", rename[1]);
                DataTable fields = SettingsFile().Tables["ProfileField"];
                Assert.NotEmpty(fields.Select("auDBFile = 'archief.ald' AND Profile = '" + rename[1] + "'"));
                Assert.Empty(fields.Select("auDBFile = 'archief.ald' AND Profile <> '" + rename[1] + "'"));
            }
            // The Alchemy lookup "#Afdelingen" is no lookup of the list, and an edit saved unchanged keeps it.
            admin.PostBack("CCDynamicGrid2", RowCommand(admin, "CCDynamicGrid2", "Edit", "3", "archief.ald", "Afdeling"));
            // Saving without changing anything must keep the lookup, although it is not one of the
            // list's lookups.
            admin.PostBack("CCDynamicGrid2", "SaveEdit");
            Assert.Equal("#Afdelingen", SettingsFile().Tables["ProfileOrder"].Select("Id = 3").Single()["Lookup"]);
        }

        [Fact]
        public void ArchivesAreAddedFromTheAlchemyServer()
        {
            Browser admin = Admin("btnArchive");
            // The archive row is deleted, then added again from the server's list by
            // btnAddDatabases.
            admin.PostBack("CCDynamicGrid1", RowCommand(admin, "CCDynamicGrid1", "Delete", "2", "alchemy://localhost:3234/Archief/Archief.ald"));
            Assert.DoesNotContain("Archief/Archief.ald", admin.Page);
            admin.Click("btnAddDatabases");
            Assert.Contains("<td>alchemy://localhost:3234/Archief/Archief.ald</td>", admin.Page);
            Assert.Contains("Archief/Archief.ald", File.ReadAllText(SiteFile("Data", "auSettings.xml")));
        }

        [Fact]
        public void LicenceCountsOfTheAlchemyServerAreShown()
        {
            Browser admin = Admin("btnArchive");
            admin.Click("btnShowLicenses");
            // One count a line in the alert.
            Assert.Contains("window.alert('auProductSearch = 10\\nauProductBuild = 2\\nauProductIndexStation = 5\\nauProductMailStore = 0\\n');", admin.Page);
        }

        [Fact]
        public void ReloadedEngineOpensItsDatabasesAgain()
        {
            // After a reload, a new session still finds the archive in the search list.
            Admin("btnArchive").Click("btnReloadAlchemy");
            var jan = new Browser("DOCROUTER\\jan", "jan");
            jan.Get("Default.aspx");
            jan.Click("btnTabSearch");
            Assert.Contains(jan.Options("SearchPane1$dpDatabases"), o => o.Value == "Inkomende post");
        }

        [Fact]
        public void PurgeRemovesTheProfilesOfArchivesNoLongerListed()
        {
            Browser admin = Admin("btnTabProfile");
            admin.PostBack("CCDynamicGrid1", "New");
            // The new profile is given the archive file oud.ald, which no listed archive has, so a
            // purge removes it while the listed "Post" profile stays.
            admin.PostBack("CCDynamicGrid1", "SaveNew", "CCDynamicGrid1$f2", "Verlopen");
            admin.PostBack("CCDynamicGrid1", Regex.Match(admin.Page, "<td>Verlopen</td>.*?&#39;(Edit:\\d+)&#39;", RegexOptions.Singleline).Groups[1].Value);
            admin.PostBack("CCDynamicGrid1", "SaveEdit", "CCDynamicGrid1$f1", "oud.ald");
            Assert.Contains("<auDBFile>oud.ald</auDBFile>", File.ReadAllText(SiteFile("Data", "auSettings.xml")));
            Admin("btnArchive").Click("btnPurgeProfiles");
            Assert.DoesNotContain("oud.ald", File.ReadAllText(SiteFile("Data", "auSettings.xml")));
            Assert.Contains("<ProfileName>Post</ProfileName>", File.ReadAllText(SiteFile("Data", "auSettings.xml")));
        }

        [Fact]
        public void ProfileFieldIsAddedFromTheArchiveFields()
        {
            Browser admin = Admin("btnField");
            Assert.DoesNotContain("<td>Ontvangen</td>", admin.Page);
            // The field is picked by name from the archive's own fields and added to the profile.
            admin.Click("btnAddAlchemyField", "dpAlchemyFields", "Ontvangen");
            Assert.Contains("<td>Factuur</td><td>Archief.ald</td><td>Ontvangen</td>", admin.Page);
        }

        [Fact]
        public void InitDbAddsAndIndexesTheRouterFields()
        {
            Browser admin = Admin("btnField");
            admin.Click("btnInitDB");
            Assert.Contains("System fields added [Verzonden aan, Verzonden op, Gelezen op]", admin.Page);
        }

        [Fact]
        public void SkinReplacesTheStyleSheet()
        {
            Browser admin = Admin("btnSkins");
            // The option is found by its file name and posted by its value; choosing a skin copies
            // its file over Data/DocumentRouter.css.
            string blue = admin.Options("dpSkins").Single(o => o.Value == "Blauw.css").Key;
            admin.Click("btnRefresh", "dpSkins", blue);
            Assert.Equal(File.ReadAllText(SiteFile("Skins", "Blauw.css")), File.ReadAllText(SiteFile("Data", "DocumentRouter.css")));
            // The standard skin is chosen again, so later tests see the normal style sheet.
            admin.Click("btnRefresh", "dpSkins", admin.Options("dpSkins").Single(o => o.Value == "Standaard.css").Key);
            Assert.Equal(File.ReadAllText(SiteFile("Skins", "Standaard.css")), File.ReadAllText(SiteFile("Data", "DocumentRouter.css")));
        }

        [Fact]
        public void HelpListsTheLookupValuesAndTheHelpText()
        {
            var jan = new Browser("DOCROUTER\\jan", "jan");
            jan.Get("Help.aspx");
            // Only "Prioriteit" is listed, and the ordinary user sees no edit links.
            Assert.Equal(new[] { "Prioriteit" }, jan.Options("dpLookup").Select(o => o.Value).ToArray());
            Assert.Contains("<td>Hoog</td><td>1</td><td>Binnen een dag behandelen</td>", jan.Page);
            Assert.Equal("Hier staan de waarden van de keuzelijsten die in de profielen gebruikt worden.", jan.Text("lblHelp"));
            Assert.DoesNotContain("Wijzigen", jan.Page);
        }

        [Fact]
        public void InfoShowsRightsEngineServerAndLicence()
        {
            var jan = new Browser("DOCROUTER\\jan", "jan");
            jan.Get("Info.aspx");
            // Tags become spaces so that a label and its value can be matched with \s+.
            string text = Regex.Replace(jan.Page, "<[^>]+>", " ");
            Assert.Matches("User Authorisations combined\\s+Group, Add, Move, SendTo, Report, Search, Profile, Help, ActionReport", text);
            Assert.Matches("Alchemy Version\\s+Archive engine stand-in", text);
            Assert.Matches("Alchemy Server Role\\s+Secretariaat", text);
            Assert.Matches("License File\\s+Error: License location not found!", text);

            // Sessions that start together are each counted once.
            int before = int.Parse(Regex.Match(text, "Current sessions\\s+(\\d+)").Groups[1].Value);
            // Twelve new sessions start at once; the trailing \s below keeps a count of 12 from
            // matching 120.
            System.Threading.Tasks.Parallel.For(0, 12, new System.Threading.Tasks.ParallelOptions { MaxDegreeOfParallelism = 12 }, i => new Browser("DOCROUTER\\marie", "marie").Get("Help.aspx"));
            jan.Get("Info.aspx");
            Assert.Matches("Current sessions\\s+" + (before + 12) + "\\s", Regex.Replace(jan.Page, "<[^>]+>", " "));
        }

        /// <summary>An administrator who went from the action report to Settings, which the action log holds.</summary>
        private static Browser AdminWhoOpenedSettings()
        {
            var admin = new Browser("DOCROUTER\\beheer", "beheer");
            admin.Get("ActionReport.aspx");
            admin.Click("btnSettings");
            return admin;
        }

        [Fact]
        public void ActionLogIsSearchedAndOpened()
        {
            Browser admin = AdminWhoOpenedSettings();
            admin.Get("ActionReport.aspx");
            admin.Click("btnSearch", "dpActions", "Settings clicked", "txtUserName", "beheer");
            // The popup link's argument must equal its text, the log id, which the next request
            // opens.
            Match row = Regex.Match(admin.Page, "return ShowPopupActionReport\\((\\d+)\\);\"[^>]*>\\1</a>");
            Assert.True(row.Success);
            Assert.Contains("Gevonden acties (", admin.Text("lblDocuments"));

            var popup = new Browser("DOCROUTER\\beheer", "beheer");
            popup.Get("PopupActionReport.aspx?logID=" + row.Groups[1].Value);
            Assert.Matches("Actie\\s+Settings clicked", Regex.Replace(popup.Page, "<[^>]+>", " "));
        }

        [Fact]
        public void ActionReportBehindTheCheckShowsTheFoundActionsOnItsFirstLoad()
        {
            Browser admin = AdminWhoOpenedSettings();
            // Opened past the licence check, the report lists found actions on its first load,
            // without a search click.
            admin.Get(SiteFixture.Behind("ActionReport.aspx"));
            Assert.Matches("^Gevonden acties \\(\\d+\\)$", admin.Text("lblDocuments"));
            Assert.Contains(">Settings clicked<", admin.Page);
        }

        [Fact]
        public void ActionLogIsExportedAsTheSpreadsheetAloneWithoutAnError()
        {
            Browser admin = AdminWhoOpenedSettings();
            admin.Get("ActionReport.aspx");
            admin.Click("btnSearch", "dpActions", "Settings clicked");
            string eventLog = Path.Combine(site.RunFolder, "eventlog", "DocumentRouter");
            // Entries in the site's event log folder are counted before the export.
            int entries = Directory.GetFiles(eventLog).Length;
            HttpResponseMessage excel = admin.Click("btnExportExcel");
            // The reply is sent as a spreadsheet, and the page ends with the table, so nothing
            // follows it.
            Assert.Equal("application/vnd.ms-excel", excel.Content.Headers.ContentType.MediaType);
            Assert.Contains("<td>Settings clicked</td>", admin.Page);
            Assert.EndsWith("</table></body></html>", admin.Page);
            // The count is unchanged, so the export wrote no error entry.
            Assert.Equal(entries, Directory.GetFiles(eventLog).Length);
        }

        /// <summary>On the upload page that the user has open, uploads a file to the folder and with the profile
        /// values chosen in the upload profile page, handed over as the page's script does.</summary>
        internal static void Upload(Browser user, string profilePage, string archive, string folder, string file, string text, params string[] profileValues)
        {
            // A second Browser built from the user's drives the upload profile page.
            var profile = new Browser(user);
            profile.Get(profilePage);
            profile.PostBack("LocationPane1$dpLocation0", "", "LocationPane1$dpLocation0", archive);
            string folderId = profile.Options("LocationPane1$dpLocation1").Single(o => o.Value == folder).Key;
            // The folder id is posted first, then the caller's profile name and value pairs.
            profile.Click("btnSave", new[] { "LocationPane1$dpLocation1", folderId }.Concat(profileValues).ToArray());
            // The page's fields, and the values the upload profile hands over, sent as a browser sends a form with a file.
            var fields = user.Fields();
            // These fields carry the chosen archive, location and profile into the upload page's
            // hidden fields.
            fields["DatabaseHidden"] = profile.Fields()["HiddenDatabase"];
            fields["DBPathIDHidden"] = profile.Fields()["HiddenDBPath"];
            fields["ProfilesHidden"] = profile.Fields()["HiddenProfiles"];
            var upload = new MultipartFormDataContent();
            foreach (var field in fields)
            {
                var part = new StringContent(field.Value);
                // Form fields are sent without their own content type, as a browser sends them.
                part.Headers.ContentType = null;
                upload.Add(part, field.Key);
            }
            // The file part carries the file name, which becomes the document's title.
            upload.Add(new ByteArrayContent(Encoding.UTF8.GetBytes(text)), "FileUpload1", file);
            user.Send(upload);
        }

        [Fact]
        public void UploadedDocumentIsAddedWithItsProfileAndLogged()
        {
            // The user comes from the main screen, where the Location tab set the profile to a location.
            var user = new Browser("DOCROUTER\\jan", "jan");
            // The main screen is put on the Location tab before the upload page opens.
            user.Get("Default.aspx");
            user.Click("btnTabSearch");
            user.Click("SearchPane1$m_btnSearch", "SearchPane1$dpDatabases", "alchemy://localhost:3234/Inkomend/Inkomend.ald", "SearchPane1$textPhrase", "begroting");
            user.Click("btnTabLocation");
            user.Get("UploadPage.aspx");
            Upload(user, "UploadProfile.aspx", ArchiveFixture.Archive, "Facturen", "Stoelen.txt", "Factuur voor twee bureaustoelen.",
                "ProfilePane1$ProfileAfzender$ProfileAfzender_txt", "Kantoorhandel Stoel", "ProfilePane1$ProfileBedrag$ProfileBedrag_txt", "99");
            Assert.Null(user.Text("lblError"));
            Assert.Contains("Stoelen.txt", user.Page);

            var jan = new Browser("DOCROUTER\\jan", "jan");
            jan.Get("Default.aspx");
            jan.Click("btnTabSearch");
            jan.Click("SearchPane1$m_btnSearch", "SearchPane1$dpDatabases", "alchemy://localhost:3234/Archief/Archief.ald", "SearchPane1$textProfile", "stoel");
            Assert.Contains(">Stoelen.txt<", jan.Page);
            Assert.Contains("<Action>Document uploaded</Action>", File.ReadAllText(SiteFile("Data", "Logs", "LogActions.xml")));

            // With adding switched off, an upload from a page opened before is not stored.
            user.Get("UploadPage.aspx");
            // Adding is switched off after the upload page loaded; finally turns it on again even
            // when the upload throws.
            MainScreenRuleTests.SetSetting("AllowAdd", "false");
            try
            {
                Upload(user, "UploadProfile.aspx", ArchiveFixture.Archive, "Facturen", "Tafels.txt", "Factuur voor vier tafels.",
                    "ProfilePane1$ProfileAfzender$ProfileAfzender_txt", "Kantoorhandel Stoel", "ProfilePane1$ProfileBedrag$ProfileBedrag_txt", "120");
            }
            finally
            {
                MainScreenRuleTests.SetSetting("AllowAdd", "TRUE");
            }
            // The archive file on disk shows the second upload was not stored.
            Assert.DoesNotContain("Title=\"Tafels.txt\"", File.ReadAllText(Path.Combine(site.RunFolder, "server", "Archief", "Archief.ald")));
        }

        [Fact]
        public void UploadPagesBehindTheCheckSetThemselvesUpAndTheirTabsOpenTheMainScreen()
        {
            // A new session that has not seen the main screen.
            var user = new Browser("DOCROUTER\\jan", "jan");
            // A new session opens the upload page past the licence check without having loaded the
            // main screen.
            user.Get(SiteFixture.Behind("UploadPage.aspx"));
            Upload(user, SiteFixture.Behind("UploadProfile.aspx"), ArchiveFixture.Archive, "Facturen", "Bureaulampen.txt", "Factuur voor drie bureaulampen.",
                "ProfilePane1$ProfileAfzender$ProfileAfzender_txt", "Verlichting Licht", "ProfilePane1$ProfileBedrag$ProfileBedrag_txt", "45");
            Assert.Null(user.Text("lblError"));
            Assert.Contains("Title=\"Bureaulampen.txt\"", File.ReadAllText(Path.Combine(site.RunFolder, "server", "Archief", "Archief.ald")));

            // A tab of the upload page opens the main screen with that tab's pane.
            user.Click("btnTabSearch");
            Assert.Contains("id=\"SearchPane1_dpDatabases\"", user.Page);
            user.Get(SiteFixture.Behind("UploadPage.aspx"));
            user.Click("btnTabReport");
            Assert.StartsWith("Documenten (", user.Text("ReportPane1_lblDocuments"));
        }

        [Fact]
        public void ErrorPageShowsTheLastError()
        {
            var jan = new Browser("DOCROUTER\\jan", "jan");
            // A DocID that is not a number fails to parse, and the error page shows the parse
            // message.
            jan.Get("Default.aspx?RequestFolders=2&DocID=geen-nummer&DBPath=x");
            Assert.Contains("Error description:</B><BR>Input string was not in a correct format.", jan.Page);
        }

        [Fact]
        public void WebForm1RendersItsLabel()
        {
            var jan = new Browser("DOCROUTER\\jan", "jan");
            // An absolute address on the fixture's port, in another application path.
            Assert.Equal(HttpStatusCode.OK, jan.Get("http://localhost:" + SiteFixture.Port + "/MyAlchemy/WebForm1.aspx").StatusCode);
            Assert.Contains("<span id=\"Label1\"></span>", jan.Page);
        }
    }
}
