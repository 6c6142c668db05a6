using SRT.Titan.Interop;

/// <summary>
/// Result of a file system operation that carries an error code, and what else it answers.
/// </summary>
public class WebServerAPIResult : ServerAPIResult, IServerAPIResult
{
	/// <summary>
	/// Holds the code returned by the file system call. 0 means success, and only then is Result
	/// read.
	/// </summary>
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
	private object _result;
	public object Result { get {return _result;} set {_result = value;}}

}
