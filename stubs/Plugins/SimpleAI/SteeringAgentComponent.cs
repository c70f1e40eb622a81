// Stand-in for SimpleAI's SteeringAgentComponent: the speed at which NavigationAgentComponent walks its agent.
// m_needToRefresh tells the agent's owner that the walk was stopped and must be asked again.
// Global, as its users name it without SimpleAI.Navigation; compiled into src/Game.csproj beside the SimpleAI interfaces.
using UnityEngine;

public class SteeringAgentComponent : MonoBehaviour
{
	public float m_maxSpeed = 1f;
	public bool m_needToRefresh;
}
