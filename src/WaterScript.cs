/*
 * Tracks how close the camera is to any river. CheckRiver loops forever: it gathers the river
 * points of every MapMesh child of the map manager into the static rivers list. It then walks
 * those points, yielding a frame every 50, and stores the nearest distance in MinRiverDistance,
 * truncated to an int and capped at 100000; RegionNamesManager reads that value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class WaterScript : MonoBehaviour {
    const int checkNum = 50;
    public const int RiverRad = 400;
    public static WaterScript instance;

    public static ListX<Vector3> rivers;
    public int RiverPointCount, MinRiverDistance;

	void Start () {
        instance = this;
        StartCoroutine("CheckRiver");
	}

    IEnumerator CheckRiver() {
        bool isNear = false;
        int nowCheck = 0;

        while (true) {
            rivers = new ListX<Vector3>();
            var trans = MapManager.manager.transform;
            for (int i = 0; i < trans.childCount; i++) {
                var mesh = trans.GetChild(i).gameObject.GetComponent<MapMesh>();
                if (mesh != null) {
                    rivers += mesh.panel.riverPoints;
                }
            }
            RiverPointCount = rivers.Count;
            yield return null;

            // With no river points, MinRiverDistance stays at this 100000 starting value.
            int minDist = 100000;
            isNear = false;
            foreach (Vector3 v in rivers) {
                nowCheck++;
                if (nowCheck > checkNum) {
                    nowCheck = 0;
                    yield return null;
                }
                if ((Camera.main.transform.position - v).magnitude < RiverRad) {
                    isNear = true;
                }
                minDist = (int)Mathf.Min(minDist, (Camera.main.transform.position - v).magnitude);
            }
            MinRiverDistance = minDist;

            yield return null;
        }
    }

}
