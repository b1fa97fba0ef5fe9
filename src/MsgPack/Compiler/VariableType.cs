/*
 * Tells whether a compiler variable is a local or a method argument.
 */
namespace MsgPack.Compiler
{
	public enum VariableType
	{
		Local,
		Arg,
	}
}
