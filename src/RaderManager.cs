using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The radar of the mission scenes: a dot for each target added, placed every frame around the player
/// at the centre, from the targets' places measured from BottomLeft (or from the player's map panel in
/// the MMO field) and reduced by the two scales.
/// </summary>
public class RaderManager : MonoBehaviour {
	public static RaderManager manager;

	public GameObject dotPrehab;
	public GameObject BottomLeft;
	public GameObject mapContainer;
	public float mapRadius = 0.5f;
	public float horizontalReduceScale = 0.001f;
	public float verticalReduceScale = 0.001f;

	private List<RadarObject> objects = new List<RadarObject>();

	void Awake () {
		manager = this;
	}

	void Update () {
		if(Player.myPlayer == null){
			return;
		}
		Vector3 p = Player.myPlayer.transform.position;
		Vector3 origin = OnlineManager.isMMOMode ? MapManager.manager.PlayerPanel.ToVector3() : BottomLeft.transform.position;
		Vector2 playerPosition = new Vector2((p.x - origin.x) * horizontalReduceScale, (p.z - origin.z) * verticalReduceScale);
		foreach(RadarObject r in objects.ToArray()){
			r.updateObject(playerPosition);
			if(r.isDeleted){
				objects.Remove(r);
			}
		}
	}

	public RadarObject addTarget(GameObject target, Color color, int depth = 20){
		GameObject dot = NGUITools.AddChild(mapContainer, dotPrehab);
		GameObject dotClone = NGUITools.AddChild(mapContainer, dotPrehab);
		dot.GetComponent<UISprite>().color = color;
		dot.GetComponent<UISprite>().depth = depth + 1;
		dotClone.GetComponent<UISprite>().color = color;
		dotClone.GetComponent<UISprite>().depth = depth;
		RadarObject r = new RadarObject(target, dot, dotClone, BottomLeft, mapRadius, horizontalReduceScale, verticalReduceScale, mapContainer, this);
		objects.Add(r);
		return r;
	}

	public bool Contains(GameObject target){
		return objects.Exists(r => r.target == target && !r.isDeleted);
	}
}
