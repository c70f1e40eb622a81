// Stand-in for the namespace Communicate, which scripts import and use nothing from: a namespace needs a type to exist.
namespace Communicate
{
	internal static class CommunicateNamespace
	{
	}
}
