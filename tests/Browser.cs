using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A user's browser on the running site: keeps its cookies, reads the last page and posts
/// its forms back as a browser does.
/// </summary>
public sealed class Browser : IDisposable
{
    /// <summary>
    /// Both settings fall back to a local site and a data folder beside the tests.
    /// </summary>
    public static readonly Uri Site = new Uri(Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8080/");
    public static readonly string DataFolder = Environment.GetEnvironmentVariable("TEST_DATA") ?? "../data";

    private readonly HttpClient _client;

    public HttpResponseMessage Response { get; private set; }
    public string Html { get; private set; }

    public Browser()
    {
        // Redirects are not followed, so tests read Location from the redirect itself. The cookie
        // container keeps the site's session between requests.
        HttpClientHandler handler = new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false };
        _client = new HttpClient(handler) { BaseAddress = Site, Timeout = TimeSpan.FromMinutes(3) };
    }

    public string Location
    {
        get { return Response.Headers.Location == null ? null : Response.Headers.Location.OriginalString; }
    }

    public string Get(string url)
    {
        // Blocks on the result, since every test runs synchronously.
        return Read(_client.GetAsync(url).Result);
    }

    public string Post(string url, HttpContent content)
    {
        return Read(_client.PostAsync(url, content).Result);
    }

    private string Read(HttpResponseMessage response)
    {
        Response = response;
        Html = response.Content.ReadAsStringAsync().Result;
        return Html;
    }

    public byte[] GetBytes(string url)
    {
        Response = _client.GetAsync(url).Result;
        return Response.Content.ReadAsByteArrayAsync().Result;
    }

    /// <summary>
    /// Posts the last page's form back with what a browser sends (hidden and text inputs,
    /// checked check boxes) and the given "name=value" fields.
    /// </summary>
    public string PostBack(string url, params string[] fields)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        // Reads only double-quoted attributes. Names may hold "$" as the page's control names do.
        // Unchecked boxes are left out, and a checked box with no value sends "on", as browsers
        // do.
        foreach (Match input in Regex.Matches(Html, "<input [^>]*>"))
        {
            Dictionary<string, string> attributes = Regex.Matches(input.Value, "([\\w$]+)=\"([^\"]*)\"")
                .ToDictionary(a => a.Groups[1].Value, a => WebUtility.HtmlDecode(a.Groups[2].Value));
            string type = attributes.GetValueOrDefault("type");
            if (attributes.ContainsKey("name") && (type == "hidden" || type == "text" || (type == "checkbox" && attributes.ContainsKey("checked"))))
                form[attributes["name"]] = attributes.GetValueOrDefault("value", type == "checkbox" ? "on" : "");
        }
        foreach (string field in fields)
        {
            // Every field needs an "="; it splits at the first one, so a value may hold more.
            // These fields replace any scraped field of the same name.
            int eq = field.IndexOf('=');
            form[field.Substring(0, eq)] = field.Substring(eq + 1);
        }
        return Post(url, new FormUrlEncodedContent(form));
    }

    public void LogOn(string returnUrl = null)
    {
        // ReturnUrl is passed unescaped.
        string url = "Logon.aspx" + (returnUrl == null ? "" : "?ReturnUrl=" + returnUrl);
        Get(url);
        PostBack(url, "UserName=tester", "UserPassword=secret", "LogonButton=Log on");
    }

    /// <summary>
    /// Logs on and opens the content page in the folder given, through Go.
    /// </summary>
    public void Browse(string folder)
    {
        LogOn();
        Get("Content.aspx");
        // Go.x and Go.y are what a browser sends for a click on the image button Go.
        PostBack("Content.aspx", "RemoteLocationCombobox=" + folder, "Go.x=1", "Go.y=1");
    }

    public string[] Items
    {
        get { return Regex.Matches(Html, "<span id=\"[^\"]*RemoteContentNameLabel[^\"]*\">([^<]*)<").Select(m => m.Groups[1].Value).ToArray(); }
    }

    /// <summary>
    /// The naming prefix of the grid's row that shows the item of that name.
    /// </summary>
    public string Row(string name)
    {
        // Finds the row through its post back link, whose quotes the page writes as &#39;. The
        // result is a prefix such as RemoteContentListView$ctl03.
        Match row = Regex.Match(Html, "(RemoteContentListView\\$ctl\\d+)\\$RemoteContentItem&#39;,&#39;&#39;\\)\"><span [^>]*>" + Regex.Escape(name) + "<");
        Assert.True(row.Success, name + " is not listed");
        return row.Groups[1].Value;
    }

    public string Select(string name)
    {
        string box = Row(name) + "$ItemCheckBox";
        // Targeting the check box posts back as its own click would.
        return PostBack("Content.aspx", "__EVENTTARGET=" + box, box + "=on");
    }

    /// <summary>
    /// Clicks the name of the listed item: opens a folder, downloads a file.
    /// </summary>
    public string Open(string name)
    {
        return PostBack("Content.aspx", "__EVENTTARGET=" + Row(name) + "$RemoteContentItem");
    }

    public string Toolbar(string command)
    {
        return PostBack("Content.aspx", "__EVENTTARGET=RemoteToolbar", "__EVENTARGUMENT=" + command);
    }

    public bool Enabled(string command)
    {
        Match button = Regex.Match(Html, "<input type=\"button\"[^>]*RemoteToolbar&#39;,&#39;" + command + "&#39;\\)\"[^>]*>");
        Assert.True(button.Success, command + " has no button");
        // A button counts as disabled when "disabled" appears anywhere in its tag.
        return !button.Value.Contains("disabled");
    }

    public string Status
    {
        // Gives an empty string when the page shows no count.
        get { return Regex.Match(Html, "<td>(\\d+ folders and \\d+ files)</td>").Groups[1].Value; }
    }

    public string CurrentFolder
    {
        get { return Regex.Match(Html, "name=\"CurRemoteDir\" value=\"([^\"]*)\"").Groups[1].Value; }
    }

    /// <summary>
    /// A new folder of the test file system, with the files given as name and content;
    /// answers its path on the site.
    /// </summary>
    public static string Folder(string name, params string[] files)
    {
        string path = Path.Combine(DataFolder, name);
        if (Directory.Exists(path))
            Directory.Delete(path, true);
        Directory.CreateDirectory(path);
        // Entries are name/content pairs, and a trailing unpaired name is ignored. A name with "/"
        // also creates its folders.
        for (int i = 0; i + 1 < files.Length; i += 2)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(path, files[i])));
            File.WriteAllText(Path.Combine(path, files[i]), files[i + 1]);
        }
        return "/" + name;
    }

    public static string OnDisk(string sitePath)
    {
        // The leading "/" is trimmed because Path.Combine discards DataFolder when the second part
        // is rooted.
        return Path.Combine(DataFolder, sitePath.TrimStart('/'));
    }

    public void Dispose()
    {
        _client.Dispose();
    }
}
