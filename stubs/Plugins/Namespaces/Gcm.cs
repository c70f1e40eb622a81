// Stand-in for the namespace Gcm, which scripts import and use nothing from: a namespace needs a type to exist.
namespace Gcm
{
	internal static class GcmNamespace
	{
	}
}
