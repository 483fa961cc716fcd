/*
 * Tests of the schema repair and action logging that the settings, help and action report pages
 * rely on, partly by calling private static methods of the business logic assembly through
 * reflection and partly through Browser sessions on the shared site. Check hands a repair method a
 * DataSet and reads back its second argument, which turns true when the set was changed and needs
 * saving. The other tests show that settings refuse non-administrators even for direct grid
 * postbacks, that actions logged at the same moment are all kept, and that a full action log is
 * moved to a numbered file yet still found by the report.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using BusinessLogicLibrary;
using Xunit;

namespace DocumentRouter.Tests
{
    /// <summary>The rules the settings, help and action log pages rest on.</summary>
    [Collection("Site")]
    public class PageRuleTests
    {
        private readonly SiteFixture site;

        public PageRuleTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// The type is looked up again by full name in the business logic assembly, and the method
        /// must be static and non-public. MethodInfo.Invoke writes a ref or out argument back into
        /// the array, which is why the bool is read from arguments[1] after the call.
        /// </summary>
        private static bool Check(Type type, string method, DataSet data)
        {
            object[] arguments = { data, false };
            typeof(BLSA_SessionManager).Assembly.GetType(type.FullName).GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, arguments);
            return (bool)arguments[1];
        }

        [Fact]
        public void OldSettingsFileGetsTheNewTablesAndColumns()
        {
            var old = new DataSet("auSettings");
            // An old settings file: three tables with only a few of their columns.
            old.ReadXml(new StringReader("<auSettings><Settings><Id>1</Id><Key>Title</Key><Value>Oud</Value></Settings>" +
                "<Archive><ID>1</ID><auDBPath>oud.ald</auDBPath></Archive><ProfileField><ID>1</ID><FieldName>Afzender</FieldName></ProfileField></auSettings>"));
            // The first run adds what is missing and reports a change.
            Assert.True(Check(typeof(BLSA_SessionManager), "CheckSettingsColumns", old));
            Assert.Equal(typeof(bool), old.Tables["Archive"].Columns["DeleteSourceItem"].DataType);
            Assert.Equal(typeof(bool), old.Tables["ProfileField"].Columns["TriggerClientUpdate"].DataType);
            Assert.True(old.Tables["Report"].Columns["Id"].AutoIncrement);
            Assert.NotNull(old.Tables["ProfileOrder"].Columns["IsCheckBox"]);
            // An Authorization table is created holding an administrators row for group 1.
            DataRow administrators = old.Tables["Authorization"].Select("Group = 1").Single();
            Assert.Equal("Administrators", administrators["Name"]);
            Assert.True((bool)administrators["IsAdmin"]);
            // A second run on the repaired set finds nothing left to add, so the repair can run on
            // every load without repeated saving.
            Assert.False(Check(typeof(BLSA_SessionManager), "CheckSettingsColumns", old));
        }

        [Fact]
        public void LookupFileIsCreatedAndRepaired()
        {
            var empty = new DataSet();
            // An empty set gets both tables, an auto-numbered key and the constraint tying values
            // to their lookup.
            Assert.True(Check(typeof(LookupManager), "CheckColumns", empty));
            Assert.True(empty.Tables["Lookups"].Columns["LookupID"].AutoIncrement);
            Assert.NotNull(empty.Tables["LookupValues"].Constraints["FC_LookupsLookupID_LookupValuesLookupID"]);

            var damaged = new DataSet();
            // A file holding only a Lookups row keeps that row while gaining the missing column
            // and table.
            damaged.ReadXml(new StringReader("<NewDataSet><Lookups><LookupID>0</LookupID><LookupName>Prioriteit</LookupName></Lookups></NewDataSet>"));
            Assert.True(Check(typeof(LookupManager), "CheckColumns", damaged));
            Assert.Equal("Prioriteit", damaged.Tables["Lookups"].Rows[0]["LookupName"]);
            Assert.Equal(typeof(bool), damaged.Tables["Lookups"].Columns["ShowInHelp"].DataType);
            Assert.NotNull(damaged.Tables["LookupValues"]);
        }

        [Fact]
        public void SettingsAreForAdministratorsOnly()
        {
            var jan = new Browser("DOCROUTER\\jan", "jan");
            jan.Get("Settings.aspx");
            Assert.Equal("Gebruiker 'DOCROUTER\\jan' is niet geauthoriseerd voor deze pagina", jan.Text("lblError"));
            Assert.DoesNotContain("CCDynamicGrid1", jan.Page);

            // A postback of the grid changes nothing either; the page still leads back to the main screen.
            jan.PostBack("CCDynamicGrid1", "Edit:0");
            jan.PostBack("CCDynamicGrid1", "SaveEdit", "CCDynamicGrid1$f2", "Gewijzigd door jan");
            Assert.Equal("Gebruiker 'DOCROUTER\\jan' is niet geauthoriseerd voor deze pagina", jan.Text("lblError"));
            // The settings file is checked on disk, so no save happened behind the refusal.
            Assert.DoesNotContain("Gewijzigd door jan", File.ReadAllText(Path.Combine(site.RunFolder, "site", "Data", "auSettings.xml")));
            Assert.EndsWith("Default.aspx", jan.Click("btnDocRouter").RequestMessage.RequestUri.AbsolutePath);
        }

        [Fact]
        public void ActionsLoggedAtTheSameTimeAreAllKept()
        {
            // Twelve administrator sessions each load the action report first, so the settings
            // button is on the page each one posts.
            var admins = Enumerable.Range(0, 12).Select(i => new Browser("DOCROUTER\\beheer", "beheer")).ToArray();
            foreach (Browser admin in admins)
                admin.Get("ActionReport.aspx");
            string logs = Path.Combine(site.RunFolder, "site", "Data", "Logs", "LogActions.xml");
            // Counts the logged clicks in the file; a missing file counts as none.
            Func<int> logged = () => File.Exists(logs) ? Regex.Matches(File.ReadAllText(logs), "<Action>Settings clicked</Action>").Count : 0;
            int before = logged();
            // All twelve clicks run at once; the count must grow by exactly twelve.
            System.Threading.Tasks.Parallel.ForEach(admins, new System.Threading.Tasks.ParallelOptions { MaxDegreeOfParallelism = admins.Length }, admin => admin.Click("btnSettings"));
            Assert.Equal(before + 12, logged());
        }

        [Fact]
        public void FullLogIsArchivedAndArchivedActionsAreStillFound()
        {
            // A log of 1000 actions, as the site keeps it, from the beginning of last year.
            var log = new DataSet();
            bool needsSave = false;
            // Only the LogActions table this call builds on the empty set is used below.
            typeof(LogManager).GetMethod("CheckColumns", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { log, needsSave });
            DateTime start = new DateTime(DateTime.Now.Year - 1, 1, 1);
            for (int i = 0; i < 1000; i++)
            {
                DataRow row = log.Tables["LogActions"].NewRow();
                row["Action"] = "Hide document";
                // Row i is dated i hours after the start, so rows 24 to 48 fall in the second day.
                row["ActionDate"] = start.AddHours(i);
                row["UserName"] = "DOCROUTER\\jan";
                row["Title"] = "Oud document " + i;
                log.Tables["LogActions"].Rows.Add(row);
            }
            string logs = Path.Combine(site.RunFolder, "site", "Data", "Logs");
            Directory.CreateDirectory(logs);
            string current = Path.Combine(logs, "LogActions.xml");
            // A log left by earlier tests is moved aside, so the file holds just these 1000 rows.
            if (File.Exists(current))
                File.Move(current, Path.Combine(logs, "LogActions_eerder.xml"));
            // WriteSchema keeps the column types for the site's read.
            log.WriteXml(current, XmlWriteMode.WriteSchema);

            var admin = new Browser("DOCROUTER\\beheer", "beheer");
            admin.Get("ActionReport.aspx");
            // With 1000 rows in the log, the next logged action moves them to LogActions_0001.xml,
            // and the new file goes on at LogID 1001.
            admin.Click("btnSettings");
            Assert.True(File.Exists(Path.Combine(logs, "LogActions_0001.xml")));
            string fresh = File.ReadAllText(current);
            Assert.Contains("<LogID>1001</LogID>", fresh);
            Assert.DoesNotContain("Oud document", fresh);

            admin.Get("ActionReport.aspx");
            // The from-date lies after the end-date, and the search still finds the 25 actions
            // from hour 24 to hour 48, both ends included.
            admin.Click("btnSearch", "txtDateFrom", start.AddDays(2).ToString("dd-MM-yyyy HH:mm"), "txtDateEnd", start.AddDays(1).ToString("dd-MM-yyyy HH:mm"));
            Assert.Equal("Gevonden acties (25)", admin.Text("lblDocuments"));
            Match page2 = Regex.Match(admin.Page, "<a href=\"javascript:__doPostBack\\(&#39;(dgDocs\\$ctl\\d+\\$ctl\\d+)&#39;,&#39;&#39;\\)\">2</a>");
            admin.PostBack(page2.Groups[1].Value, "");
            Assert.Contains(">Oud document 24<", admin.Page);
            admin.Click("btnSearch", "txtDocumentTitle", "Oud document 30");
            Assert.Contains(">Oud document 30<", admin.Page);
            Assert.Equal("Gevonden acties (1)", admin.Text("lblDocuments"));
            var popup = new Browser("DOCROUTER\\beheer", "beheer");
            // Row i was saved with LogID i + 1, so log 31 is "Oud document 30".
            popup.Get("PopupActionReport.aspx?logID=31");
            Assert.Matches("Documenttitel\\s+Oud document 30", Regex.Replace(popup.Page, "<[^>]+>", " "));
        }
    }
}
