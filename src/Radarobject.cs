/*
 * Places a radar dot for a target relative to the player. A target beyond the radar radius is
 * pulled onto the edge with a smaller, faded dot, and a blink effect plays when it comes back
 * inside. The offset is the target's world x/z minus the player panel in MMO mode, or minus
 * BottomLeft otherwise. It is scaled by the RaderManager's reduce scales and shifted by the
 * player's radar position. The owner calls updateObject repeatedly, and after delete those calls
 * only hide the dot. updateObject reads the radius and scales from r, not from the fields the
 * constructor stores.
 */
using UnityEngine;

public class RadarObject{

	public GameObject target;//robj
	public GameObject dot;
	public GameObject dotClone;
	GameObject BottomLeft;
	GameObject mapContainer;
	float mapRadius;
	float verticalReduceScale;
	float horizontalReduceScale;
	/// <summary>
	/// 1 inside the radar; otherwise the radius divided by the dot's distance.
	/// </summary>
	float ratio=1;
	/// <summary>
	/// Remembers the previous state so that the effect plays only on the move from outside to
	/// inside.
	/// </summary>
	bool isOutofMap;
	public bool isDeleted;
	public bool isAnimationEnabled=true;
	RaderManager r;

	/// <summary>
	/// These static sizes are shared by every instance, and any constructor run outside MMO mode
	/// raises them for all dots.
	/// </summary>
	public static float dotSize_out=0.0077f;//at centerscale
	public static float dotSize=0.0087f;
	public RadarObject(GameObject target,GameObject dot,GameObject dotclone,GameObject BottomLeft,float mapRadius,float scaleX,float scaleY,GameObject mapContainer,RaderManager r)
	{
		this.target=target;//robj
		this.BottomLeft=BottomLeft;
		this.mapRadius=mapRadius;
		this.dot=dot;
		this.horizontalReduceScale=scaleX;
		this.verticalReduceScale=scaleY;
		this.mapContainer=mapContainer;
		this.dotClone=dotclone;
		this.dot.SetActive(true);
		this.dotClone.SetActive(true);
		this.dotClone.transform.GetChild(0).gameObject.SetActive(false);
		this.r=r;
		if(!OnlineManager.isMMOMode){
			dotSize_out=0.013f;
			dotSize=0.015f;
		}
	}
	public void updateObject(Vector2 playerPosition)
	{
		if(isDeleted)
		{
			dot.SetActive(false);
			return;
		}

		// A destroyed Unity object compares equal to null, so a destroyed target also deletes the
		// dot.
		if(target==null)
		{
			Debug.LogWarning("[RADAR] target missing... I'll delete it");
			delete();
			return;
		}
		Vector2 sa=Vector2.zero;
		if(OnlineManager.isMMOMode){
			// If this throws, sa stays zero and the target is treated as sitting at the reference
			// point.
			try{
				sa=new Vector2(target.transform.position.x-MapManager.manager.PlayerPanel.ToVector3().x,target.transform.position.z-MapManager.manager.PlayerPanel.ToVector3().z);
			}catch{
				Debug.LogWarning("cant get mapinfo");
			}
		}else{
			sa=new Vector2(target.transform.position.x-BottomLeft.transform.position.x,target.transform.position.z-BottomLeft.transform.position.z);
		}
		// For example, sa of (10,4) with scales of 0.5 gives (5,2).
		Vector2 targetPosition=new Vector2(sa.x*r.horizontalReduceScale,sa.y*r.verticalReduceScale);
		Vector2 destination=new Vector2(-playerPosition.x+targetPosition.x,-playerPosition.y+targetPosition.y);

		if(Vector2.Distance(destination,Vector2.zero)>r.mapRadius)//out of map
		{
			// For example, a destination of (6,8) with a radius of 5 is 10 away, so ratio is 0.5
			// and the dot lands at (3,4) on the edge.
			ratio=r.mapRadius/Mathf.Sqrt(Mathf.Pow(destination.x, 2)+Mathf.Pow(destination.y, 2));// whole picture fits, smaller thing comes bigger
			isOutofMap=true;
			dot.GetComponent<UIStretch>().relativeSize=new Vector2(RadarObject.dotSize_out,RadarObject.dotSize_out);
			dot.GetComponent<UISprite>().alpha=0.6f;
		}else{// if in the map,whole picture is shown,so there's no need to make it small
			ratio=1;
			if(isOutofMap&&isAnimationEnabled)// end of effect
			{
				dot.GetComponent<UISprite>().alpha=1;
				startEffect();
			}
			isOutofMap=false;
			dot.GetComponent<UIStretch>().relativeSize=new Vector2(RadarObject.dotSize,RadarObject.dotSize);
		}
		// Keeps the dot's current z so only its plane position changes.
		dot.transform.localPosition=new Vector3(destination.x*ratio,destination.y*ratio,dot.transform.localPosition.z);
	}

	public void delete()
	{
		isDeleted=true;
		// delete can still be called after the dot has been destroyed.
		if(dot==null)
			return;
		dot.SetActive(false);
	}
	
	/// <summary>
	/// Queues eight fadeUI calls whose third argument steps by one duration (0 to 1.96) and whose
	/// values alternate between 0 and 0.6, so the clone blinks four times.
	/// </summary>
	public void startEffect()
	{
		//change size and color depending on the situation
		if(OnlineManager.isMMOMode){
			dotClone.GetComponent<UIStretch>().relativeSize=new Vector2(0.04f,0.04f);
		}else{
			dotClone.GetComponent<UIStretch>().relativeSize=new Vector2(0.068f,0.068f);	
		}

		float duration=0.28f;
		ScreenUtil.fadeUI(dotClone,duration,0f*duration,0,0.6f);
		ScreenUtil.fadeUI(dotClone,duration,1f*duration,0.6f,0);
		ScreenUtil.fadeUI(dotClone,duration,2f*duration,0,0.6f);
		ScreenUtil.fadeUI(dotClone,duration,3f*duration,0.6f,0);
		ScreenUtil.fadeUI(dotClone,duration,4f*duration,0,0.6f);
		ScreenUtil.fadeUI(dotClone,duration,5f*duration,0.6f,0);
		ScreenUtil.fadeUI(dotClone,duration,6f*duration,0f,0.6f);
		ScreenUtil.fadeUI(dotClone,duration,7f*duration,0.6f,0);
	}
}
