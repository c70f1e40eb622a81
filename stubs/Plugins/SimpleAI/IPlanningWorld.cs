// Stand-in for SimpleAI's Planning.IPlanningWorld: the world a planner searches, here only the count of its nodes.
// The SimpleAI stand-in is compiled into src/Game.csproj, beside the SimpleAI interfaces that src holds.
namespace SimpleAI.Planning
{
	public interface IPlanningWorld
	{
		int GetNumNodes ();
	}
}
