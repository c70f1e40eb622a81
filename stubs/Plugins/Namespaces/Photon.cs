// Stand-in for the namespace Photon, which scripts import and use nothing from: a namespace needs a type to exist.
namespace Photon
{
	internal static class PhotonNamespace
	{
	}
}
