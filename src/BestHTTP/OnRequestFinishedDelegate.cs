using System;
using BestHTTP.Extensions;

namespace BestHTTP
{
	/// <summary>
	/// Type definition for the callback function of an HttpRequest. The first parameter is a reference to the original HttpRequest.
	/// </summary>
	public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);	
}
