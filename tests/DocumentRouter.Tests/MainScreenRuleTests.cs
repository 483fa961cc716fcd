using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Web;
using BusinessLogicLibrary;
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
            HttpContext.Current = new HttpContext(new HttpRequest("Default.aspx", "http://localhost/Default.aspx", ""), new HttpResponse(TextWriter.Null));
            HttpContext.Current.User = new GenericPrincipal(new GenericIdentity(user), new string[0]);
            var pane = new ReportPane { Page = (System.Web.UI.Page)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(System.Web.UI.Page)) };
            try
            {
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
            Assert.Equal("*jan*", ConvertSearchValue("DOCROUTER\\jan", "*#USER*"));
            Assert.Equal("DOCROUTER\\jan", ConvertSearchValue("DOCROUTER\\jan", "#fulluser"));
            Assert.Equal("> " + DateTime.Now.AddDays(-31).ToShortDateString(), ConvertSearchValue("DOCROUTER\\jan", "> #now(-31)"));
        }

        [Fact]
        public void MailLinkComesBackUnchangedAndAChangedLinkIsRefused()
        {
            string link = BLAB_AbstractBusinessClass.TamperProofStringEncode("alchemy://localhost:3234/Inkomend/Inkomend.ald@3@marie#localhost", "sleutel");
            string value = link;
            Assert.True(BLAB_AbstractBusinessClass.TamperProofStringDecode(ref value, "sleutel"));
            Assert.Equal("alchemy://localhost:3234/Inkomend/Inkomend.ald@3@marie#localhost", value);

            string changed = BLAB_AbstractBusinessClass.TamperProofStringEncode("alchemy://localhost:3234/Inkomend/Inkomend.ald@4@marie#localhost", "sleutel").Split('-')[0] + "-" + link.Split('-')[1];
            Assert.Throws<ArgumentException>(() => BLAB_AbstractBusinessClass.TamperProofStringDecode(ref changed, "sleutel"));
        }

        /// <summary>The administrator changes a setting in the Settings grid.</summary>
        private static void SetSetting(string key, string value)
        {
            var admin = new Browser("DOCROUTER\\beheer", "beheer");
            admin.Get("Settings.aspx");
            string edit = Regex.Match(admin.Page, "<td>" + key + "</td>.*?__doPostBack\\(&#39;CCDynamicGrid1&#39;,&#39;(Edit:\\d+)&#39;\\)", RegexOptions.Singleline).Groups[1].Value;
            admin.PostBack("CCDynamicGrid1", edit);
            admin.PostBack("CCDynamicGrid1", "SaveEdit", "CCDynamicGrid1$f2", value);
        }

        [Fact]
        public void SettingsNarrowTheRightsOfTheGroups()
        {
            var jan = new Browser("DOCROUTER\\jan", "jan");
            SetSetting("AllowHelp", "false");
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
                SetSetting("AllowAdd", " true ");
            }
            jan.Get("Default.aspx");
            Assert.Contains("id=\"btnHelp\"", jan.Page);
            Assert.Contains("id=\"btnTabAdd\"", jan.Page);
        }
    }
}
