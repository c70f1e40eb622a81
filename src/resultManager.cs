using UnityEngine;

/// <summary>
/// The result sheet of the Ranking scene: clear or failure, the titans killed and assisted with their
/// points, and the player's level and exp counting up from before the mission to after it.
/// </summary>
public class resultManager : MonoBehaviour {
	public GameObject clear_o;
	public GameObject failed_o;
	public GameObject tobatsuNum_o;
	public GameObject tobatsuPoint_o;
	public GameObject tobatsuHosaNum_o;
	public GameObject tobatsuHosaPoint_o;
	public GameObject level_o;
	public GameObject exp_o;
	public UISlider expGauge;

	public static float COUNT_DURATION = 0.5f;
	public static float SHOWING_DURATION = 3f;

	private ResultInfo info;
	private float finishTime = float.MaxValue;

	public void showResult(ResultInfo info){
		this.info = info;
		setAllActive(true);
		clear_o.SetActive(info.isClear);
		failed_o.SetActive(!info.isClear);
		NumberAnimation.startAnimation(tobatsuNum_o, 0, info.tobatsuNum, COUNT_DURATION, 0);
		NumberAnimation.startAnimation(tobatsuPoint_o, 0, info.tobatsuPoint, COUNT_DURATION, COUNT_DURATION);
		NumberAnimation.startAnimation(tobatsuHosaNum_o, 0, info.tobatsuHosaNum, COUNT_DURATION, 2 * COUNT_DURATION);
		NumberAnimation.startAnimation(tobatsuHosaPoint_o, 0, info.tobatsuHosaPoint, COUNT_DURATION, 3 * COUNT_DURATION);
		NumberAnimation.startAnimation(level_o, info.prevRank, info.playerlevel, COUNT_DURATION, 4 * COUNT_DURATION);
		NumberAnimation.startAnimation(exp_o, info.prevPoint, info.playerexp, COUNT_DURATION, 4 * COUNT_DURATION);
		expGauge.value = (float)info.playerexp / info.playerexpnext;
		finishTime = Time.time + SHOWING_DURATION;
	}

	// Skips the counting: every number stands at its end at once.
	public void showImmediate(){
		if(info == null){
			return;
		}
		tobatsuNum_o.GetComponent<UILabel>().text = "" + info.tobatsuNum;
		tobatsuPoint_o.GetComponent<UILabel>().text = "" + info.tobatsuPoint;
		tobatsuHosaNum_o.GetComponent<UILabel>().text = "" + info.tobatsuHosaNum;
		tobatsuHosaPoint_o.GetComponent<UILabel>().text = "" + info.tobatsuHosaPoint;
		level_o.GetComponent<UILabel>().text = "" + info.playerlevel;
		exp_o.GetComponent<UILabel>().text = "" + info.playerexp;
		finishTime = Time.time;
	}

	public bool isFinished(float time){
		return time >= finishTime;
	}

	public void setAllActive(bool active){
		for(int i = 0; i < transform.childCount; i++){
			transform.GetChild(i).gameObject.SetActive(active);
		}
	}
}
