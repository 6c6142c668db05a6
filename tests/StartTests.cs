/*
 * Checks the entry points with and without log on. Root and Default.aspx redirect to Content.aspx,
 * which redirects to Logon.aspx with a ReturnUrl until the browser is logged on. Logging on
 * answers 302 to Content.aspx, or to the ReturnUrl. Browser doesn't follow redirects, so each
 * step's Location header is read rather than followed.
 */
using System.Net;
using Xunit;

public class StartTests
{
    [Fact]
    public void RootLeadsToLogonWithReturnUrlWhenNotLoggedOn()
    {
        using (Browser browser = new Browser())
        {
            browser.Get("/");
            Assert.Equal("/Content.aspx", browser.Location);
            browser.Get("Default.aspx");
            Assert.Equal("/Content.aspx", browser.Location);
            browser.Get("Content.aspx");
            Assert.Equal("/Logon.aspx?ReturnUrl=/Content.aspx", browser.Location);
        }
    }

    [Fact]
    public void LogOnLeadsToContent()
    {
        using (Browser browser = new Browser())
        {
            browser.LogOn();
            Assert.Equal(HttpStatusCode.Found, browser.Response.StatusCode);
            Assert.Equal("/Content.aspx", browser.Location);
            browser.Get("Content.aspx");
            Assert.Equal(HttpStatusCode.OK, browser.Response.StatusCode);
            Assert.Contains("RemoteContentListView", browser.Html);
        }
    }

    [Fact]
    public void LogOnLeadsToReturnUrl()
    {
        using (Browser browser = new Browser())
        {
            browser.LogOn("/Test.aspx");
            Assert.Equal("/Test.aspx", browser.Location);
            // An absolute URL on another host is not used; logging on goes to Content.aspx
            // instead, while the site-relative /Test.aspx above is kept.
            browser.LogOn("http://elsewhere.example/");
            Assert.Equal("/Content.aspx", browser.Location);
        }
    }

    [Theory]
    [InlineData("QSNotActivated.aspx", "QuickSend is not activated")]
    [InlineData("QuickLinkInvalid.aspx", "quick link or its password is not valid")]
    [InlineData("WebUINotActivated.aspx", "web interface is not activated")]
    [InlineData("Test.aspx", "web interface is running")]
    public void InformationPageAnswersWithItsText(string page, string text)
    {
        using (Browser browser = new Browser())
        {
            browser.Get(page);
            Assert.Equal(HttpStatusCode.OK, browser.Response.StatusCode);
            // A substring of each page is enough; the rest of the markup is not checked.
            Assert.Contains(text, browser.Html);
        }
    }
}
