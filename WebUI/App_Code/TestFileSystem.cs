/*
 * Answers file system calls from a local folder named in configuration, with slash-separated
 * virtual paths mapped onto it. Caller paths that reach the disk pass through GetAbsolutePath,
 * which joins them to that base folder and throws for any that resolve outside it. Listings and
 * single-item lookups come back as TestDataRow records holding name, OLE Automation modified date,
 * attribute bits and, for files, size, wrapped in a TestServerAPIResult. Logon hands out fixed
 * session strings, and the QuickSend one makes GetProperties and OpenFileStream give canned
 * answers instead of reading the path.
 */
using System;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using SRT.Titan.Interop;

public class TestFileSystem : SRT.Titan.Interop.FileSystem, SRT.Titan.Interop.ISRTFileSystem

{

#region TestFileStream methods

	/// <summary>
	/// Read once when the type is first used; the raw setting is kept unnormalized, and
	/// GetParentDirectory compares against it as written.
	/// </summary>
	static string s_basePath = ConfigurationManager.AppSettings["TestDataPath"] ?? @"C:\TitanTestData";

	
	// GetAbsolutePath: refuses a path that leads out of the base folder
	private static string GetAbsolutePath(string path)
	{
		// The path is appended with no separator, so it should start with a slash: "/docs" gives
		// C:\TitanTestData\docs, while "docs" gives C:\TitanTestDatadocs, which fails the check
		// below.
		string absPath = s_basePath + NormalizePath(path);
		// Ending both sides with a separator keeps a sibling such as C:\TitanTestData2 from
		// passing as a prefix match, while the base folder itself (empty path) still passes.
		string basePath = Path.GetFullPath(s_basePath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
		if (!(Path.GetFullPath(absPath) + Path.DirectorySeparatorChar).StartsWith(basePath))
			throw new UnauthorizedAccessException(path);
		return absPath;
	}


	private static string NormalizePath(string path)
	{
		return path.Replace('/', System.IO.Path.DirectorySeparatorChar);
	}
	
	// IsDirectory
	public static bool IsDirectory(string path)
	{
		DirectoryInfo dir = new DirectoryInfo(GetAbsolutePath(path));
		return dir.Exists;
	}

	// Delete a file or directory
	public static void Delete(string path)
	{
		string absPath = GetAbsolutePath(path);
		FileInfo info = new FileInfo(absPath);
		// A missing path reads its Attributes as -1, with every flag set, so it takes the
		// directory branch.
		if ((info.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
		{
			DirectoryInfo dirInfo = new DirectoryInfo(info.FullName);
			dirInfo.Delete(true);
		}
		else
		{
			// FileInfo.Delete refuses read-only files, so the flag is cleared first.
			info.Attributes = info.Attributes & ~FileAttributes.ReadOnly;
			info.Delete();
		}
	}


	// GetParentDirectory
	// Returns null if it's the virtual root
	public static string GetParentDirectory(string path)
	{
		string parentDir = null;
		if (path != null)
		{
			// Check and see if the path is a folder
			string absPath = GetAbsolutePath(path);
			FileInfo fileInfo = new FileInfo(absPath);
			if ((fileInfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
			{
				DirectoryInfo dirInfo = new DirectoryInfo(absPath);
				// The base folder's own parent lies outside it, so "/" yields null through the
				// prefix test below.
				absPath = dirInfo.Parent.FullName;
			}
			else
			{
				absPath = fileInfo.Directory.FullName;
			}
			if (absPath.StartsWith(s_basePath, StringComparison.OrdinalIgnoreCase))
			{
				// For "/docs/a.txt" the folder is C:\TitanTestData\docs, leaving "\docs", which
				// becomes "/docs"; the base folder itself leaves an empty string and maps to "/".
				absPath = absPath.Substring(s_basePath.Length);
				if (absPath.Length == 0)
					parentDir = "/";
				else
					parentDir = absPath.Replace("\\", "/");
			}
		}
		return parentDir;
	}

	public static void CreateDirectory(string path)
	{
		DirectoryInfo dir = new DirectoryInfo(GetAbsolutePath(path));
		dir.Create();
	}

	// GetFileStream
	public static Stream GetFileStream(string path)
	{
		Stream stream = null;
		// Returns null for a missing file; the caller owns the opened stream and must dispose it.
		FileInfo info = new FileInfo(GetAbsolutePath(path));
		if (info.Exists)
		{
			stream = info.OpenRead();
		}
		return stream;
	}


#endregion

#region ISRTFileSystem Members

	public ServerAPIResult CreateFolder(string Session, string Path)
	{
		DirectoryInfo dir = new DirectoryInfo(GetAbsolutePath(Path));
		// Create also makes missing parent folders and does nothing if the folder already exists.
		dir.Create();
		return new TestServerAPIResult();
	}

	public ServerAPIResult CreateQuickLink(string Session, string Path, object Attributes)
	{
		throw new Exception("The method or operation is not implemented.");
	}

	// DeleteFile
	public int DeleteFile(string Session, string Path)
	{
		// Stays 0 for every outcome; a path that is neither file nor folder is skipped without
		// error.
		int nResult = 0;
		FileSystemInfo fileItem = GetFileItem(Path);
		if (fileItem != null)
		{
			FileInfo fileInfo = fileItem as FileInfo;
			if (fileInfo != null)
			{
				fileItem.Delete();
			}
			else
			{
				DirectoryInfo dirInfo = fileItem as DirectoryInfo;
				dirInfo.Delete(true);
			}
		}
		return nResult;
	}

	// DeleteFolder: a folder that holds items goes only with bDelTree
	public int DeleteFolder(string Session, string Path, int bDelTree)
	{
		if (bDelTree == 0)
			new DirectoryInfo(GetAbsolutePath(Path)).Delete(false);
		return DeleteFile(Session, Path);
	}

	public int DeleteQuickLink(string Session, string ID)
	{
		throw new Exception("The method or operation is not implemented.");
	}

	public ServerAPIResult GetObject(string Session, string Path)
	{
		// Null when the path is neither file nor folder, so the Name read below throws.
		FileSystemInfo fileItem = GetFileItem(Path);
		
		// Create new data record with folder information
		TestDataRow record = new TestDataRow();
		record["Name"] = fileItem.Name;
		// OLE Automation dates count days from 30 December 1899, so noon on 1 January 1900 is 2.5.
		record["LastModified"] = fileItem.LastWriteTime.ToOADate();
		record["Attributes"] = (int) fileItem.Attributes;
		
		// Determine file size if a file
		FileInfo fileInfo = fileItem as FileInfo;
		if (fileInfo != null)
			record["FileSize"] = (int) fileInfo.Length;

		// Prepare successful result
		TestServerAPIResult serverResult = new TestServerAPIResult();
		serverResult.ErrorCode = 0;
		serverResult.Result = record;
		
		return serverResult;
	}

	public int GetPermissions(string Session, string Path, out string Permissions)
	{
		// The same fixed string and a 0 code for any session and path.
		Permissions = "RWADNMRLI";
		return 0;
	}

	// GetProperties
	public ServerAPIResult GetProperties(string Session, string Path, string Properties)
	{
		TestDataRow record = new TestDataRow();
		// Matches the session string Logon returns for a successful QuickSend logon; every other
		// session gets GetObject's record and the Properties argument is ignored.
		if (Session == "QLSessionCookie")
		{
			record.Add("OriginalName", "Sales 2009 Report.txt");
			record.Add("Expires", "July 14, 2020");
		}
		else
		{
			return GetObject(Session, Path);
		}
		TestServerAPIResult result = new TestServerAPIResult();
		result.Result = record;
		return result;
	}

	// GetCWD
	public int GetCWD(string Session, out string strCWD)
	{
		strCWD = "/";
		return 0;
 	}

	public ServerAPIResult GetQuickLinks(string Session, string Path )
	{
		throw new Exception("The method or operation is not implemented.");
	}

	public ServerAPIResult GetUserParams(string Session)
	{
		throw new Exception("The method or operation is not implemented.");
	}

	public ServerAPIResult Link(string Session, string Path, string Share)
	{
		throw new Exception("The method or operation is not implemented.");
	}
	
	// List
	public ServerAPIResult List(string Session, string Path, int page, int cnt)
	{
		// Create collection to house the information
		TestDataTable records = new TestDataTable();

		// Get the absolute and normalized path
		DirectoryInfo dirInfo = new DirectoryInfo(GetAbsolutePath(Path));
			
		// Get a list of all files and subdirectories in this directory.
		FileSystemInfo[] files = dirInfo.GetFileSystemInfos();
		foreach (FileSystemInfo file in files)
		{
			// Get the information about the file
			TestDataRow record = new TestDataRow();

			record["Name"] = file.Name;
			record["LastModified"] = file.LastWriteTime.ToOADate();
			record["Attributes"] = (int) file.Attributes;
			
			// If it's a file - include the file size.
			FileInfo fileInfo = file as FileInfo;
			if (fileInfo != null)
				record["FileSize"] = (int) fileInfo.Length;

			records.AddRecord(record);

		}
		
		// Prepare successful result
		TestServerAPIResult result = new TestServerAPIResult();
		result.ErrorCode = 0;
		result.Result = records;
		
		return result;
	}

	public int Logoff(string Session)
	{
		return 0;
	}

	// Logon
	public ServerAPIResult Logon(string UserName, string Password, string ClientIP, string AuthenticationType)
	{
		// Result to return
		TestServerAPIResult result = new TestServerAPIResult();
		result.ErrorCode = 0;

		// If the user is trying to authenticate with a quicklink session
		if (AuthenticationType == "QuickSend")
		{
			// If the username and password are the test data authentication data:
			if (UserName == "AA-12-BB" && Password == "QUICKLINK_TEST_PASSWORD")
			{
				// GetProperties and OpenFileStream check for this exact string.
				result.Result = "QLSessionCookie";
			}
			else if (UserName != "AA-12-BB")
			{
				// A wrong ID gives InvalidID; the right ID with a wrong password falls to 5010.
				result.ErrorCode = (int)CIS_Error.InvalidID;
			}
			else 
			{
				result.ErrorCode = 5010;
			}
		}
		else
		{
			// Any credentials succeed for every other authentication type.
			result.Result = "SessionCookie";
		}
		
		return result;
	}

	public ServerAPIResult OpenFileStream(string Session, string Path, int Mode, long Size)
	{
		int flags = SRTOpenCommand.SRTReadOnly;

		TestStream stream;

		// Special test hack for quicklinks since I don't know where the file is on the filesystem.
		if (Session == "QLSessionCookie")
		{
			// A QuickSend session reads the configured file, always read-only, and the Path
			// argument is not used.
			stream = new TestStream(ConfigurationManager.AppSettings["QuickLinkFile"] ?? @"c:\temp\hello.txt", flags);
		}
		else
		{
			// Get the absolute path
			FileInfo info = new FileInfo(GetAbsolutePath(Path));
			// True for a missing path (-1) or an existing file, so the caller's Mode applies
			// there; an existing folder always opens read-only.
			if (info.Attributes == (FileAttributes) (-1) || 
				(info.Attributes & FileAttributes.Directory) != FileAttributes.Directory)
			{
				if (Mode != SRTOpenCommand.SRTReadOnly) 
				{
					flags = Mode;
				}
			}
			stream = new TestStream(info.FullName, flags);
		}

		TestServerAPIResult result = new TestServerAPIResult();
		result.Result = stream;
		return result;
	}


	// OpenFolderStream: the folder's files as a zip named after the folder
	public ServerAPIResult OpenFolderStream(string Session, string Path)
	{
		DirectoryInfo dir = new DirectoryInfo(GetAbsolutePath(Path));
		MemoryStream zip = new MemoryStream();
		// leaveOpen keeps the MemoryStream usable after disposing the archive, which writes the
		// zip's central directory.
		using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
		{
			foreach (FileInfo file in dir.GetFiles("*", SearchOption.AllDirectories))
			{
				// Entry names are relative to the folder: in C:\TitanTestData\docs, the file
				// docs\sub\a.txt becomes "sub\a.txt". Empty subfolders add no entry.
				archive.CreateEntryFromFile(file.FullName, file.FullName.Substring(dir.FullName.Length + 1));
			}
		}
		// Rewinds so the reader starts at the zip header rather than the end.
		zip.Position = 0;

		TestServerAPIResult result = new TestServerAPIResult();
		result.Result = new TestStream(zip, dir.Name + ".zip");
		return result;
	}
				
	private FileSystemInfo GetFileItem(string path)
	{
		path = GetAbsolutePath(path);
		
		FileSystemInfo fileItem = null;
		// A file is tried before a folder; null means neither exists.
		FileInfo file = new FileInfo(path);
		
		// If the file doesn't exist check and see if it's a folder
		if (!file.Exists)
		{
			DirectoryInfo dir = new DirectoryInfo(path);
			if (dir.Exists)
			{
				fileItem = dir;
			}
		}
		else
			fileItem = file;

		return fileItem;
	}
			
	// RenameFile
	public ServerAPIResult RenameFile(string Session, string OrigPath, string DestPath)
	{
		// Result to return
		TestServerAPIResult result = new TestServerAPIResult();
		// Starts as failure and becomes 0 only after a move completes, so any exception below,
		// including a destination outside the base folder, leaves 1.
		result.ErrorCode = 1;

		FileSystemInfo fileItem = GetFileItem(OrigPath);
		if (fileItem != null && fileItem.Exists)
		{
			// Rename the file or folder
			try
			{
				string absDestPath = GetAbsolutePath(DestPath);
				FileInfo file = fileItem as FileInfo;
				if (file != null)
				{
					// MoveTo throws if the destination already exists, which leaves the error code
					// at 1.
					file.MoveTo(absDestPath);
					result.ErrorCode = 0;
				}
				else
				{
					DirectoryInfo dir = fileItem as DirectoryInfo;
					dir.MoveTo(absDestPath);
					result.ErrorCode = 0;
				}
			}
			catch(Exception e)
			{
				e.ToString();

			}
		}
		return result;
	}

	public ServerAPIResult RenameFolder(string Session, string OrigPath, string DestPath)
	{
		// Shares RenameFile's logic, since GetFileItem already tells files from folders.
		return RenameFile(Session, OrigPath, DestPath);
	}

	public int SetPassword(string Session, string OldPassword, string NewPassword, int Encryption)
	{
		throw new Exception("The method or operation is not implemented.");
	}

	public int SetPermissions(string Session, string Path, string Permissions)
	{
		throw new Exception("The method or operation is not implemented.");
	}

	public int SetProperties(string Session, string Path, object Properties)
	{
		throw new Exception("The method or operation is not implemented.");
	}

	public int SetUserParams(string Session, object Params)
	{
		throw new Exception("The method or operation is not implemented.");
	}

	public ServerAPIResult Share(string Session, string Path)
	{
		throw new Exception("The method or operation is not implemented.");
	}

	public int Unlink(string Session, string Path)
	{
		throw new Exception("The method or operation is not implemented.");
	}
	
	public int Unshare(string Session, string Path)
	{
		throw new Exception("The method or operation is not implemented.");
	}

	// GetUploadProgress
	public ServerAPIResult GetUploadProgress(string Session, int lFlags)
	{
		throw new Exception("The method or operation is not implemented.");
	}
#endregion
}
