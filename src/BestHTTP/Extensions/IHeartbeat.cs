namespace BestHTTP.Extensions
{
    using System;

	/// <summary>
	/// An interface for heartbeat updates. HTTP requests are really sluggish in unity, however a heartbeat manager
	/// can be implemented that inform every implementing instance at every Unity event (Update, gui rendering, etc).
	/// Note: Drawbacks: Not thread safe. Use it only inside a unity mainthread.
	/// </summary>
	public interface IHeartbeat
	{
		/// <summary>
		/// Called at every Heartbeat frame passing the time difference from the last frame.
		/// </summary>
		void OnHeartbeatUpdate(TimeSpan dif);
	}
}
