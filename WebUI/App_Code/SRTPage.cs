/*
 * Base page for the web UI. It lazily resolves and caches, per page instance, the hosting
 * connection context, the server and a file system object. At Page_Init it checks that the ASP.NET
 * session holds a logon token under "SRTCookie"; QuickLinkLogon sets that key and CleanupSession
 * clears it. The server comes from the connection context of the current worker request; when
 * there is none and test servers are allowed, a TestServer is used instead and _usingService is
 * cleared. The Test* classes after the page give in-memory versions of the interop record, table,
 * params, result and stream types. Almost every member catches exceptions and returns null, false,
 * an empty string or -1 instead of throwing.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using SRT.Titan.Interop;
using SRT.Titan.Hosting;

// Base page class which wraps and caches the UMI connection
public class SRTPage : Page
{    
    /// <summary>
    /// When true, GetServer falls back to a TestServer if no hosting connection is found.
    /// </summary>
    protected bool _testServerAllowed = true;

    // Derived classes may indicate whether this needs to be used with VFS or not
    protected bool _usingService = true;

    /// <summary>
    /// These three caches are filled by the properties below. A null result is not cached, so it is
    /// looked up again on the next access.
    /// </summary>
    private ConnectionContext mHttpContext;
    private IServer mServer;
    private FileSystem _fileSystem;

    private ConnectionContext SRTConnection
    {
        get
        {
            try
            {
                if (mHttpContext == null)
                    mHttpContext = GetActiveConnection();
            }
            catch
            {
            }
            return mHttpContext;
        }
    }

    /// <summary>
    /// GetServer can return null when there is no connection and test servers are off. In that case
    /// every access retries.
    /// </summary>
    public IServer SRTServer
    {
        get
        {
            try
            {
                if (mServer == null)
                    mServer = GetServer();
            }
            catch
            {
            }
            return mServer;
        }
    }
    /// <summary>
    /// If SRTServer is null, the NullReferenceException is logged and null is returned. Logging
    /// itself goes through SRTServer, and LogException swallows that second failure.
    /// </summary>
    public FileSystem SRTFileSystem
    {
        get
        {
            try
            {
                if (_fileSystem == null)
                {
                    _fileSystem = SRTServer.CreateFileSystem();
                }
            }
            catch (Exception err)
            {
                LogException(err);
            }
            return _fileSystem;
        }
    }

    // By default all derived SRT based pages will expect a session id, override
    // this to not receive a session cookie instance
    protected virtual bool RequiresLogon()
    {
        return true;
    }

    protected virtual bool IsDialog()
    {
        return false;
    }

    /// <summary>
    /// Sends the exception text to the server log. Any failure, including a null server, is
    /// ignored, so this never throws to its caller.
    /// </summary>
    protected void LogException(Exception e)
    {
        try
        {
            SRTServer.LogException(e.ToString());
        }
        catch
        {
        }
    }

    protected void RedirectToLogin()
    {
        try
        {
            if (!IsDialog())
                Response.Redirect("Logon.aspx?ReturnUrl=" + Request.ServerVariables["PATH_INFO"]);
        }
        catch (Exception err)
        {
            LogException(err);
        }
    }

    // A ReturnUrl may only be a path of this site: browsers take "//host", "/\host" and
    // "/<tab>/host" for another site
    public static bool IsLocalUrl(string url)
    {
        // "/Files.aspx" passes, while "//host", "/\host", "Files.aspx" and null all fail. The
        // lookahead rejects only the character right after the first slash.
        return url != null && System.Text.RegularExpressions.Regex.IsMatch(url, @"^/(?![/\\\s])");
    }

    /// <summary>
    /// Nothing happens for pages that override RequiresLogon to return false. Otherwise a null or
    /// empty token sends a normal page to the logon page and makes a dialog run its close script
    /// instead.
    /// </summary>
    private void ValidatePageSession()
    {
        try
        {
            if (RequiresLogon() && string.IsNullOrEmpty(GetSRTSession()))
            {
                if (!IsDialog())
                    Response.Redirect("Logon.aspx?ReturnUrl=" + Request.ServerVariables["PATH_INFO"]);
                else
                    CloseDialogAndRedirectToLogin();
            }
        }
        catch (Exception err)
        {
            LogException(err);
        }
    }

    /// <summary>
    /// Checks the session before any page content runs, so derived pages can assume a token exists
    /// when RequiresLogon is true.
    /// </summary>
    protected void Page_Init(object sender, EventArgs e)
    {
        try
        {
            ValidatePageSession();
        }
        catch (Exception err)
        {
            LogException(err);
        }
    }

    /// <summary>
    /// HttpContext implements IServiceProvider. The result is null when there is no current context
    /// or when the worker request is not an SRTWorkerRequest.
    /// </summary>
    public static SRTWorkerRequest GetWorkerRequest()
    {
        SRTWorkerRequest retVal = null;
        try
        {
            IServiceProvider sp = HttpContext.Current;

            if (sp != null)
            {
                HttpWorkerRequest req = (HttpWorkerRequest)sp.GetService(typeof(HttpWorkerRequest));
                retVal = req as SRTWorkerRequest;
            }
        }
        catch
        {
        }
        return retVal;
    }

    /// <summary>
    /// This method itself caches nothing; callers should use SRTServer to reuse the result. Only
    /// the fallback path clears _usingService.
    /// </summary>
    public IServer GetServer()
    {
        IServer server = null;

        try
        {
            if (SRTConnection != null)
            {
                server = SRTConnection.Server;
            }
            else
            {
                if (_testServerAllowed)
                {
                    server = new TestServer();
                    _usingService = false;
                }
            }
        }
        catch (Exception err)
        {
            LogException(err);
        }
        return server;
    }

    /// <summary>
    /// Works only if the page has a Label with the ID "InjectScript". Page.FindControl searches
    /// only the page's own naming container, so a label nested in another naming container is not
    /// found, and nothing is written.
    /// </summary>
    protected virtual void CloseDialogAndRedirectToLogin()
    {
        try
        {
            // Find a label named InjectScript and write the closedlg script into it
            Label l = Page.FindControl("InjectScript") as Label;
            if (l != null)
                l.Text = "<script>onInvalidDialogSession();</script>";
        }
        catch (Exception err)
        {
            LogException(err);
        }
    }

    protected virtual void CloseDialog(bool refresh)
    {
        try
        {
            // Find a label named InjectScript and write the closedlg script into it
            Label l = Page.FindControl("InjectScript") as Label;
            if (l != null)
            {
                if (refresh)
                    l.Text = "<script>CloseAndRefreshParentPage();</script>";
                else
                    l.Text = "<script>CloseRadDialog();</script>";
            }
        }
        catch (Exception err)
        {
            LogException(err);
        }
    }

    /// <summary>
    /// Only the string "1" gives true; a missing key or any other value gives false. A non-string
    /// value makes the cast throw, which is logged and gives false.
    /// </summary>
    public bool GetSessionIsQuickLink()
    {
        bool mIsQuickLink = false;

        try
        {
            string result = (string)Session["IsQuickLink"];
            if (!string.IsNullOrEmpty(result))
            {
                mIsQuickLink = result == "1";
            }
        }
        catch (Exception err)
        {
            LogException(err);
        }
        return mIsQuickLink;
    }

    /// <summary>
    /// Returns null when the key is absent. The initial "" is returned only if reading Session
    /// throws.
    /// </summary>
    public string GetSRTSession()
    {
        string sSession = "";

        try
        {
            sSession = (string)Session["SRTCookie"];
        }
        catch (Exception err)
        {
            LogException(err);
        }
        return sSession;
    }

    /// <summary>
    /// The getter validates first, so a missing token can start a redirect before the value, null
    /// or empty, is returned. Setting null clears the token.
    /// </summary>
    public string SRTSession
    {
        get
        {
            string sSession = "";

            // Get the session cookie from the session state and
            // return it.  clean it up if we get a null ref for any reason
            try
            {
                // Ensure this user is valid
                ValidatePageSession();

                sSession = GetSRTSession();
            }
            catch (Exception err)
            {
                LogException(err);
            }

            return sSession;
        }
        set
        {
            Session["SRTCookie"] = value;
        }
    }
    /// <summary>
    /// The url is a format string whose {0} becomes the theme: "~/App_Themes/{0}/x.gif" with Theme
    /// "main" gives "~/App_Themes/main/x.gif". A bad format is logged and gives "".
    /// </summary>
    public string GetThemedUrl(string url)
    {
        string sUrl = "";

        try
        {
            sUrl = string.Format(url, Theme);
        }
        catch (Exception err)
        {
            LogException(err);
        }
        return sUrl;
    }

    /// <summary>
    /// Order matters here. Logoff must read the token before SRTSession is set to null, and the
    /// inner try lets the session keys still be cleared when logoff fails.
    /// </summary>
    public void CleanupSession()
    {
        try
        {
            // Close the session on the filesystem side.
            try
            {
                SRTFileSystem.Logoff(SRTSession);
            }
            catch (Exception err)
            {
                LogException(err);
            }
            SRTSession = null;

            Session["DownloadItem"] = null;
            Session["MoveItem"] = null;
            Session["NewFolderParent"] = null;
            Session["PropertySource"] = null;
            Session["RenameOrigin"] = null;
            Session["IsQuickLink"] = null;
            Session["DownloadOriginalFile"] = null;
            Session["QuickLink"] = null;
            // Remove and assigning null both make later reads of a key return null.
            Session.Remove("CurRemoteDir");
            Session.Remove("UsersHomeDir");

        }
        catch (Exception err)
        {
            LogException(err);
        }
    }
    public static ConnectionContext GetActiveConnection()
    {
        ConnectionContext ctx = null;

        try
        {
            // Get the SRT worker request from the current Http context
            SRTWorkerRequest req = GetWorkerRequest();
            if (req != null)
            {
                // We can look up the associated IIS server context
                ctx = req.Context;
            }
        }
        catch
        {
        }
        return ctx;
    }

    /// <summary>
    /// ("/a", "b") gives "/a/b" and ("/", "b") gives "/b". A null path throws on EndsWith, which is
    /// logged, and the result is then just leaf, because null + leaf is leaf in C#.
    /// </summary>
    protected string ConcatenatePath(string path, string leaf)
    {
        try
        {

            if (!path.EndsWith("/"))
            {
                path += "/";
            }
        }
        catch (Exception err)
        {
            LogException(err);
        }

        return path + leaf;
    }

    // Utility helper method
    protected string GetImageFromType(object imageType)
    {
        // Only the type "Folder" gets the folder image; any other string gets the file image, and
        // a non-string or null gives null.
        string imgThumb = null;

        try
        {
            string sType = imageType as string;

            if (sType != null)
            {
                // base the thumbnail on the type if it's folder special case
                switch (sType)
                {
                    case "Folder":
                        imgThumb = "~/App_Themes/main/Images/folder.gif";
                        break;
                    default:
                        imgThumb = "~/App_Themes/main/Images/file.jpg";
                        break;
                }
            }
        }
        catch (Exception err)
        {
            LogException(err);
        }
        return imgThumb;
    }

    /// <summary>
    /// Logs on with empty credentials only to find out whether the module named by sValidate is
    /// available. Only ModuleNotAvail causes a redirect; any other result, including a returned
    /// session, is ignored.
    /// </summary>
    public void ValidateModule(string sValidate)
    {
        try
        {
            IServer server = SRTServer;

            FileSystem fs = server.CreateFileSystem();

            if (fs != null)
            {
                // REMOTE_ADDR is preferred, and UserHostAddress is used when that server variable
                // is empty.
                String ip = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
                if (string.IsNullOrEmpty(ip))
                {
                    ip = HttpContext.Current.Request.UserHostAddress;
                }

                ServerAPIResult result = fs.Logon("", "", ip, sValidate);

                if (result.ErrorCode == (int)CIS_Error.ModuleNotAvail)
                {
                    Response.Redirect("WebUINotActivated.aspx");
                }
            }

        }

        catch (Exception err)
        {
            LogException(err);
        }
    }

    /// <summary>
    /// Returns -1 when no file system is created or an exception occurs, and otherwise the server's
    /// error code. With bRedirect false, a failure just returns that code.
    /// </summary>
    protected int QuickLinkLogon(string passWord, bool bRedirect)
    {
        int ErrorCode = -1;
        try
        {
            IServer server = SRTServer;

            FileSystem fs = server.CreateFileSystem();

            if (fs != null)
            {
                string link = (string)Session["QuickLink"];
                if (string.IsNullOrEmpty(link))
                    link = "";

                String ip = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
                if (string.IsNullOrEmpty(ip))
                {
                    ip = HttpContext.Current.Request.UserHostAddress;
                }

                ServerAPIResult result = fs.Logon(link, passWord, ip, "QuickSend");
                ErrorCode = result.ErrorCode;

                if (result.ErrorCode != (int)CIS_Error.NoError)
                {
                    if (bRedirect)
                    {
                        if (result.ErrorCode == (int)CIS_Error.InvalidID)
                        {
                            Response.Redirect("QuickSendLogon.aspx?ReturnUrl=" + Request.ServerVariables["PATH_INFO"]);
                        }
                        else if (result.ErrorCode == (int)CIS_Error.ModuleNotAvail)
                        {
                            Response.Redirect("QSNotActivated.aspx");
                        }
                        else
                        {
                            // For the link value "test", a fixed HTML page is written straight to
                            // the response, and the response is ended instead of redirecting.
                            if (link == "test")
                            {
                                Response.Write(@"<html xmlns=""http://www.w3.org/1999/xhtml"" >
                        <head><link href=""App_Themes/main/StyleSheet.css"" type=""text/css"" rel=""stylesheet"" /><title>QuickSend Test Page
                        </title><link href=""App_Themes/main/StyleSheet.css"" type=""text/css"" rel=""stylesheet"" /></head>
                        <body><form name=""form1"" method=""post"" action=""QuickSendInvalid.aspx"" id=""form1"">
                        <div class=srtcls_header><nobr>
                        <img src=""App_Themes/main/Images/applogonheader.gif""/><img src=""App_Themes/main/Images/applogonheader_stretch.gif"" height=""91"" width=""100%"" />
                        <br /></nobr></div>&nbsp;&nbsp;<br />
                        <div class=""dataentry""><b>Cornerstone MFT QuickSend Access Test Successful!</b><br /><br />
                        <div class=""logonpoweredby""><a href=""http://www.vendor.example/products/cornerstone/"" title=""Cornerstone MFT"" target=""_blank"">
                        <img id=""Image1"" src=""Images/applogo_sm_logon.gif"" style=""border-style:None;border-width:0px;"" /></a></div><div class=""logonfooter"">
                        <div class=""logoncopyright"">Copyright © 2003-2010 Example Vendor Inc. All Rights Reserved.</div></div></form></body></html>                    
                    ");
                                Response.End();
                                return ErrorCode;
                            }
                            else
                            {
                                Response.Redirect("QuickLinkInvalid.aspx");
                            }

                        }

                    }
                    return ErrorCode;
                }
                else
                {
                    // The token must be stored first, because GetQuickLinkInfo reads it through
                    // SRTSession, which validates the session.
                    Session["SRTCookie"] = result.Result;
                    Session["IsQuickLink"] = "1";

                    GetQuickLinkInfo();
                }
            }

        }
        catch (Exception err)
        {
            LogException(err);
        }

        return ErrorCode;
    }

    /// <summary>
    /// Reads the "QuickLink" properties of the path held in Session["QuickLink"] and copies three
    /// string fields into session state. If Result is not a DataRecord, data is null and the
    /// NullReferenceException is logged.
    /// </summary>
    protected void GetQuickLinkInfo()
    {
        try
        {
            // Get the file system handler
            FileSystem fs = SRTServer.CreateFileSystem();

            if (fs != null)
            {
                // Read the properties of the quick link
                ServerAPIResult result = fs.GetProperties(this.SRTSession, (string)Session["QuickLink"], "QuickLink");
                if (result.ErrorCode == 0)
                {
                    DataRecord data = result.Result as DataRecord;

                    string origName = (string)data["OriginalName"];
                    string expires = (string)data["Expires"];
                    string desc = (string)data["Description"];

                    Session["DownloadOriginalFile"] = origName;
                    Session["ExpiresOn"] = expires;
                    Session["Description"] = desc;
                }
            }
        }
        catch (Exception err)
        {
            LogException(err);
        }
    }
}

/// <summary>
/// One name and value pair held by TestDataRow.
/// </summary>
class KVP
{
    public string key;
    public object value;
}

/// <summary>
/// An in-memory record kept as a list in insertion order, with names looked up linearly.
/// </summary>
public class TestDataRow : DataRecord
{
    public string GetColumnName(int idx)
    {
        return _map[idx].key;
    }

    public int Count
    {
        get
        {
            return _map.Count;
        }
    }

    public System.Collections.IEnumerator GetEnumerator()
    {
        throw new Exception("The method or operation is not implemented.");
    }

    private List<KVP> _map = new List<KVP>();

    public void Add(string name, object value)
    {
        KVP kvp = new KVP();

        kvp.key = name;
        kvp.value = value;

        _map.Add(kvp);
    }

    public object this[object Index]
    {
        get
        {
            // Names are matched exactly, and the first match wins; a missing name gives null. Any
            // other index is cast to int, and an out-of-range position throws.
            if (Index is string)
            {
                object retIndex = null;

                for (int i = 0; i < _map.Count; i++)
                {
                    if (_map[i].key == (string)Index)
                    {
                        retIndex = _map[i].value;
                        break;
                    }
                }
                return retIndex;
            }
            else
                return _map[(int)Index].value;
        }
        set
        {
            // The setter always appends. After Add("a", 1) and then setting "a" to 2, the getter
            // still returns 1.
            Add((string)Index, value);
        }
    }
}

/// <summary>
/// An in-memory table of TestDataRow records, read by position.
/// </summary>
public class TestDataTable : DataTable
{
    private List<TestDataRow> _rows = new List<TestDataRow>();

    public int Count
    {
        get
        {
            return _rows.Count;
        }
    }

    public System.Collections.IEnumerator GetEnumerator()
    {
        throw new Exception("The method or operation is not implemented.");
    }

    public DataRecord this[int Index]
    {
        get
        {
            return _rows [Index];
        }
    }

    public void AddRecord(TestDataRow tdr)
    {
        _rows.Add(tdr);
    }
}

/// <summary>
/// Holds only the two keys added in the constructor. Any other key throws KeyNotFoundException, and
/// a non-string index fails the cast.
/// </summary>
public class TestParams : Params 
{
    private Dictionary<string, string> _map;

    public TestParams()
    {
        _map = new Dictionary<string, string>();
        _map.Add("ServerName", "TestServer");        
        _map.Add("WebUINoAutoComplete", "0");
    }    
    #region IParams Members

    public int Count
    {
        get
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }

    public System.Collections.IEnumerator GetEnumerator()
    {
        throw new Exception("The method or operation is not implemented.");
    }

    public string this[object Index]
    {
        get
        {
            return _map[(string)Index];
        }        
    }
    #endregion
}

/// <summary>
/// A settable holder for an error code and a result object.
/// </summary>
public class TestServerAPIResult : ServerAPIResult 
{
    private int _errorCode;
    private object _result;

    #region IServerAPIResult Members

    public int ErrorCode
    {
        get
        {
            return _errorCode;
        }
        set
        {
            _errorCode = value;
        }
    }

    public object Result
    {
        get
        {
            return _result;
        }
        set
        {
            _result = value;
        }
    }

    #endregion
}

/// <summary>
/// Wraps a System.IO.Stream, either opened from a local path or passed in by the caller.
/// </summary>
public class TestStream : SRTStream  
{    
    public Stream _stream;
    private string _name;

    public TestStream(string path, int mode)
    {
        FileInfo fi = new FileInfo(path);
        _name = fi.Name;
        // Read-only opens an existing file for reading. SRTCreateIfNotExist calls Create, which
        // also overwrites an existing file. Any other mode calls OpenWrite, which opens or creates
        // the file without truncating it.
        if (mode == SRTOpenCommand.SRTReadOnly)
            _stream = fi.OpenRead();
        else if (mode == SRTOpenCommand.SRTCreateIfNotExist)
            _stream = fi.Create();
        else
            _stream = fi.OpenWrite();
    }

    public TestStream(Stream stream, string name)
    {
        _stream = stream;
        _name = name;
    }

    #region ISRTStream Members

    public IStream DataStream
    {
        get
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }

    public string Name
    {
        get
        {
            return _name;
        }
    }

    public object SRTItem
    {
        get
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }

    public void Close()
    {
        if (_stream != null)
            _stream.Close();
    }

    /// <summary>
    /// The arguments are in a different order from Stream.Read. The return value is the byte count
    /// actually read, which is 0 at end of stream.
    /// </summary>
    public int Read(int cnt, byte[] Buffer)
    {
        return _stream.Read(Buffer, 0, cnt);
    }

    public ServerAPIResult Write(byte[] Buffer, int cnt)
    {
        _stream.Write(Buffer, 0, cnt);
        TestServerAPIResult ar = new TestServerAPIResult();
        ar.ErrorCode = 0;
        return ar;
    }

    /// <summary>
    /// start is cast straight to SeekOrigin, so 0, 1 and 2 mean Begin, Current and End.
    /// </summary>
    public ServerAPIResult Seek(int from, uint start)
    {
        _stream.Seek(from, (SeekOrigin)start);
        TestServerAPIResult ar = new TestServerAPIResult();
        ar.ErrorCode = 1;
        return ar;
    }

    #endregion

}
