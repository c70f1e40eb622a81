// Stand-in for SimpleAI's Planning.Node: a step of a planned path (SimpleAI navigation package).
// The SimpleAI stand-in is compiled into src/Game.csproj, beside the SimpleAI interfaces that src holds.
namespace SimpleAI.Planning
{
	public class Node
	{
		public int Index;

		public Node (int index)
		{
			Index = index;
		}
	}
}
