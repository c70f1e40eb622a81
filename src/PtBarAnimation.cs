/*
 * Animates a UISlider value on a helper GameObject that Move creates and Update destroys once the
 * end time passes. Before the delay the slider holds the start value. With loop 0 it moves
 * linearly to the end value. With a positive loop count it also travels the extra full laps,
 * wrapping back near zero after passing 1.
 */
using UnityEngine;

public class PtBarAnimation:MonoBehaviour {
	GameObject targetObj;
	UISlider target;
	
	double startLine;
	double endLine;
	
	float startTime;
	float endTime;

	int loopTimes;
	
	private float loop1;
	private float loop2;
	private float loop3;
	private float loop4;
	private float loop5;


	private float x;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.time>startTime){
			if(loopTimes == 0){
				// Fraction of the interval elapsed. With a 2 s interval, 0.5 s after start it is
				// 0.25, so start 0.2 and end 0.6 give 0.3.
				float bairitu =  (Time.time-startTime)/(endTime -startTime);	
				
				if(bairitu<=1){
					x = (float)(startLine + (endLine - startLine)*bairitu);	
				}else{
					x = (float)endLine;
				}
			}else if(loopTimes>0){
				
				float bairitu =  (Time.time-startTime)/(endTime -startTime);	
				
				if(bairitu<=1){
					// Total distance including laps. Start 0.8, end 0.3 and one loop give 0.5,
					// covered evenly over the interval.
					float loopEquivalence =  (float) ( - startLine + endLine); 
					for(int i=0;i<loopTimes;i++){
						loopEquivalence += 1;
					}
					float i2 = endTime - startTime;
					float kakudo= loopEquivalence / i2;

					float targetX = (float)startLine+ (Time.time - startTime)* kakudo;

					if(targetX <= 1){
						x = targetX;
						loop1 = Time.time;
					}else if(targetX>1){
						// Each loopN holds the last frame time at which the previous lap was still
						// within 1, so the next lap counts up from zero at that moment.
						x = (Time.time - loop1)*kakudo;

						if(x>1){
							x = (Time.time - loop2)*kakudo;

							if(x>1){
								x = (Time.time - loop3)*kakudo;

							}else{
								loop3 = Time.time;
							}

						}else{
							loop2 = Time.time;
						}
					}
				}else{
					x = (float)endLine;
				}
			}else{
				x = (float) endLine;	
			}
			
			
		}else {
			x = (float) startLine;
		}
		target.value = x;
		// Destroys only this helper object, never the slider it drives.
		if(Time.time > endTime){
			Destroy(gameObject);
		}
	}
	
	public static GameObject Move(GameObject targetObj,double start,double end,float delay,float interval,int loop){
		GameObject gameObject = (GameObject) Instantiate(new GameObject());

		PtBarAnimation a = gameObject.AddComponent<PtBarAnimation> ();

		a.targetObj = targetObj;
		a.target = targetObj.GetComponent<UISlider> ();

		a.startLine = start;
		a.endLine = end;
		a.startTime = Time.time + delay;
		a.endTime = a.startTime + interval;
		a.loopTimes = loop;


		return gameObject;
	}
}
