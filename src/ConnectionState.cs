/// <summary>
/// Lifecycle states of a network connection, plus an application-initialising state.
/// </summary>
public enum ConnectionState
{
	Disconnected,
	Connecting,
	Connected,
	Disconnecting,
	InitializingApplication
}
