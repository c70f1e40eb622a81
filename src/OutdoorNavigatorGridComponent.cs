/*
 * Keeps the path grid centred on the local player in MMO mode. Start reads the grid's cell size
 * and dimensions and centres it once. After that the grid is moved only when the player has gone
 * more than 2.5 cells from the last centring point.
 */
using UnityEngine;

public class OutdoorNavigatorGridComponent : MonoBehaviour {

    private GameObject pathGrid_;

    private bool isMe_;

    private float cellSize;
    private int rows;
    private int clumns;

    private Vector3 player_prev;

    // Use this for initialization
    void Start() {
        isMe_ = gameObject.GetComponent<Player>().isMe;
        if (isMe_ && OnlineManager.isMMOMode)
        {
            pathGrid_ = GameObject.Find("PathGridWithObstacles");
            cellSize = pathGrid_.GetComponent<PathGridComponent>().m_cellSize;
            rows = pathGrid_.GetComponent<PathGridComponent>().m_numberOfRows;
            clumns = pathGrid_.GetComponent<PathGridComponent>().m_numberOfColumns;
            player_prev = gameObject.transform.position;
            setGridPosition();
        }
    }

    // Update is called once per frame
    void Update() {
        if (isMe_ && OnlineManager.isMMOMode && Vector3.Magnitude(gameObject.transform.position - player_prev) > 2.5f * cellSize)
        {
            setGridPosition();
            player_prev = gameObject.transform.position;
        }
    }


    /// <summary>
    /// Moves the grid's corner so the player sits in its middle: 40 columns of cell size 1.0 put
    /// the origin at player x minus 20, with y fixed at 0.
    /// </summary>
    private void setGridPosition()
    {
        Vector3 pos = new Vector3(
            gameObject.transform.position.x - clumns * cellSize / 2.0f,
            0,
            gameObject.transform.position.z - rows * cellSize / 2.0f
            );
        pathGrid_.transform.position = pos;
        pathGrid_.GetComponent<PathGridComponent>().setOrigin(pos);
    }
}
