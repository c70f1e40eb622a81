using UnityEngine;
using SimpleAI.Navigation;

/// This class controls destination and calls NavigaitonAgent's functions.
[RequireComponent(typeof(NavigationAgentComponent))]
public class TitanNavigationComponent : MonoBehaviour
{

    /// Automatically update path interval
    public float m_replanInterval = 0.5f;

    /// current navigation mode
    public Mode m_mode = Mode.stop;
    /// <summary>
    /// Set to true by the agent's success or failure callbacks; false while a path request is
    /// running.
    /// </summary>
    private bool m_bNavRequestCompleted = true;

    // Debug
    public bool debugHasActiveRequest;
    public bool debugRequestCompleted;

    // navigation agent
    private NavigationAgentComponent m_navigationAgent;

    // grid map
    private PathGrid m_pathGrid;

    // speed manager
    private SteeringAgentComponent m_steering;

    // memory
    private float m_lastSpeed;  // for loop moving

    // for memory
    private GameObject m_lastTargetGO;
    private Vector3 m_lastTargetPosition;

    // for restart
    private bool m_requestCanceled;

    void Awake()
    {
        this.m_navigationAgent = GetComponent<NavigationAgentComponent>();
        this.m_steering = GetComponent<SteeringAgentComponent>();
    }

    void Start()
    {
        Debug.Log("TitanNavigationSystem launched");

        // load grid map
        if (this.m_navigationAgent.PathTerrain == null || !(m_navigationAgent.PathTerrain is PathGrid))
        {
            Debug.LogError("can't use it on other terrain types.");
        }
        else
        {
            m_pathGrid = m_navigationAgent.PathTerrain as PathGrid;
        }
    }

    void Update()
    {
        // idle state
        if (m_mode == Mode.stop)
        {
            return;
        }

        // speed error
        if (m_lastSpeed < 0.1f)
        {
            // Falls back to the BasicEnemy walk speed when no usable speed has been set.
            m_lastSpeed = base.gameObject.GetComponent<BasicEnemy>().walkSpeed;
        }

        // restart if the enemy has stopped by the hit of destructive objects.
        if (this.m_steering.m_needToRefresh)
        {
            if (this.m_requestCanceled)
            {
                this.MoveToRandomPosition(this.m_lastSpeed, true);

                // restart request is still uncompleted.
                if (!m_bNavRequestCompleted)
                {
                    this.m_requestCanceled = false; ;
                }
            }

            // restart request is down!
            // can't restart because of active request when stopped
            else
            {
                this.m_navigationAgent.CancelActiveRequest();
                m_requestCanceled = true;
            }

            return;
        }

        // debug
        debugHasActiveRequest = this.m_navigationAgent.HasActiveRequest();
        debugRequestCompleted = m_bNavRequestCompleted;

        // loop moving
        if (this.m_bNavRequestCompleted || !this.m_navigationAgent.HasActiveRequest())
        {
            switch (m_mode)
            {
                case Mode.random:
                    this.MoveToRandomPosition(this.m_lastSpeed, true);
                    break;

                case Mode.gameobject:
                    this.MoveToGameObject(this.m_lastTargetGO, this.m_lastSpeed);
                    break;

                case Mode.position:
                    this.MoveToPosition(this.m_lastTargetPosition, this.m_lastSpeed);
                    break;
                default:
                    break;
            }
        }

        // if the target game object is lost, move to random point
        if (m_mode == Mode.gameobject && m_lastTargetGO == null)
        {
            Debug.Log("[TitanNavigation] target is null...");
            this.MoveToRandomPosition(m_lastSpeed, true);
        }
    }

    public enum Mode {
      random,
      gameobject,
      position,
      stop
    }

    // set destination (random)
    public void MoveToRandomPosition(float speed, bool isInternal=false)
    {
      // an external request is ignored while already moving randomly.
      if (!isInternal){
        // Repeated outside calls do not pick a new destination while the enemy is already roaming.
        if ( m_mode == Mode.random ) return;
      }

      this.m_mode = Mode.random;

      this.setSpeed(speed);

        // decide the target randomly
        var p = ChooseRandomDestination();

        // try to update path continuously
        if (this.m_navigationAgent.MoveToPosition(p, this.m_replanInterval))
            this.m_bNavRequestCompleted = false;
    }

    // set destination (gameobject)
    public void MoveToGameObject(GameObject target, float speed)
    {
        this.m_mode = Mode.gameobject;

        // save target
        this.m_lastTargetGO = target;

        this.setSpeed(speed);

        // try to update path continuously
        if (this.m_navigationAgent.MoveToGameObject(target, this.m_replanInterval))
            this.m_bNavRequestCompleted = false;
    }

    // set destination (position)
    public void MoveToPosition(Vector3 target, float speed)
    {
        this.m_mode = Mode.position;

        // save target
      this.m_lastTargetPosition = target;

        this.setSpeed(speed);

        // try to update path continuously
        if (this.m_navigationAgent.MoveToPosition(target, this.m_replanInterval))
            this.m_bNavRequestCompleted = false;
    }

    // stop and wait for a moment
    public void StopNavigation()
    {
      this.m_mode = Mode.stop;
        this.m_navigationAgent.CancelActiveRequest();

    }

    // the same as StopNavigation(), but the destination is not set.
    public void StopHere()
    {
      MoveToPosition(Vector3.zero, 0.001f);
      this.m_mode = Mode.stop;
    }

    // set moving speed
    public void setSpeed(float speed)
    {
        this.m_lastSpeed = speed;
        this.m_steering.m_maxSpeed = speed;
    }

    // get moving speed
    public float getSpeed()
    {
        return this.m_steering.m_maxSpeed;
    }

    // choose the destination (random)
    private Vector3 ChooseRandomDestination()
    {
        // randam
        var cellIndex = Random.Range(0, m_pathGrid.NumberOfCells - 1);
        // Random.Range on ints excludes its upper bound, so the last cell is never picked.
        var position = m_pathGrid.GetCellCenter(cellIndex);
        return position;
    }

    // callback of completing the request (succeeded)
    void OnNavigationRequestSucceeded()
    {
        m_bNavRequestCompleted = true;
    }

    // callback of completing the request (failed)
    void OnNavigationRequestFailed()
    {
        m_bNavRequestCompleted = true;
    }
}
