/*
 * End-to-end tests that drive the main screen through the Browser helper as signed-in users,
 * posting the same buttons, postback targets and field values a browser would, then checking the
 * returned HTML and the files under the fixture's run folder: the archive server's XML, the mail
 * sink's folder, the export folder and the site's action log. The private helpers read the page
 * with regular expressions: Search and Found read the search list, Select searches the inbox and
 * posts back the link of one title, ReportRows and PagerLink read the report grid, and
 * ReportPageWith combines them to page through the report. All tests share the SiteFixture of the
 * "Site" collection, so anything one test stores, hides or deletes stays in place for the tests
 * that run after it.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace DocumentRouter.Tests
{
    /// <summary>The jobs of the main screen, as a user runs them: every test has documents of its own.</summary>
    [Collection("Site")]
    public class MainScreenTests
    {
        /// <summary>
        /// The shared fixture; only its RunFolder is used here, as the root of the "server",
        /// "mail", "site" and "export" folders the tests read.
        /// </summary>
        private readonly SiteFixture site;

        public MainScreenTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// Archive addresses as the search and location lists take them as option values; Select
        /// always searches Inbox.
        /// </summary>
        private const string Inbox = "alchemy://localhost:3234/Inkomend/Inkomend.ald";
        private const string Archive = "alchemy://localhost:3234/Archief/Archief.ald";

        /// <summary>Opens the main screen, searches an archive and returns the titles found.</summary>
        private static string[] Search(Browser browser, string archive, string phrase, string profile)
        {
            // Each search starts from a fresh GET and then opens the search tab, so the search
            // pane's controls are on the form that the search click posts, whatever tab was shown
            // before.
            browser.Get("Default.aspx");
            browser.Click("btnTabSearch");
            // After the button's name come field name and value pairs: the archive address, the
            // full-text phrase and the profile text.
            browser.Click("SearchPane1$m_btnSearch", "SearchPane1$dpDatabases", archive, "SearchPane1$textPhrase", phrase, "SearchPane1$textProfile", profile);
            return Found(browser);
        }

        /// <summary>The titles in the search pane's list.</summary>
        private static string[] Found(Browser browser)
        {
            // A title is the text of a TableItemLink whose postback target is
            // SearchPane1$dgDocs$ctlNN$ctl01; the page writes the script's quotes as &#39;, so the
            // pattern matches that encoded form, and each title is HTML-decoded so it compares
            // equal to a plain string. Titles come back in page order.
            return Regex.Matches(browser.Page, "class=\"TableItemLink\" href=\"javascript:__doPostBack\\(&#39;SearchPane1\\$dgDocs\\$ctl\\d+\\$ctl01&#39;,&#39;&#39;\\)\">([^<]*)<").Cast<Match>().Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToArray();
        }

        /// <summary>Searches the inbox for the title and selects the document.</summary>
        private static Browser Select(string title)
        {
            // Every call logs in a new session, so the selection never shares view state with a
            // browser the caller already holds.
            var browser = new Browser("DOCROUTER\\jan", "jan");
            Search(browser, Inbox, title, "");
            // Regex.Escape keeps the title's characters literal, and the closing "<" makes the
            // link text equal the whole title, so a longer title that begins the same way does not
            // match. With no match, Groups[1].Value is empty and an empty target is posted back.
            Match link = Regex.Match(browser.Page, "__doPostBack\\(&#39;(SearchPane1\\$dgDocs\\$ctl\\d+\\$ctl01)&#39;,&#39;&#39;\\)\"[^>]*>" + Regex.Escape(title) + "<");
            // Posting back the link's target with an empty argument is what clicking it does; the
            // reply is the main screen with that document selected.
            browser.PostBack(link.Groups[1].Value, "");
            return browser;
        }

        /// <summary>On the Location tab, chooses the archive and then its folder.</summary>
        private static void ChooseLocation(Browser browser, string archive, string folder)
        {
            browser.Click("btnTabLocation");
            // The archive list posts back on change, so choosing an archive is a postback with the
            // list as target and the archive address as its new value; the reply carries that
            // archive's folder list.
            browser.PostBack("LocationPane1$dpLocation0", "", "LocationPane1$dpLocation0", archive);
            // Options yields pairs whose Key is the option's value and whose Value is its shown
            // text, so the folder is found by name and posted by its id; Single throws when the
            // name is missing or listed twice.
            string folderId = browser.Options("LocationPane1$dpLocation1").Single(o => o.Value == folder).Key;
            browser.Post("LocationPane1$dpLocation1", folderId);
        }

        /// <summary>The rows (number, title, target of the row's link) on the report pane's page.</summary>
        private static string[][] ReportRows(Browser browser)
        {
            // Singleline lets .*? cross lines between a row's number link (ctl00) and its title
            // link (ctl01), and the backreference \1 ties both to the same row control, so a
            // number is never paired with another row's title. For row ctl03 the result is
            // {number, decoded title, "ReportPane1$dgDocs$ctl03$ctl00"}.
            return Regex.Matches(browser.Page, "(ReportPane1\\$dgDocs\\$ctl\\d+)\\$ctl00&#39;,&#39;&#39;\\)\"[^>]*>(\\d+)</a>.*?\\1\\$ctl01&#39;,&#39;&#39;\\)\"[^>]*>([^<]*)<", RegexOptions.Singleline)
                .Cast<Match>().Select(m => new[] { m.Groups[2].Value, WebUtility.HtmlDecode(m.Groups[3].Value), m.Groups[1].Value + "$ctl00" }).ToArray();
        }

        /// <summary>The target of the report pager's link to this page, or null.</summary>
        private static string PagerLink(Browser browser, int page)
        {
            // The link text must be exactly the page number, so asking for page 1 does not match
            // the link to page 12. Without a link to that page, null comes back.
            Match link = Regex.Match(browser.Page, "<a href=\"javascript:__doPostBack\\(&#39;(ReportPane1\\$dgDocs\\$ctl\\d+\\$ctl\\d+)&#39;,&#39;&#39;\\)\">" + page + "</a>");
            return link.Success ? link.Groups[1].Value : null;
        }

        /// <summary>Opens the main screen behind the licence check and pages through the report to the title:
        /// the target of its link, or null when no page lists it.</summary>
        private static string ReportPageWith(Browser browser, string title)
        {
            // Every call starts from the first page; the loop counter begins at 2 because page 1
            // is already shown after this GET.
            browser.Get(SiteFixture.Behind("Default.aspx"));
            for (int page = 2; ; page++)
            {
                // Titles are compared after decoding and must match exactly.
                string[] row = ReportRows(browser).FirstOrDefault(r => r[1] == title);
                if (row != null)
                    return row[2];
                // With three pages the loop checks page 1, posts to page 2, checks, posts to page
                // 3, checks, and then finds no link to page 4 and returns null.
                string next = PagerLink(browser, page);
                if (next == null)
                    return null;
                browser.PostBack(next, "");
            }
        }

        /// <summary>The viewer's address of the shown document.</summary>
        private static string Viewer(Browser browser)
        {
            // The shown document sits in the ContentFrame iframe, whose src is HTML-encoded in the
            // markup, with &amp; between query parameters; decoding gives the address that can be
            // compared or requested. Without the iframe the result is empty.
            return WebUtility.HtmlDecode(Regex.Match(browser.Page, "<iframe id=\"ContentFrame\" src=\"([^\"]*)\"").Groups[1].Value);
        }

        /// <summary>The notification mails of the document with this title, as the mail sink keeps them.</summary>
        private string[] Mails(string title)
        {
            // The mail sink writes each message as its own file in mail/new. A mail is kept when
            // its subject contains the title, so a longer title that begins with this one also
            // counts.
            return Directory.GetFiles(Path.Combine(site.RunFolder, "mail", "new")).Select(File.ReadAllText)
                .Where(m => m.Contains("Subject: Nieuw document: " + title)).ToArray();
        }

        /// <summary>The link to the document in a notification mail.</summary>
        private static string Link(string mail)
        {
            // The first href in the mail, decoded; empty when the mail has none.
            return WebUtility.HtmlDecode(Regex.Match(mail, "href=\"([^\"]*)\"").Groups[1].Value);
        }

        /// <summary>The inbox archive as the engine stand-in keeps it.</summary>
        private XElement InboxFile()
        {
            // The inbox as the server keeps it in XML: the root carries LastBuiltID, and each Item
            // carries Title and ID attributes and one Value element per field, named by its Field
            // attribute.
            return XDocument.Load(Path.Combine(site.RunFolder, "server", "Inkomend", "Inkomend.ald")).Root;
        }

        /// <summary>
        /// The log is read again on each call, so it shows what earlier requests wrote; action and
        /// title are quoted in the filter expression, so both must match exactly.
        /// </summary>
        private DataRow[] LoggedActions(string action, string title)
        {
            var log = new DataSet();
            log.ReadXml(Path.Combine(site.RunFolder, "site", "Data", "Logs", "LogActions.xml"));
            return log.Tables["LogActions"].Select("Action = '" + action + "' AND Title = '" + title + "'");
        }

        [Fact]
        public void ReportListsItsDocumentsPageByPageAndMyPostWhatWasSentToMe()
        {
            // Sending the document to the user's own address is what puts it in that user's "Mijn
            // post" report, which the end of the test checks.
            Select("Parkeervergunning").Click("btnSend", "SendToPane1$SelectedMail", "jan@localhost");
            var jan = new Browser("DOCROUTER\\jan", "jan");
            // SiteFixture.Behind gives the address past the licence check, as the tests' own
            // comments describe it; on the normal address the check stops the main screen.
            jan.Get(SiteFixture.Behind("Default.aspx"));
            // A fresh main screen opens on the report named "Nieuwe post".
            Assert.Equal("Nieuwe post", jan.Fields()["ReportPane1$listReport"]);
            string[][] first = ReportRows(jan);
            // Five rows is the page size the test expects; more documents than that must exist for
            // a second page.
            Assert.Equal(5, first.Length);
            // The number column is the item id: on load the first row's document is shown, so the
            // viewer address ends with that number.
            Assert.EndsWith("?Database=Inkomende post&ItemID=" + first[0][0], Viewer(jan));
            jan.PostBack(PagerLink(jan, 2), "");
            string[][] second = ReportRows(jan);
            Assert.NotEmpty(second);
            // No number shows up on both pages, so paging moves on rather than repeating rows.
            Assert.Empty(second.Select(r => r[0]).Intersect(first.Select(r => r[0])));
            // Switching reports is a postback of the report list with the new report name as its
            // value.
            jan.PostBack("ReportPane1$listReport", "", "ReportPane1$listReport", "Mijn post");
            Assert.Contains(ReportRows(jan), r => r[1] == "Parkeervergunning");
        }

        [Fact]
        public void HiddenReportDocumentLeavesTheNewPostWithTheUserAsRecipientAndIsLogged()
        {
            var jan = new Browser("DOCROUTER\\jan", "jan");
            // The target is the row's number link, and posting it back selects that document for
            // the report pane's buttons.
            jan.PostBack(ReportPageWith(jan, "Melding storing"), "");
            jan.Click("ReportPane1$m_btnHide");
            // Once hidden, no page of the user's report lists the title.
            Assert.Null(ReportPageWith(jan, "Melding storing"));
            // Hiding keeps the item in the archive: its "Verzonden aan" value then holds the
            // user's own address.
            XElement item = InboxFile().Descendants("Item").Single(i => (string)i.Attribute("Title") == "Melding storing");
            Assert.Equal("jan@localhost", item.Elements("Value").Single(v => (string)v.Attribute("Field") == "Verzonden aan").Value);
            Assert.NotEmpty(LoggedActions("Hide document", "Melding storing"));
        }

        [Fact]
        public void DeletedReportDocumentIsGoneFromTheArchiveAndLogged()
        {
            var jan = new Browser("DOCROUTER\\jan", "jan");
            jan.PostBack(ReportPageWith(jan, "Bezwaarschrift"), "");
            jan.Click("ReportPane1$m_btnDelete");
            // StartsWith rather than equality: no item whose title begins with this one may
            // remain.
            Assert.DoesNotContain(InboxFile().Descendants("Item"), i => ((string)i.Attribute("Title")).StartsWith("Bezwaarschrift"));
            Assert.NotEmpty(LoggedActions("Delete document", "Bezwaarschrift"));
        }

        [Fact]
        public void RefreshBuildsTheArchiveAndTheReportListsTheUploadedDocument()
        {
            var user = new Browser("DOCROUTER\\jan", "jan");
            // The upload page is opened first because Upload posts the fields of the page the user
            // has open.
            user.Get(SiteFixture.Behind("UploadPage.aspx"));
            PagesTests.Upload(user, SiteFixture.Behind("UploadProfile.aspx"), Inbox, "Post 2026", "Storingsrapport.txt", "Rapport van de storing aan de verwarming.",
                "ProfilePane1$ProfileAfzender$ProfileAfzender_txt", "Installatiebedrijf Warmte");
            // The uploaded item's id; LastBuiltID below it shows the archive has not been built
            // since the upload.
            int id = (int)InboxFile().Descendants("Item").Single(i => (string)i.Attribute("Title") == "Storingsrapport.txt").Attribute("ID");
            Assert.True((int)InboxFile().Attribute("LastBuiltID") < id);

            var jan = new Browser("DOCROUTER\\jan", "jan");
            jan.Get(SiteFixture.Behind("Default.aspx"));
            // Refresh builds the archive, after which LastBuiltID reaches at least the new id and
            // the report lists the item.
            jan.Click("ReportPane1$m_btnRefresh");
            Assert.True((int)InboxFile().Attribute("LastBuiltID") >= id);
            Assert.NotNull(ReportPageWith(jan, "Storingsrapport.txt"));
        }

        [Fact]
        public void MailLinkBehindTheCheckShowsTheDocumentOrWarnsThatItIsDeleted()
        {
            Select("Aanmelding cursus").Click("btnSend", "SendToPane1$SelectedMail", "marie@localhost");
            // The mail links to /DocumentRouter/, where the licence check stops the main screen,
            // as the notification test shows; swapping in /Behind/ reaches the same page past the
            // check.
            string link = Link(Mails("Aanmelding cursus").Single()).Replace("/DocumentRouter/", "/Behind/");
            var marie = new Browser("DOCROUTER\\marie", "marie");
            marie.Get(link);
            // Following the link shows the report with the document and puts it in the viewer, so
            // the viewer address ends with the row's id.
            Assert.EndsWith("&ItemID=" + ReportRows(marie).Single(r => r[1] == "Aanmelding cursus")[0], Viewer(marie));
            marie.Click("ReportPane1$m_btnDelete");
            // The same link after the delete no longer lists the document and adds a warning alert
            // to the page.
            marie.Get(link);
            Assert.DoesNotContain(ReportRows(marie), r => r[1] == "Aanmelding cursus");
            Assert.Contains("radalert('Document is reeds gewist.');", marie.Page);
        }

        [Fact]
        public void SearchByFullTextAndByProfileValue()
        {
            var browser = new Browser("DOCROUTER\\jan", "jan");
            // A phrase searches the document text and profile text searches profile values; the
            // second result is sorted because its page order is not asserted.
            Assert.Equal(new[] { "Jaarverslag 2025" }, Search(browser, Inbox, "begroting", ""));
            Assert.Equal(new[] { "Klacht levering", "Verzoek om informatie" }, Search(browser, Inbox, "", "pietersen").OrderBy(t => t).ToArray());
        }

        [Fact]
        public void PagingShowsTheNextDocuments()
        {
            var browser = new Browser("DOCROUTER\\jan", "jan");
            // No phrase and profile text "*" give a result long enough for a second page.
            string[] first = Search(browser, Inbox, "", "*");
            Assert.Equal(5, first.Length);
            // The same pager link form as PagerLink, here in the search grid.
            Match page2 = Regex.Match(browser.Page, "<a href=\"javascript:__doPostBack\\(&#39;(SearchPane1\\$dgDocs\\$ctl\\d+\\$ctl\\d+)&#39;,&#39;&#39;\\)\">2</a>");
            browser.PostBack(page2.Groups[1].Value, "");
            string[] second = Found(browser);
            Assert.NotEmpty(second);
            Assert.Empty(second.Intersect(first));
            // A new search from the second page shows its only page.
            browser.Click("SearchPane1$m_btnSearch", "SearchPane1$textProfile", "", "SearchPane1$textPhrase", "begroting");
            Assert.Equal(new[] { "Jaarverslag 2025" }, Found(browser));
        }

        [Fact]
        public void SelectedDocumentIsShownInTheViewer()
        {
            Browser browser = Select("Jaarverslag 2025");
            string viewer = Viewer(browser);
            // The viewer names the archive by its display name, "Inkomende post", not by its
            // address.
            Assert.Contains("AlchemyWeb/ViewItemPage.aspx?Database=Inkomende post&ItemID=5", viewer);
            // Requesting the viewer address returns the item page, whose title and text spans are
            // then read.
            browser.Get(viewer);
            Assert.Equal("Jaarverslag 2025", browser.Text("ItemTitle"));
            Assert.Contains("begroting", browser.Text("ItemText"));
        }

        [Fact]
        public void LeftAndRightTabsSwitchThePanes()
        {
            Browser browser = Select("Jaarverslag 2025");
            // Select leaves the search tab open.
            Assert.Contains("SearchPane1_dpDatabases", browser.Page);
            browser.Click("btnTabProfile");
            Assert.Contains("ProfilePane1_dpProfile", browser.Page);
            // The profile tab shows its pane in place of the send pane.
            Assert.DoesNotContain("SendToPane1_ListMail2", browser.Page);
            browser.Click("btnTabReport");
            Assert.Contains("ReportPane1_listReport", browser.Page);
            Assert.DoesNotContain("SearchPane1_dpDatabases", browser.Page);
            // Click returns the response after redirects, so its request URI is the page the add
            // tab ends on.
            Assert.EndsWith("UploadPage.aspx", browser.Click("btnTabAdd").RequestMessage.RequestUri.AbsolutePath);

            // With the Location tab open on another archive, a left tab keeps the selected document's profile.
            browser = Select("Offerte Bouwbedrijf Jansen");
            // The Location tab is left open on another archive and folder before a left tab is
            // clicked.
            ChooseLocation(browser, Archive, "Facturen");
            browser.Click("btnTabSearch");
            Assert.Equal("Bouwbedrijf Jansen", browser.Fields()["ProfilePane1$ProfileAfzender$ProfileAfzender_txt"]);
        }

        [Fact]
        public void LocationListsTheArchiveFoldersAndAnswersTheFolderRequest()
        {
            Browser browser = Select("Jaarverslag 2025");
            browser.Click("btnTabLocation");
            // The archive list shows display names and posts addresses.
            Assert.Contains(browser.Options("LocationPane1$dpLocation0"), o => o.Value == "Archief");
            browser.PostBack("LocationPane1$dpLocation0", "", "LocationPane1$dpLocation0", Archive);
            // The folder list starts with an empty option, then the archive's top folders in the
            // server's order.
            Assert.Equal(new[] { "", "Facturen", "Contracten" }, browser.Options("LocationPane1$dpLocation1").Select(o => o.Value).ToArray());

            // RequestFolders asks Default.aspx for an XML list: with 1 and DocID 0 the top
            // folders, each a name and docid; with 2 and DocID 1 the folders under the folder with
            // id 1, under ComboName 2.
            browser.Get("Default.aspx?RequestFolders=1&DocID=0&DBPath=" + WebUtility.UrlEncode(Archive));
            Assert.Contains("<folder><name>Contracten</name><docid>3</docid></folder>", browser.Page);
            browser.Get("Default.aspx?RequestFolders=2&DocID=1&DBPath=" + WebUtility.UrlEncode(Archive));
            // The expected text includes the line breaks and the space before each folder element,
            // so the layout of the reply must match exactly.
            Assert.Contains("<ComboName>2</ComboName>\n<folders>\n <folder><name>2026</name><docid>4</docid></folder>\n</folders>", browser.Page);
        }

        [Fact]
        public void StoreMovesTheDocumentIntoTheFolderAndExportsIt()
        {
            Browser browser = Select("Offerte schilderwerk");
            ChooseLocation(browser, Archive, "Contracten");
            // Store with an amount and the export box checked; afterwards the document is no
            // longer found in the inbox and is found in the archive.
            browser.Click("btnStore", "ProfilePane1$ProfileBedrag$ProfileBedrag_txt", "950", "ProfilePane1$ProfileExportDocument", "on");
            Assert.Null(browser.Text("lblError"));
            // A separate session searches the inbox, so the storing browser's page is not changed
            // before it searches the archive.
            Assert.Empty(Search(new Browser("DOCROUTER\\jan", "jan"), Inbox, "gevel", ""));
            Assert.Equal(new[] { "Offerte schilderwerk" }, Search(browser, Archive, "gevel", ""));
            // Export writes the document and an .xml file holding its profile values into
            // export/<archive name>; the file names have a prefix before "_", hence the wildcard.
            string export = Path.Combine(site.RunFolder, "export", "Archief");
            Assert.Contains("schilderwerk", File.ReadAllText(Directory.GetFiles(export, "*_Offerte schilderwerk.txt").Single()));
            Assert.Contains("Schildersbedrijf Kwast", File.ReadAllText(Directory.GetFiles(export, "*_Offerte schilderwerk.txt.xml").Single()));

            // A recipient list that cannot be written is reported, not passed over.
            browser = Select("Factuur energie");
            ChooseLocation(browser, Archive, "Facturen");
            // SendToField points the recipient list at the "Paginas" field, which the validation
            // test shows takes only digits; the finally block restores "Verzonden aan" even when
            // the click throws, so later tests see the normal setting.
            MainScreenRuleTests.SetSetting("SendToField", "Paginas");
            try
            {
                browser.Click("btnStore", "ProfilePane1$ProfileBedrag$ProfileBedrag_txt", "80");
            }
            finally
            {
                MainScreenRuleTests.SetSetting("SendToField", "Verzonden aan");
            }
            // The error is read from the page the click returned, after the setting was restored.
            Assert.Equal("Kan e-mail niet toevoegen aan document, probeer het later nogmaals.", browser.Text("lblError"));
        }

        [Fact]
        public void PublishCopiesTheDocumentAndGoesOnToSending()
        {
            Browser browser = Select("Aanvraag subsidie");
            ChooseLocation(browser, Archive, "Facturen");
            browser.Click("btnPublish", "ProfilePane1$ProfileBedrag$ProfileBedrag_txt", "0");
            Assert.Null(browser.Text("lblError"));
            // Tab buttons are input elements, and the active one carries the TabButtonActive
            // class: after publishing, the send tab is active.
            Assert.Contains("class=\"TabButtonActive\"", Regex.Match(browser.Page, "<input[^>]*id=\"btnTabSendTo\"[^>]*>").Value);
            Assert.Equal(new[] { "Aanvraag subsidie" }, Search(browser, Archive, "monument", ""));
        }

        [Fact]
        public void NotificationMailReachesEachRecipientOnceWithALinkToTheDocument()
        {
            Browser browser = Select("Klacht levering");
            // Three addresses, one repeated in upper case; two mails means a repeated address is
            // mailed once regardless of case.
            browser.Click("btnSend", "SendToPane1$SelectedMail", "marie@localhost; jan@localhost; MARIE@localhost");
            Assert.Null(browser.Text("lblError"));
            string[] mails = Mails("Klacht levering");
            Assert.Equal(2, mails.Length);
            // Single also proves the first recipient got exactly one mail.
            string mail = mails.Single(m => m.Contains("To: marie@localhost"));
            // The mail body carries the document's profile values.
            Assert.Contains("Afzender: Pietersen", mail);
            string link = Link(mail);
            // The link points at the main screen on its normal address, with a Page parameter.
            Assert.Contains("/DocumentRouter/Default.aspx?Page=", link);
            // The link opens the main screen, where the licence check, which stays in force, stops it.
            var marie = new Browser("DOCROUTER\\marie", "marie");
            marie.Get(link);
            Assert.Equal("Applicatie is niet goed geinstalleerd, neem contact op met uw beheerder.", marie.Text("lblError"));
        }

        [Fact]
        public void SavedProfileIsStoredAndLogged()
        {
            Browser browser = Select("Nieuwsbrief december");
            browser.Click("btnTabProfile");
            // Saving writes the new sender; a new session that selects the document reads it back
            // from the profile tab.
            browser.Click("btnSave", "ProfilePane1$ProfileAfzender$ProfileAfzender_txt", "Drukkerij Van Dijk");
            Assert.Null(browser.Text("lblError"));
            Browser again = Select("Nieuwsbrief december");
            again.Click("btnTabProfile");
            Assert.Equal("Drukkerij Van Dijk", again.Fields()["ProfilePane1$ProfileAfzender$ProfileAfzender_txt"]);
            string log = File.ReadAllText(Path.Combine(site.RunFolder, "site", "Data", "Logs", "LogActions.xml"));
            // The log keeps the action and the new value as elements of their own.
            Assert.Contains("<Action>Profile saved</Action>", log);
            Assert.Contains("<NewValue>Drukkerij Van Dijk</NewValue>", log);
        }

        [Fact]
        public void ProfileIsValidatedBeforeItIsSaved()
        {
            Browser browser = Select("Nieuwsbrief december");
            browser.Click("btnTabProfile");
            // Letters in the pages field are refused with a digits-only message.
            browser.Click("btnSave", "ProfilePane1$ProfilePaginas$ProfilePaginas_txt", "twaalf");
            Assert.Contains("Alleen cijfers", browser.Text("lblError"));
            // With the pages field valid and the sender emptied, the error names the sender field
            // instead.
            browser.Click("btnSave", "ProfilePane1$ProfilePaginas$ProfilePaginas_txt", "12", "ProfilePane1$ProfileAfzender$ProfileAfzender_txt", "");
            Assert.Contains("Afzender", browser.Text("lblError"));
        }

        [Fact]
        public void StoredValuesFillTheEmptyFieldsOfTheNextDocument()
        {
            var browser = new Browser("DOCROUTER\\jan", "jan");
            // Both results share the profile value; the first listed is the selected document that
            // Store acts on.
            Assert.Equal(new[] { "Uitnodiging vergadering", "Jaarverslag 2025" }, Search(browser, Inbox, "", "gemeente"));
            ChooseLocation(browser, Archive, "Contracten");
            // The save-unknown-values box keeps the entered amount for the next document.
            browser.Click("btnStore", "ProfilePane1$ProfileBedrag$ProfileBedrag_txt", "75", "ProfilePane1$chkSaveUnknownProfileValues", "on");
            // Only the other document remains in the list, and its empty amount field shows the
            // stored "75".
            Assert.Equal(new[] { "Jaarverslag 2025" }, Found(browser));
            Assert.Equal("75", browser.Fields()["ProfilePane1$ProfileBedrag$ProfileBedrag_txt"]);
        }

        [Fact]
        public void PaneCollapsesAndExpands()
        {
            Browser browser = Select("Jaarverslag 2025");
            // The pane's content table is in the page only while the pane is open; the image
            // button collapses it and a second click opens it again.
            Assert.Contains("id=\"SendToPane1_tbContent\"", browser.Page);
            browser.Click("SendToPane1$imgbtnID");
            Assert.DoesNotContain("id=\"SendToPane1_tbContent\"", browser.Page);
            browser.Click("SendToPane1$imgbtnID");
            Assert.Contains("id=\"SendToPane1_tbContent\"", browser.Page);
        }

        [Fact]
        public void HeaderButtonsLeadToTheOtherPagesAndLogOut()
        {
            // The administrator account is used, since Settings refuses ordinary users.
            var browser = new Browser("DOCROUTER\\beheer", "beheer");
            browser.Get("Default.aspx");
            // Each button is clicked from a freshly loaded main screen, and the redirect target is
            // read from the final request URI.
            Assert.EndsWith("/Settings.aspx", browser.Click("btnSettings").RequestMessage.RequestUri.AbsolutePath);
            browser.Get("Default.aspx");
            Assert.EndsWith("/Help.aspx", browser.Click("btnHelp").RequestMessage.RequestUri.AbsolutePath);
            browser.Get("Default.aspx");
            Assert.EndsWith("/ActionReport.aspx", browser.Click("btnActionReport").RequestMessage.RequestUri.AbsolutePath);
            browser.Get("Default.aspx");
            browser.Click("btnLogOut");
            // Logging out returns a page whose script sends the browser to the logout address
            // built on the fixture's port.
            Assert.Contains("self.location.href = sAlchemyLogout", browser.Page);
            Assert.Contains("var sAlchemyLogout = 'http://localhost:" + SiteFixture.Port + "/AlchemyWeb/LogOut.aspx'", browser.Page);
        }
    }
}
