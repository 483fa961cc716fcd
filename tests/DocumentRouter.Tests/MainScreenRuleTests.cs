/*
 * Tests the rules behind the main screen in two ways. Some call the site's classes directly:
 * ReportPane's search-value conversion through reflection, the tamper-proof mail link, and the
 * date controls. Others drive the site through Browser sessions, as the employee jan and as the
 * administrator. The Site collection stops xUnit from running these tests in parallel with others
 * in that collection. Settings and group rights changed on the Settings page hold for every
 * session, so each test restores them in a finally block.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.UI.WebControls;
using BusinessLogicLibrary;
using Dorlator.WebControls;
using DocumentRouter;
using GenericControls;
using Xunit;

namespace DocumentRouter.Tests
{
    /// <summary>The rules the main screen's jobs rest on.</summary>
    [Collection("Site")]
    public class MainScreenRuleTests
    {
        /// <summary>A report's query value as ReportPane turns it into a search value for this user.</summary>
        private static string ConvertSearchValue(string user, string value)
        {
            // A minimal HttpContext carrying the given user is installed for the call. The finally
            // block clears it, so no later test sees that context.
            HttpContext.Current = new HttpContext(new HttpRequest("Default.aspx", "http://localhost/Default.aspx", ""), new HttpResponse(TextWriter.Null));
            HttpContext.Current.User = new GenericPrincipal(new GenericIdentity(user), new string[0]);
            // The Page is made with GetUninitializedObject, so none of Page's constructors run.
            // The pane gets a Page object without any setup.
            var pane = new ReportPane { Page = (System.Web.UI.Page)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(System.Web.UI.Page)) };
            try
            {
                // ConvertSearchValue is a private instance method, so it is found with NonPublic
                // and Instance and invoked on the pane.
                return (string)typeof(ReportPane).GetMethod("ConvertSearchValue", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pane, new object[] { value });
            }
            finally
            {
                HttpContext.Current = null;
            }
        }

        [Fact]
        public void ReportValuesNameTheUserAndDaysFromToday()
        {
            // For DOCROUTER\jan, #USER becomes the name without its domain, giving *jan*.
            // #fulluser keeps the domain. #now(-31) becomes the date 31 days before today, in the
            // current culture's short date format.
            Assert.Equal("*jan*", ConvertSearchValue("DOCROUTER\\jan", "*#USER*"));
            Assert.Equal("DOCROUTER\\jan", ConvertSearchValue("DOCROUTER\\jan", "#fulluser"));
            Assert.Equal("> " + DateTime.Now.AddDays(-31).ToShortDateString(), ConvertSearchValue("DOCROUTER\\jan", "> #now(-31)"));
        }

        [Fact]
        public void MailLinkComesBackUnchangedAndAChangedLinkIsRefused()
        {
            // Encode gives the text and a check value joined by '-', which is why the lines below
            // split on it.
            string link = BLAB_AbstractBusinessClass.TamperProofStringEncode("alchemy://localhost:3234/Inkomend/Inkomend.ald@3@marie#localhost", "sleutel");
            string value = link;
            Assert.True(BLAB_AbstractBusinessClass.TamperProofStringDecode(ref value, "sleutel"));
            Assert.Equal("alchemy://localhost:3234/Inkomend/Inkomend.ald@3@marie#localhost", value);

            // Joins the text of a link for item 4 to the check value of the item 3 link, so the
            // check no longer fits the text and decoding throws.
            string changed = BLAB_AbstractBusinessClass.TamperProofStringEncode("alchemy://localhost:3234/Inkomend/Inkomend.ald@4@marie#localhost", "sleutel").Split('-')[0] + "-" + link.Split('-')[1];
            Assert.Throws<ArgumentException>(() => BLAB_AbstractBusinessClass.TamperProofStringDecode(ref changed, "sleutel"));

            // A check value changed in a byte that is no text of its own is refused as well.
            for (int item = 1; ; item++)
            {
                // Tries item numbers from 1 upward. The loop ends only when a check value contains
                // a byte of 0xF8 or more.
                string[] parts = BLAB_AbstractBusinessClass.TamperProofStringEncode("alchemy://localhost:3234/Inkomend/Inkomend.ald@" + item + "@marie#localhost", "sleutel").Split('-');
                byte[] mac = Convert.FromBase64String(parts[1]);
                int i = Array.FindIndex(mac, b => b >= 0xF8);
                if (i < 0)
                    continue;
                // Flipping the lowest bit of that byte changes the check value but leaves the text
                // part as it was.
                mac[i] ^= 1;
                string forged = parts[0] + "-" + Convert.ToBase64String(mac);
                Assert.Throws<ArgumentException>(() => BLAB_AbstractBusinessClass.TamperProofStringDecode(ref forged, "sleutel"));
                break;
            }
        }

        [Fact]
        public void DateFieldsKeepTheirDateAndRefuseTextThatIsNoDate()
        {
            // A profile date field hands out day-month-year and takes it back, under a month-first culture too.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // en-US reads dates month first, so 25-03-2024 could not be read as month-day. The
            // control must still hand the date back day first. The finally block below restores
            // the thread's culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                var table = new Table();
                var date = new CtrlBuilder("Ontvangen", "ProfileOntvangen", CtrlTypeEnum.CtrlDate, ref table, true, "", null);
                date.Value = "05-03-2024";
                Assert.Equal("05-03-2024", date.Value);
                date.Value = "25-03-2024";
                Assert.Equal("25-03-2024", date.Value);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
            // No date, or text that is no date, is no date at all.
            Assert.Throws<FormatException>(() => new CCDatePicker().GetDate());
            Assert.Throws<FormatException>(() => new CCDateTimeTextBox { Text = "morgen" }.GetDateTime());
        }

        /// <summary>The administrator changes a setting in the Settings grid.</summary>
        internal static void SetSetting(string key, string value)
        {
            var admin = new Browser("DOCROUTER\\beheer", "beheer");
            admin.Get("Settings.aspx");
            // Finds the row whose cell is the key and takes the Edit:n argument from the first
            // edit postback after it. &#39; is the HTML-encoded apostrophe, and Singleline lets
            // .*? span lines. The next two postbacks open that row, then save the value in field
            // CCDynamicGrid1$f2.
            string edit = Regex.Match(admin.Page, "<td>" + key + "</td>.*?__doPostBack\\(&#39;CCDynamicGrid1&#39;,&#39;(Edit:\\d+)&#39;\\)", RegexOptions.Singleline).Groups[1].Value;
            admin.PostBack("CCDynamicGrid1", edit);
            admin.PostBack("CCDynamicGrid1", "SaveEdit", "CCDynamicGrid1$f2", value);
        }

        [Fact]
        public void SettingsNarrowTheRightsOfTheGroups()
        {
            var jan = new Browser("DOCROUTER\\jan", "jan");
            SetSetting("AllowHelp", "false");
            // "yes" is not TRUE, so it turns Add off, just as "false" turns Help off.
            SetSetting("AllowAdd", "yes");
            try
            {
                jan.Get("Default.aspx");
                // Help is off only for FALSE, in any case; Add is on only for TRUE.
                Assert.DoesNotContain("id=\"btnHelp\"", jan.Page);
                Assert.DoesNotContain("id=\"btnTabAdd\"", jan.Page);
                Assert.Contains("id=\"btnActionReport\"", jan.Page);
                Assert.Contains("id=\"btnTabSearch\"", jan.Page);
            }
            finally
            {
                SetSetting("AllowHelp", "TRUE");
                // " true " with spaces and lower case turns Add back on, because the value is
                // trimmed and compared in upper case.
                SetSetting("AllowAdd", " true ");
            }
            jan.Get("Default.aspx");
            Assert.Contains("id=\"btnHelp\"", jan.Page);
            Assert.Contains("id=\"btnTabAdd\"", jan.Page);

            // Without the help right of its group, Help stays closed to jan, on its postbacks too.
            SetGroupHelp(null);
            try
            {
                jan.Get("Help.aspx");
                // The postback from btnRefresh shows that the refusal holds on Help's postbacks as
                // well as on its first load.
                jan.Click("btnRefresh");
                Assert.Equal("Gebruiker 'DOCROUTER\\jan' is niet geauthoriseerd voor deze pagina", jan.Text("lblError"));
                Assert.DoesNotContain("CCDynamicGrid1", jan.Page);
            }
            finally
            {
                SetGroupHelp("on");
            }
        }

        /// <summary>The administrator sets the help right of the Medewerkers group: "on", or null for off.</summary>
        private static void SetGroupHelp(string allowed)
        {
            var admin = new Browser("DOCROUTER\\beheer", "beheer");
            admin.Get("Settings.aspx");
            admin.Click("btnAdmin");
            // Opens the admin view and finds the Medewerkers row's Edit:n argument. The C#
            // string's four backslashes make the regex match a single literal backslash in the
            // group name.
            admin.PostBack("CCDynamicGrid1", Regex.Match(admin.Page, "<td>DOCROUTER\\\\Medewerkers</td>.*?(Edit:\\d+)", RegexOptions.Singleline).Groups[1].Value);
            // Saves the help right in field CCDynamicGrid1$f9; null posts no value, which turns
            // the right off.
            admin.PostBack("CCDynamicGrid1", "SaveEdit", "CCDynamicGrid1$f9", allowed);
        }
    }
}
