/*
 * Component carrying the Panel of a rendered map mesh, which MapManager.GetMeshFrom returns.
 */
using UnityEngine;

public class MapMesh  : MonoBehaviour{
	public Panel panel;

	void Start () {
	}

	void Update () {
	}

}
