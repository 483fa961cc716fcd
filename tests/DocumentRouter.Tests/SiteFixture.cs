using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace DocumentRouter.Tests
{
    /// <summary>The site as start.sh starts it (built already), on ports of its own, for the site tests.</summary>
    public class SiteFixture : IDisposable
    {
        public const int Port = 18080;
        public readonly string RunFolder = Path.Combine(Path.GetTempPath(), "docrouter-site-" + Guid.NewGuid().ToString("N"));
        private readonly Process start;

        public SiteFixture()
        {
            var info = new ProcessStartInfo("bash", Path.Combine(ArchiveFixture.RepositoryRoot, "start.sh")) { UseShellExecute = false, RedirectStandardOutput = true };
            info.EnvironmentVariables["DOCROUTER_NO_BUILD"] = "1";
            info.EnvironmentVariables["DOCROUTER_PORT"] = Port.ToString();
            info.EnvironmentVariables["DOCROUTER_SMTP_PORT"] = "12525";
            info.EnvironmentVariables["DOCROUTER_POOL_PORT"] = "18086";
            info.EnvironmentVariables["DOCROUTER_FASTCGI_PORT"] = "19090";
            info.EnvironmentVariables["DOCROUTER_RUN"] = RunFolder;
            start = Process.Start(info);
            for (int i = 0; i < 120; i++)
            {
                try
                {
                    using (var client = new HttpClient())
                    {
                        if (client.GetAsync(Url("Default.aspx")).Result.StatusCode == HttpStatusCode.Unauthorized)
                            return;
                    }
                }
                catch (AggregateException)
                {
                }
                Thread.Sleep(500);
            }
            throw new InvalidOperationException("The site did not start.");
        }

        public static string Url(string page)
        {
            return "http://localhost:" + Port + "/DocumentRouter/" + page;
        }

        public void Dispose()
        {
            Process.Start("kill", "-TERM " + start.Id).WaitForExit();
            start.WaitForExit(20000);
            Directory.Delete(RunFolder, true);
        }
    }

    [CollectionDefinition("Site")]
    public class SiteCollection : ICollectionFixture<SiteFixture>
    {
    }

    /// <summary>A signed-in user's browser: keeps the session cookie and posts a page back with its own form fields.</summary>
    public class Browser
    {
        private readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
        public string Page { get; private set; }

        public Browser(string user, string password)
        {
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password)));
        }

        public HttpResponseMessage Get(string page)
        {
            HttpResponseMessage response = client.GetAsync(SiteFixture.Url(page)).Result;
            Page = response.Content.ReadAsStringAsync().Result;
            return response;
        }

        /// <summary>The text of the element with this id.</summary>
        public string Text(string id)
        {
            Match match = Regex.Match(Page, "id=\"" + id + "\"[^>]*>([^<]*)<");
            return match.Success ? WebUtility.HtmlDecode(match.Groups[1].Value) : null;
        }
    }
}
