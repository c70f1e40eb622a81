// Stand-in for UnityEngine.NetworkPlayer (Unity 4.x engine).
namespace UnityEngine
{
	public struct NetworkPlayer
	{
		public NetworkPlayer(string ipAddress) { this.ipAddress = ipAddress; }

		public string ipAddress { get; }
		public override string ToString() { return ipAddress; }
	}
}
