// Stand-in for SimpleAI's NavigationAgentComponent: a move request walks the transform straight toward its target
// on the ground plane at the SteeringAgentComponent's speed, then sends OnNavigationRequestSucceeded; a target off
// the path grid, or a target object that is gone, sends OnNavigationRequestFailed.
// Global, as its users name it without SimpleAI.Navigation; compiled into src/Game.csproj beside the SimpleAI interfaces.
using SimpleAI.Navigation;
using UnityEngine;

public class NavigationAgentComponent : MonoBehaviour
{
	public PathGridComponent m_pathTerrainComponent;
	public float m_arrivalDistance = 0.5f;

	SteeringAgentComponent m_steering;
	bool m_active;
	GameObject m_targetObject;
	Vector3 m_target;

	public IPathTerrain PathTerrain
	{
		get
		{
			if (m_pathTerrainComponent == null) m_pathTerrainComponent = FindObjectOfType<PathGridComponent>();
			return m_pathTerrainComponent == null ? null : m_pathTerrainComponent.Grid;
		}
	}

	void Awake ()
	{
		m_steering = GetComponent<SteeringAgentComponent>();
	}

	public bool MoveToPosition (Vector3 target, float replanInterval)
	{
		m_targetObject = null;
		return Request(target);
	}

	public bool MoveToGameObject (GameObject target, float replanInterval)
	{
		if (target == null) return false;
		m_targetObject = target;
		return Request(target.transform.position);
	}

	public bool HasActiveRequest ()
	{
		return m_active;
	}

	public void CancelActiveRequest ()
	{
		m_active = false;
		m_targetObject = null;
	}

	bool Request (Vector3 target)
	{
		IPathTerrain terrain = PathTerrain;
		if (terrain != null && !terrain.IsInBounds(target))
		{
			m_active = false;
			SendMessage("OnNavigationRequestFailed", null, SendMessageOptions.DontRequireReceiver);
			return false;
		}
		m_target = target;
		m_active = true;
		return true;
	}

	void Update ()
	{
		if (!m_active) return;
		if (m_targetObject != null) m_target = m_targetObject.transform.position;
		else if (!ReferenceEquals(m_targetObject, null))
		{
			m_active = false;
			SendMessage("OnNavigationRequestFailed", null, SendMessageOptions.DontRequireReceiver);
			return;
		}
		Vector3 pos = transform.position;
		Vector3 to = new Vector3(m_target.x - pos.x, 0f, m_target.z - pos.z);
		if (to.magnitude <= m_arrivalDistance)
		{
			m_active = false;
			SendMessage("OnNavigationRequestSucceeded", null, SendMessageOptions.DontRequireReceiver);
			return;
		}
		float speed = m_steering != null ? m_steering.m_maxSpeed : 1f;
		float step = Mathf.Min(speed * Time.deltaTime, to.magnitude);
		transform.position = pos + to.normalized * step;
		transform.rotation = Quaternion.LookRotation(to);
	}
}
