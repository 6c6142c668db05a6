/*
 * Stands in for the real server interface: it keeps the last error pair in fields and supplies
 * TestFileSystem and TestParams objects.
 */
using System;
using SRT.Titan.Interop;

public class TestServer : SRT.Titan.Interop.IServer 
{
	#region IServer Members

	public string GetErrorMessage(int id)
	{
		return "Error Message here.";
	}
	private int _lastError = 0;
	private string _lastErrorMsg = "Success";

	public void SetLastError(int ErrorNo, string ErrorMsg)
	{
		_lastError = ErrorNo;
		_lastErrorMsg = ErrorMsg;
	}
	public void GetLastError(out int ErrorNo, out string ErrorMsg)
	{
		ErrorNo = _lastError;
		ErrorMsg = _lastErrorMsg;
	}
	public FileSystem CreateFileSystem()
	{
		// Each call returns a new instance, so file system calls share state only through the
		// disk.
		return new TestFileSystem();
	}

	private Params _params = new TestParams();

	public int ID
	{
		get
		{
			throw new Exception("The method or operation is not implemented.");
		}
	}

	public Params Params
	{
		get { return _params; }
	}

	public void LogException(string s)
	{
	}

	#endregion
}
