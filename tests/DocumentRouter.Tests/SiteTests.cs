/*
 * Checks the started site through signed-in Browser sessions: the main screen and its licence
 * error, the Basic challenge for an unknown user, and that the archives listed on Info.aspx match
 * those offered in the search pane for each user. The two helpers sign in with the user's own name
 * as password, which the tests rely on for every user.
 */
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace DocumentRouter.Tests
{
    /// <summary>
    /// Joins the "Site" collection, so all tests here share the one site that SiteFixture starts.
    /// </summary>
    [Collection("Site")]
    public class SiteTests
    {
        [Fact]
        public void SignedInUserGetsTheMainScreenWithTheLicenceError()
        {
            var browser = new Browser("DOCROUTER\\jan", "jan");
            Assert.Equal(HttpStatusCode.OK, browser.Get("Default.aspx").StatusCode);
            Assert.Equal("DocumentRouter", browser.Text("lblHeader"));
            Assert.Contains("id=\"btnTabReport\"", browser.Page);
            Assert.Contains("id=\"btnTabSendTo\"", browser.Page);
            Assert.Equal("Applicatie is niet goed geinstalleerd, neem contact op met uw beheerder.", browser.Text("lblError"));
            Assert.Contains("alert('Applicatie is niet goed geinstalleerd, neem contact op met uw beheerder.');", browser.Page);
        }

        [Fact]
        public void UnknownUserIsAskedToSignIn()
        {
            var response = new Browser("DOCROUTER\\onbekend", "geheim").Get("Default.aspx");
            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
            Assert.Contains("Basic", response.Headers.WwwAuthenticate.ToString());
        }
    
        /// <summary>The archives the pool service grants the user, as Info.aspx lists them.</summary>
        private static string[] GrantedArchives(string user)
        {
            var browser = new Browser("DOCROUTER\\" + user, user);
            Assert.Equal(HttpStatusCode.OK, browser.Get("Info.aspx").StatusCode);
            // Takes the text of the cell right after each "Web Database" label cell, in page
            // order.
            return Regex.Matches(browser.Page, @"Web Database</td><td[^>]*>([^<]*)<").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        /// <summary>The archives the main screen's search pane offers the user.</summary>
        private static string[] SearchArchives(string user)
        {
            var browser = new Browser("DOCROUTER\\" + user, user);
            browser.Get("Default.aspx");
            // The search pane's archive list is only in the page after this tab's postback.
            browser.Click("btnTabSearch");
            // Drops the option with an empty value so only archive names are compared.
            return browser.Options("SearchPane1$dpDatabases").Select(o => o.Value).Where(t => t != "").ToArray();
        }

        [Fact]
        public void EachUserGetsTheArchivesThatItsRolesGrant()
        {
            Assert.Equal(new[] { "Inkomende post", "Archief" }, GrantedArchives("jan"));
            // Sorted so the check does not depend on the order of the select list's options.
            Assert.Equal(new[] { "Archief", "Inkomende post" }, SearchArchives("jan").OrderBy(t => t).ToArray());
            Assert.Equal(new[] { "Inkomende post" }, GrantedArchives("marie"));
            Assert.Equal(new[] { "Inkomende post" }, SearchArchives("marie"));
            // A user with no granted archives gets one row with this text instead of an empty
            // list.
            Assert.Equal(new[] { "No Databases returned" }, GrantedArchives("gast"));
            Assert.Empty(SearchArchives("gast"));
        }
    }
}
