// Stand-in for the namespace Util, which scripts import and use nothing from: a namespace needs a type to exist.
namespace Util
{
	internal static class UtilNamespace
	{
	}
}
