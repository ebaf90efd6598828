// Stand-in for BestHTTP's HTTPRequestStates (paid Unity HTTP asset), written from the app's calls: a request is
// Initial until sent, Queued, Processing while on the wire, then Finished (a response came, whatever its status),
// Error, Aborted, ConnectionTimedOut or TimedOut.
namespace BestHTTP
{
	public enum HTTPRequestStates
	{
		Initial,
		Queued,
		Processing,
		Finished,
		Error,
		Aborted,
		ConnectionTimedOut,
		TimedOut
	}
}
