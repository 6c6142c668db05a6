/*
 * Checks the quick link page, which is reached by id and password in the query string. A known id
 * with the right password shows the file and downloads it; a wrong password redirects to
 * QuickLinkInvalid.aspx; an unknown id redirects to QuickSendLogon.aspx. The expected bytes are
 * read from the file named by the QUICKLINK_FILE environment variable, so that variable must point
 * to the file the link serves.
 */
using System.IO;
using System.Linq;
using Xunit;

public class QuickLinkTests
{
    private static readonly string SharedFile = System.Environment.GetEnvironmentVariable("QUICKLINK_FILE");

    [Fact]
    public void TheLinkShowsItsFileAndDownloadsIt()
    {
        using (Browser browser = new Browser())
        {
            browser.Get("QuickLink.aspx?qlid=AA-12-BB&password=QUICKLINK_TEST_PASSWORD");
            Assert.Contains("<span id=\"FileName\">Sales 2009 Report.txt</span>", browser.Html);
            Assert.Contains("<span id=\"ExpiresOn\">July 14, 2020</span>", browser.Html);
            // As on the content page, the button only prepares the download, and a following GET
            // of Download.aspx answers the bytes.
            browser.PostBack("QuickLink.aspx", "DownloadButton=Download");
            Assert.Contains("reloadDownloadFrame();", browser.Html);
            Assert.Equal(File.ReadAllBytes(SharedFile), browser.GetBytes("Download.aspx"));
            Assert.Equal("attachment; filename=\"Sales 2009 Report.txt\"", browser.Response.Content.Headers.GetValues("content-disposition").Single());
        }
    }

    [Fact]
    public void AWrongPasswordLeadsToQuickLinkInvalid()
    {
        using (Browser browser = new Browser())
        {
            browser.Get("QuickLink.aspx?qlid=AA-12-BB&password=wrong");
            Assert.Equal("/QuickLinkInvalid.aspx", browser.Location);
        }
    }

    [Fact]
    public void AnUnknownIdLeadsToQuickSendLogonWhoseFormReachesTheFile()
    {
        using (Browser browser = new Browser())
        {
            browser.Get("QuickLink.aspx?qlid=XX-00-YY&password=any");
            Assert.Equal("/QuickSendLogon.aspx?ReturnUrl=/QuickLink.aspx", browser.Location);
            browser.Get(browser.Location);
            // The form submits by GET to QuickLink.aspx, so its fields, including qlid, become the
            // query string; the GET below does by hand what that form sends.
            Assert.Contains("<form method=\"get\" action=\"/QuickLink.aspx\">", browser.Html);
            Assert.Contains("name=\"qlid\"", browser.Html);
            browser.Get("/QuickLink.aspx?qlid=AA-12-BB&password=QUICKLINK_TEST_PASSWORD");
            Assert.Contains("<span id=\"FileName\">Sales 2009 Report.txt</span>", browser.Html);
        }
    }
}
