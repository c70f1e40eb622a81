// Stand-in for UnityEngine.Network (Unity 4.x engine): this machine as a network player.
namespace UnityEngine
{
	public static class Network
	{
		public static NetworkPlayer player { get { return new NetworkPlayer("127.0.0.1"); } }
	}
}
