// Stand-in for the namespace Connecter, which scripts import and use nothing from: a namespace needs a type to exist.
namespace Connecter
{
	internal static class ConnecterNamespace
	{
	}
}
