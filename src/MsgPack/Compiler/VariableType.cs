/*
 * Distinguishes a local variable from a method argument.
 */
namespace MsgPack.Compiler
{
	public enum VariableType
	{
		Local,
		Arg
	}
}
