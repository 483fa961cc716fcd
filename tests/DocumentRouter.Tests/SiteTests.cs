using System.Net;
using Xunit;

namespace DocumentRouter.Tests
{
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
        }

        [Fact]
        public void UnknownUserIsAskedToSignIn()
        {
            var response = new Browser("DOCROUTER\\onbekend", "geheim").Get("Default.aspx");
            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
            Assert.Contains("Basic", response.Headers.WwwAuthenticate.ToString());
        }
    }
}
