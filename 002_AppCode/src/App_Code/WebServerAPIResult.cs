using SRT.Titan.Interop;

/// <summary>
/// Result of a file system operation that carries only an error code.
/// </summary>
public class WebServerAPIResult : ServerAPIResult, IServerAPIResult
{
	private int _errorCode;
	/// <summary>
	/// Returns the error code of the Titan operation during the query.  If there
	/// is no error, returns 0.
	/// </summary>
	public int ErrorCode
	{
		get { return _errorCode; }
		set { _errorCode = value ;}
	}
	public object Result { get {return null;}}

}
