// Stand-in for Unity Standard Assets' WaterBase (Water): keeps the last tile and camera it was told about.
using UnityEngine;

public class WaterBase : MonoBehaviour
{
	public Transform lastTile;
	public Camera lastCamera;

	public void WaterTileBeingRendered (Transform tr, Camera currentCam)
	{
		lastTile = tr;
		lastCamera = currentCam;
	}
}
