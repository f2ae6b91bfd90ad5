namespace Sage.ServiceHost
{
	/// <summary>
	/// Result of a server request
	/// </summary>
	internal enum ServerRequestResult
	{
		None,
		RequestAcknowldged,
		RequestNotAcknowledged
	}
}
