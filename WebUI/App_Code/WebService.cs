using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Runtime.Serialization.Formatters;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;
using SRT.Titan.Interop;
using SRT.Titan.Hosting;

/*
	ListFilter Values:
	0 - List all child items
	1 - List all directories only
	2 - List all files only
*/

public enum ListFilter {All, Folders, Files};

/// <summary>
/// Summary description for WebService
/// </summary>
[WebService(Namespace = "http://titan.org/")]
[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
public sealed class WebService : System.Web.Services.WebService {

	//Should only be used for testing/evaluation purposes, Server-side actually manages the session cookie.
	protected bool _testServerAllowed = true;

	ConnectionContext _httpContext;
	/// <summary>
	/// Returns the active Titan httpcontext being executed in this web request
	/// </summary>
	private ConnectionContext SRTConnection
	{
		// The connection is looked up once and cached. Errors are swallowed, so a null here is
		// looked up again on the next access.
		get	
		{
			try
			{	
				if (_httpContext == null)
				{
					_httpContext = GetActiveConnection();

				}
			}
			catch { }
			return _httpContext;
		}
	}

	IServer _server;
	/// <summary>
	/// Returns the server in the Titan httpcontext being executed in this web request
	/// </summary>

	public IServer SRTServer
	{
		// Cached like SRTConnection. When there is no live connection, GetServer may hand back a
		// TestServer instead.
		get	
		{ 
			try
			{	
				if (_server == null)
				{
					_server = GetServer();
				}
			}
			catch { }
			return _server; 
		}
	}

	//Returns the value of the Titan session 
	public string GetSRTSession()
	{
		// This is the token stored by Logon after a successful log on. It is null before that.
		return ((string)(Session["SRTCookie"]));
	}
    /// <summary>
    /// Returns null when the request is not served through an SRTWorkerRequest, or on any error.
    /// </summary>
    public static ConnectionContext GetActiveConnection()
    {
        ConnectionContext result = null;
        try
        {
			SRTWorkerRequest worker = WebService.GetWorkerRequest();
			if (worker != null)
			{
				result = worker.Context;
			}
        }
        catch {}
    	return result;
    }
		
	/// <summary>
	/// Gets the active instance of the SRTServer object.
	/// </summary>
	/// <returns>An IServer object if successful or null otherwise</returns>
	public IServer GetServer()
	{
		// The live connection's server wins. TestServer is used only when there is no connection
		// and test servers are allowed, and _usingService is then cleared to record that.
		IServer server = null;
		try
		{
			if (this.SRTConnection != null)
			{
				server = this.SRTConnection.Server;
			}
			else if(_testServerAllowed)
			{
				server = new TestServer();
				_usingService = false;
			}
		}
		catch {}
		return server;
	}
	protected bool _usingService = true;
	public WebService () {
	}
	
	/// <summary>
	/// Builds "&lt;{methodName}Response&gt;" with an errorCode, then either an errorMessage or a
	/// result block. For example, List with code 0 and no record gives
	/// "&lt;ListResponse&gt;&lt;errorCode&gt;0&lt;/errorCode&gt;&lt;/ListResponse&gt;". A null
	/// result means the call threw, and it is reported as -1.
	/// </summary>
	private XmlDataDocument ProcessAPIResult(string methodName, ServerAPIResult result)
	{
		XmlDataDocument xdd = new XmlDataDocument();

		try
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder("<");
			sb.Append(methodName);
			sb.Append("Response>");
			sb.Append(string.Format("<errorCode>{0}</errorCode>\r\n", result == null? -1 : result.ErrorCode));
			if (result != null)
			{
				if (result.ErrorCode != 0) 
				{
					
					sb.Append(string.Format("<errorMessage>{0}</errorMessage>\r\n", this.SRTServer.GetErrorMessage(result.ErrorCode)));
				}
				else
				{
					DataTable dt = result.Result as DataTable;
					DataRecord record = result.Result as DataRecord;
					if (dt != null || record != null)
					{
						sb.Append("<result>\r\n");
						//Loop around the records, or take the one record
						int recordCount = dt != null ? dt.Count : 1;
						if (recordCount > 0)
						{
							for (int i = 0; i < recordCount; i++)
							{
								DataRecord row = dt != null ? dt[i] : record;
								int columnCount = row.Count;
								for (int j = 0; j < columnCount; j++)
								{
									string key = row.GetColumnName(j);
									object value = row[j];
									//Output only if the value is not NULL
									if (!string.IsNullOrEmpty(key) && value != null)
									{
										sb.Append("<" + key + ">");
										sb.Append(System.Security.SecurityElement.Escape(value.ToString()));
										sb.Append("</" + key + ">\r\n");
									}
								}
                    
							}
						}
						sb.Append("</result>\r\n");

					}
				}
			}
			sb.Append("</");
			sb.Append(methodName);
			sb.Append("Response>");

			// If the built text fails to parse, the catch leaves the document empty.
			xdd.LoadXml(sb.ToString());

		}
		catch{}
		return xdd;
	}

	/// <summary>
	/// Returns null outside an HTTP request or when the host's worker request is not an
	/// SRTWorkerRequest.
	/// </summary>
	static public SRTWorkerRequest GetWorkerRequest()
	{
		SRTWorkerRequest request = null;
		try
		{

			IServiceProvider sp = HttpContext.Current;
			if (sp != null)
			{
				HttpWorkerRequest wr = (HttpWorkerRequest) sp.GetService(typeof(HttpWorkerRequest));
				request = wr as SRTWorkerRequest;
			}
		}
		catch {}
		return request;
	}

	[WebMethod]
	public XmlDataDocument Test ()
	{
		XmlDataDocument xdd = new XmlDataDocument();
		try
		{
			// Fixed reply used to check that the service answers at all.
			xdd.InnerXml = "<HI/>";
		}
		catch
		{
		}
		return xdd;
	}

	/*
		List method
			Session - the session cookie received from the Logon method.
			Path - the path of a folder we want to query.
			Page - the page that will be returned.
			Count - the number of records per page.
		Returns an XML document in the format described in the AXWS API Spec.
	*/
	[WebMethod]
	public XmlDataDocument List (string session, string path, int page, int count)
	{
		ServerAPIResult result = null;
		try
		{
			// Create an list API file system object
			result = SRTServer.CreateFileSystem().List(session, path, page, count);
		}
		catch {}
		// Any exception leaves result null, which ProcessAPIResult reports as errorCode -1.
		return ProcessAPIResult("List", result);
	}

	/*
		CreateFolder:
			Session - the session cookie received from the Logon method.
			Path - where do we want to create the folder.
		Returns an XML document in the format described in the AXWS API Spec.
	*/
	[WebMethod]
	public XmlDataDocument CreateFolder (string session, string path)
	{
		ServerAPIResult result = null;
		try
		{
			// Create an list API file system object
			result = SRTServer.CreateFileSystem().CreateFolder(session, path);
		}
		catch {}
		return ProcessAPIResult("CreateFolder", result);
	}

	/*
		DeleteFile:
			Session - the session cookie received from the Logon method.
			path - fully qualified path specifying the file to delete.
		Returns an XML document in the format described in the AXWS API Spec.
	
	*/
	[WebMethod]
	public XmlDataDocument DeleteFile (string session, string path)
	{
		// These calls return only an int, so the result object is made here to carry it. On an
		// exception it is set to null so that -1 is reported.
		WebServerAPIResult result = new WebServerAPIResult();
		try
		{
			result.ErrorCode = SRTServer.CreateFileSystem().DeleteFile(session, path);
		}
		catch { result = null; }
		return ProcessAPIResult("DeleteFile", result);
	}
	
	/*
		DeleteFolder:
			Session - the session cookie received from the Logon method.
			path - fully qualified path specifying the folder to delete..
			bDelTree - specifies whether the file system should delete folder and all content.
		Returns an XML document in the format described in the AXWS API Spec.
	*/
	[WebMethod]
	public XmlDataDocument DeleteFolder (string session, string path, bool bDelTree)
	{
		WebServerAPIResult result = new WebServerAPIResult();
		try
		{
			// Convert.ToInt32(bool) passes 1 for true and 0 for false.
			result.ErrorCode = SRTServer.CreateFileSystem().DeleteFolder(session, path, Convert.ToInt32(bDelTree));
		}
		catch { result = null; }
		return ProcessAPIResult("DeleteFolder", result);
	}

	/*
		GetProperties:
			Session - the session cookie received from the Logon method.
			path - Fully qualified path to a file or folder to query about.
			Properties - What we want to get back.
		Returns an XML document in the format described in the AXWS API Spec.
	*/

	[WebMethod]
	public XmlDataDocument GetProperties (string session, string path, string properties) 
	{
		ServerAPIResult result = null;
		try
		{
			result = SRTServer.CreateFileSystem().GetProperties(session, path, properties);
		}
		catch {}
		return ProcessAPIResult("GetProperties", result);
	}

	/*
		GetPermissions:
			Session - the session cookie received from the Logon method.
			path - Fully qualified path to a file or folder to query about.
			Returns an XML document in the format described in the AXWS API Spec.
	*/
	[WebMethod]
	public XmlDataDocument GetPermissions (string session, string path, string perms)
	{
		WebServerAPIResult result = new WebServerAPIResult();
		try
		{
			// The out argument overwrites perms, so the caller's perms value is never used. The
			// single Permissions column becomes one Permissions element.
			result.ErrorCode = SRTServer.CreateFileSystem().GetPermissions(session, path, out perms);
			TestDataRow record = new TestDataRow();
			record["Permissions"] = perms;
			result.Result = record;
		}
		catch { result = null; }
		return ProcessAPIResult("GetPermissions", result);
	}

	[WebMethod]
	public XmlDataDocument Logoff (string session)
	{
		WebServerAPIResult result = new WebServerAPIResult();
		try
		{
			result.ErrorCode = SRTServer.CreateFileSystem().Logoff(session);
		}
		catch { result = null; }
		return ProcessAPIResult("Logoff", result);
	}

	/*
		RenameFile:
			Session - the session cookie received from the Logon method.
			origPath - fully qualified path containing the file to rename.
			destPath - fully qualified path to the new file name.
		Returns an XML document in the format described in the AXWS API Spec.
	*/
	[WebMethod]
	public XmlDataDocument RenameFile (string session, string origPath, string destPath)
	{
		ServerAPIResult result = null;
		try
		{
			result = SRTServer.CreateFileSystem().RenameFile(session, origPath, destPath);
		}
		catch {}
		return ProcessAPIResult("RenameFile", result);
	}

	/*
		RenameFolder:
			Session - the session cookie received from the Logon method.
			origPath - fully qualified path containing the folder to rename.
			destPath - fully qualified path to the new folder name.
		Returns an XML document in the format described in the AXWS API Spec.
	*/
	[WebMethod]
	public XmlDataDocument RenameFolder (string session, string origPath, string destPath)
	{
		ServerAPIResult result = null;
		try
		{
			// Create an list API file system object
			result = SRTServer.CreateFileSystem().RenameFolder(session, origPath, destPath);
		}
		catch {}
		return ProcessAPIResult("RenameFolder", result);
	}


}
