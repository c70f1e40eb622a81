/*
 * Spins a dropped item once every 5 seconds and collects it when the player is within 5 units. It
 * adds a yellow radar marker as the player comes within 1000 units and removes it beyond that.
 */
using UnityEngine;

public class DroppedItem : MonoBehaviour {
	public DroppedItemData data;
	
	private const float GETTING_RADIOUS = 5f;
	private const float VISIBLE_DISTANCE = 1000f;
	
	public DroppedItem () {
		
	}

	// Use this for initialization
	void Start () { }
	
	// Update is called once per frame
	void Update () {
		if(Player.myPlayer == null){ return; }
		// Time modulo 5 maps to 0–360 degrees; time 7.5 gives 2.5, which gives 180 degrees.
		transform.rotation = Quaternion.Euler(0f, 360f * (Time.time - (int)Time.time / 5 * 5) / 5f, 0f);
		
		if (ScreenUtil.ConvertVec(Player.myPlayer.transform.position - transform.position).magnitude < GETTING_RADIOUS){
			Destroy(gameObject);
			OutDoorManager.manager.GetDroppedItem(data);
		}
		
		float distance = (Player.myPlayer.transform.position - transform.position).ToVector2().magnitude;
		if( radar != null ){
			if(distance > VISIBLE_DISTANCE){
				radar.delete();
			}
		}else{
			if(distance < VISIBLE_DISTANCE){
				radar = RaderManager.manager.addTarget(gameObject,Color.yellow);
			}
		}

	}
	
	private RadarObject radar;
}
