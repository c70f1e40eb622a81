// Stand-in for the namespace P31RestKit, which scripts import and use nothing from: a namespace needs a type to exist.
namespace P31RestKit
{
	internal static class P31RestKitNamespace
	{
	}
}
