using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace DocumentRouter.Tests
{
    /// <summary>The site as start.sh starts it (built already), on ports of its own, for the site tests.</summary>
    public class SiteFixture : IDisposable
    {
        public static readonly int Port = FreePort();
        public readonly string RunFolder = Path.Combine(Path.GetTempPath(), "docrouter-site-" + Guid.NewGuid().ToString("N"));
        private readonly Process start;

        /// <summary>A port on this machine that nothing listens on now.</summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public SiteFixture()
        {
            // Browsers that the tests run at the same time each get a connection of their own.
            ServicePointManager.DefaultConnectionLimit = 16;
            var info = new ProcessStartInfo("bash", Path.Combine(ArchiveFixture.RepositoryRoot, "start.sh")) { UseShellExecute = false };
            info.EnvironmentVariables["DOCROUTER_NO_BUILD"] = "1";
            info.EnvironmentVariables["DOCROUTER_PORT"] = Port.ToString();
            info.EnvironmentVariables["DOCROUTER_SMTP_PORT"] = FreePort().ToString();
            info.EnvironmentVariables["DOCROUTER_POOL_PORT"] = FreePort().ToString();
            info.EnvironmentVariables["DOCROUTER_FASTCGI_PORT"] = FreePort().ToString();
            info.EnvironmentVariables["DOCROUTER_RUN"] = RunFolder;
            start = Process.Start(info);
            for (int i = 0; i < 120; i++)
            {
                try
                {
                    using (var client = new HttpClient())
                    {
                        if (client.GetAsync(Url("Default.aspx")).Result.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            BehindTheCheck.Write(Path.Combine(RunFolder, "site"));
                            return;
                        }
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

        /// <summary>The copy of a licence-checking page whose first load goes on behind the check (BehindTheCheck).</summary>
        public static string Behind(string page)
        {
            return "http://localhost:" + Port + "/Behind/" + page;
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
        private readonly HttpClient client;
        private string url;
        public string Page { get; private set; }

        /// <summary>Another window of the same browser: the same user and session.</summary>
        public Browser(Browser same)
        {
            client = same.client;
        }

        public Browser(string user, string password)
        {
            // Redirects are followed here, so that the sign-in goes along as a browser sends it.
            client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false });
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password)));
            client.DefaultRequestHeaders.UserAgent.ParseAdd("DocumentRouter.Tests");
        }

        private HttpResponseMessage Read(HttpResponseMessage response)
        {
            while ((int)response.StatusCode >= 300 && (int)response.StatusCode < 400)
                response = client.GetAsync(new Uri(response.RequestMessage.RequestUri, response.Headers.Location)).Result;
            url = response.RequestMessage.RequestUri.ToString();
            Page = response.Content.ReadAsStringAsync().Result;
            return response;
        }

        public HttpResponseMessage Get(string page)
        {
            return Read(client.GetAsync(page.StartsWith("http") ? page : SiteFixture.Url(page)).Result);
        }

        /// <summary>The form's fields as the browser sends them: hidden and text inputs, checked boxes, the selected options.</summary>
        public Dictionary<string, string> Fields()
        {
            var fields = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(Page, "<input[^>]*>"))
            {
                string type = Attribute(input.Value, "type"), name = Attribute(input.Value, "name");
                if (name != null && (type == "hidden" || type == "text" || (type == "checkbox" && input.Value.Contains("checked"))))
                    fields[name] = Attribute(input.Value, "value") ?? (type == "checkbox" ? "on" : "");
            }
            foreach (Match select in Regex.Matches(Page, "<select name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                Match option = Regex.Match(select.Groups[2].Value, "<option (?:selected=\"selected\" value=\"([^\"]*)\"|value=\"([^\"]*)\" selected=\"selected\")");
                if (!option.Success)
                    option = Regex.Match(select.Groups[2].Value, "<option value=\"([^\"]*)\"");
                if (option.Success)
                    fields[WebUtility.HtmlDecode(select.Groups[1].Value)] = WebUtility.HtmlDecode(option.Groups[1].Value + option.Groups[2].Value);
            }
            foreach (Match area in Regex.Matches(Page, "<textarea name=\"([^\"]*)\"[^>]*>([^<]*)</textarea>"))
                fields[WebUtility.HtmlDecode(area.Groups[1].Value)] = WebUtility.HtmlDecode(area.Groups[2].Value).TrimStart('\r', '\n');
            return fields;
        }

        private static string Attribute(string tag, string name)
        {
            Match match = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            return match.Success ? WebUtility.HtmlDecode(match.Groups[1].Value) : null;
        }

        /// <summary>Posts the page back with its fields, changed by the pairs given (name, value, name, value...);
        /// a null value leaves the field out, as an unchecked box.</summary>
        public HttpResponseMessage Post(params string[] changes)
        {
            Dictionary<string, string> fields = Fields();
            for (int i = 0; i + 1 < changes.Length; i += 2)
            {
                if (changes[i + 1] == null)
                    fields.Remove(changes[i]);
                else
                    fields[changes[i]] = changes[i + 1];
            }
            return Read(client.PostAsync(url, new FormUrlEncodedContent(fields)).Result);
        }

        /// <summary>Posts this content, such as a form with a file, to the page.</summary>
        public HttpResponseMessage Send(HttpContent content)
        {
            return Read(client.PostAsync(url, content).Result);
        }

        public HttpResponseMessage Click(string button, params string[] changes)
        {
            // An image button posts where it was clicked, a submit button its name.
            bool image = Regex.IsMatch(Page, "<input type=\"image\" name=\"" + Regex.Escape(button) + "\"");
            var all = new List<string>(changes);
            all.AddRange(image ? new[] { button + ".x", "1", button + ".y", "1" } : new[] { button, "1" });
            return Post(all.ToArray());
        }

        public HttpResponseMessage PostBack(string target, string argument, params string[] changes)
        {
            var all = new List<string>(changes) { "__EVENTTARGET", target, "__EVENTARGUMENT", argument };
            return Post(all.ToArray());
        }

        /// <summary>The text of the element with this id.</summary>
        public string Text(string id)
        {
            Match match = Regex.Match(Page, "id=\"" + id + "\"[^>]*>([^<]*)<");
            return match.Success ? WebUtility.HtmlDecode(match.Groups[1].Value) : null;
        }

        /// <summary>The options (value, text) of the select list with this name.</summary>
        public List<KeyValuePair<string, string>> Options(string name)
        {
            var options = new List<KeyValuePair<string, string>>();
            Match select = Regex.Match(Page, "<select name=\"" + Regex.Escape(name) + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline);
            foreach (Match option in Regex.Matches(select.Groups[1].Value, "<option[^>]*value=\"([^\"]*)\"[^>]*>\\s*([^<]*?)\\s*</option>"))
                options.Add(new KeyValuePair<string, string>(WebUtility.HtmlDecode(option.Groups[1].Value), WebUtility.HtmlDecode(option.Groups[2].Value)));
            return options;
        }
    }
}
