// Stand-in for the Android plug-in's Google Play results: GooglePlayResult, GP_SpanshotLoadResult, GP_GamesStatusCodes.
public enum GP_GamesStatusCodes
{
	STATUS_OK = 0,
	STATUS_SNAPSHOT_NOT_FOUND = 4000
}

public class GooglePlayResult
{
	public readonly GP_GamesStatusCodes Response;
	public readonly string Message;

	public GooglePlayResult(GP_GamesStatusCodes code)
	{
		Response = code;
		Message = code.ToString();
	}

	public bool IsSucceeded
	{
		get { return Response == GP_GamesStatusCodes.STATUS_OK; }
	}

	public bool IsFailed
	{
		get { return !IsSucceeded; }
	}
}

public class GP_SpanshotLoadResult : GooglePlayResult
{
	public readonly GP_Snapshot Snapshot;

	public GP_SpanshotLoadResult(GP_GamesStatusCodes code, GP_Snapshot snapshot) : base(code)
	{
		Snapshot = snapshot;
	}
}
