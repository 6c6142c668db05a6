/*
 * Drives a SOAP web service end to end through Browser. Call wraps a method name and named string
 * arguments in a SOAP envelope, posts it to WebService.asmx, requires HTTP 200 and returns the
 * response element that has no namespace; ErrorCode reads its errorCode. Each test first builds a
 * folder with Browser.Folder. It then checks for "0" on success and "-1" on rejected requests, and
 * checks the returned data or the folder on disk through Browser.OnDisk.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Xml.Linq;
using Xunit;

public class WebServiceTests
{
    /// <summary>
    /// Arguments become child elements of the method element in the titan namespace, in the order
    /// given.
    /// </summary>
    private static XElement Call(string method, params (string Name, string Value)[] args)
    {
        XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
        XNamespace titan = "http://titan.org/";
        XElement envelope = new XElement(soap + "Envelope", new XElement(soap + "Body",
            new XElement(titan + method, args.Select(a => new XElement(titan + a.Name, a.Value)))));
        using (Browser browser = new Browser())
        {
            StringContent content = new StringContent(envelope.ToString(), Encoding.UTF8, "text/xml");
            // The SOAPAction value is the quoted method URI, which has the same namespace as the
            // body element.
            content.Headers.Add("SOAPAction", "\"http://titan.org/" + method + "\"");
            browser.Post("WebService.asmx", content);
            Assert.Equal(System.Net.HttpStatusCode.OK, browser.Response.StatusCode);
            // The string converts to an XName with no namespace, so only un-namespaced elements
            // match. Single fails the test unless exactly one is found.
            return XDocument.Parse(browser.Html).Descendants(method + "Response").Single(e => e.Name.Namespace == XNamespace.None);
        }
    }

    private static string ErrorCode(XElement response)
    {
        // A response with no errorCode element makes this throw instead of returning null.
        return response.Element("errorCode").Value;
    }

    [Fact]
    public void ListReturnsEachItem()
    {
        // The arguments come in path and content pairs. "sub/b.txt" creates the subdirectory sub,
        // so the top level holds a.txt and sub.
        string folder = Browser.Folder("service-list", "a.txt", "12345", "sub/b.txt", "x");
        XElement response = Call("List", ("session", "s"), ("path", folder), ("page", "0"), ("count", "-1"));
        Assert.Equal("0", ErrorCode(response));
        string[] names = response.Element("result").Elements("Name").Select(e => e.Value).OrderBy(n => n).ToArray();
        Assert.Equal(new[] { "a.txt", "sub" }, names);
        // Only a.txt gets a FileSize, equal to the five characters of "12345", so the directory
        // entry carries none.
        Assert.Equal(new[] { "5" }, response.Element("result").Elements("FileSize").Select(e => e.Value));
        Assert.Equal(2, response.Element("result").Elements("Attributes").Count());
        Assert.Equal(2, response.Element("result").Elements("LastModified").Count(e => double.TryParse(e.Value, out _)));
        // A path that climbs two levels above the test folder must be refused with "-1".
        Assert.Equal("-1", ErrorCode(Call("List", ("session", "s"), ("path", folder + "/../.."), ("page", "0"), ("count", "-1"))));
    }

    [Fact]
    public void FileOperationsChangeTheFolder()
    {
        string folder = Browser.Folder("service-files", "a.txt", "x", "old/b.txt", "y", "gone/c.txt", "z", "gone.txt", "w");
        // A non-recursive delete of the non-empty folder gone must fail and leave c.txt in place.
        Assert.Equal("-1", ErrorCode(Call("DeleteFolder", ("session", "s"), ("path", folder + "/gone"), ("bDelTree", "false"))));
        Assert.True(File.Exists(Browser.OnDisk(folder + "/gone/c.txt")));
        Assert.Equal("0", ErrorCode(Call("CreateFolder", ("session", "s"), ("path", folder + "/made"))));
        Assert.Equal("0", ErrorCode(Call("RenameFile", ("session", "s"), ("origPath", folder + "/a.txt"), ("destPath", folder + "/renamed.txt"))));
        Assert.Equal("0", ErrorCode(Call("RenameFolder", ("session", "s"), ("origPath", folder + "/old"), ("destPath", folder + "/new"))));
        Assert.Equal("0", ErrorCode(Call("DeleteFile", ("session", "s"), ("path", folder + "/gone.txt"))));
        Assert.Equal("0", ErrorCode(Call("DeleteFolder", ("session", "s"), ("path", folder + "/gone"), ("bDelTree", "true"))));
        // After these steps, a.txt has become renamed.txt and old has become new. Both gone.txt
        // and gone are removed, and made is added.
        string[] entries = Directory.GetFileSystemEntries(Browser.OnDisk(folder)).Select(Path.GetFileName).OrderBy(n => n).ToArray();
        Assert.Equal(new[] { "made", "new", "renamed.txt" }, entries);
        Assert.True(File.Exists(Browser.OnDisk(folder + "/new/b.txt")));
    }

    [Fact]
    public void QueriesAnswerWithoutError()
    {
        string folder = Browser.Folder("service-query", "a.txt", "x");
        XElement properties = Call("GetProperties", ("session", "s"), ("path", folder + "/a.txt"), ("properties", ""));
        Assert.Equal("0", ErrorCode(properties));
        Assert.Equal("a.txt", properties.Element("result").Element("Name").Value);
        XElement permissions = Call("GetPermissions", ("session", "s"), ("path", folder + "/a.txt"), ("perms", ""));
        Assert.Equal("0", ErrorCode(permissions));
        // The file must report exactly this permission string.
        Assert.Equal("RWADNMRLI", permissions.Element("result").Element("Permissions").Value);
        Assert.Equal("0", ErrorCode(Call("Logoff", ("session", "s"))));
        XNamespace titan = "http://titan.org/";
        using (Browser browser = new Browser())
        {
            // The envelope is written by hand rather than through Call. This check looks for
            // TestResult in the titan namespace, while Call accepts only an un-namespaced response
            // element.
            StringContent content = new StringContent("<?xml version=\"1.0\"?><Envelope xmlns=\"http://schemas.xmlsoap.org/soap/envelope/\"><Body><Test xmlns=\"http://titan.org/\" /></Body></Envelope>", Encoding.UTF8, "text/xml");
            content.Headers.Add("SOAPAction", "\"http://titan.org/Test\"");
            browser.Post("WebService.asmx", content);
            Assert.Contains("<HI", browser.Html);
            Assert.NotNull(XDocument.Parse(browser.Html).Descendants(titan + "TestResult").Single().Element("HI"));
        }
    }
}
