// Stand-in for the namespace RestSharp, which scripts import and use nothing from: a namespace needs a type to exist.
namespace RestSharp
{
	internal static class RestSharpNamespace
	{
	}
}
