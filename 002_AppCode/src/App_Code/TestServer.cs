using System;
using SRT.Titan.Interop;

public class TestServer : SRT.Titan.Interop.IServer 
{
	#region IServer Members

	public string GetErrorMessage(int id)
	{
		return "Error Message here.";
	}
	public void SetLastError(int ErrorNo, string ErrorMsg)
	{
	}
	public void GetLastError(out int ErrorNo, out string ErrorMsg)
	{
		ErrorNo = 0;
		ErrorMsg = "Success";
	}
	public FileSystem CreateFileSystem()
	{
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
