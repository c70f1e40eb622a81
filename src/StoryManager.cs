/*
 * Plays the story screen for the selected mission. It shows the title and number, steps through
 * subtitles against a clock, and when finished blacks out and loads Main_ plus the mission's
 * stageNo. The clock is the audio position when sound is on, and otherwise the time since Start.
 */
using UnityEngine;

public class StoryManager : MonoBehaviour {
	Mission.MissionData mission;
	public GameObject blackPrehab;
	GameObject subtitle, number, title;
	bool isFinished;
	int index;
	float startedTime;
	
	void Start(){
		MSManager.CALLFROMLOBBY = false;
		title = GameObject.Find("title");
		subtitle = GameObject.Find("subtitle");
		number = GameObject.Find("number");
		
		int missionNo = 0;
		try{
			mission = Mission.selectedData;
			missionNo = Mission.selectedData.Id;
		}catch(System.NullReferenceException){
			missionNo = 1;
			mission = Mission.MissionData.getDataWithMissionCode(missionNo);
		}
		
		number.GetComponent<UILabel>().text = "#" + missionNo;
		// The clip name uses the mission number, so mission 3 loads story_snd_3.
		if(mission.storyData.isSoundOn){
			Camera.main.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("story_snd_"+missionNo) ;
			Camera.main.GetComponent<AudioSource>().Play();
		}
		title.GetComponent<UILabel>().text = mission.storyData.title;		
		subtitle.GetComponent<UILabel>().text = string.Empty;
		index = 0;
		startedTime = Time.time;
		adjustAutoTiming();
		isFinished = false;
		foreach (Story.SubTitle sub in mission.storyData.subtitles) {
			print(sub.text);
		}
	}
	
	float getTime(){
		//SE再生中なら、SEの時間に
		if(mission.storyData.isSoundOn)
		return Camera.main.GetComponent<AudioSource>().time;
		//そうでなければ、現在までの経過時間を返す。プレイヤーはスキップできる。
		return Time.time - startedTime;
	}
	
	void finish(){
		ScreenUtil.blackOut(blackPrehab,1f,0f,onBlackOut,100);
		isFinished = true;
	}
	
	void onBlackOut(){
		print("YEAH");
		GameManager.reset();
		Application.LoadLevel("Main_" + mission.stageNo);
	}
	
	void OnClickSkip(){
		finish();
	}
	
	void Update(){
		// With sound on, the end of the clip finishes the story even if subtitles remain.
		if(mission.storyData.isSoundOn&& !Camera.main.GetComponent<AudioSource>().isPlaying && !isFinished){
			finish();
		}
		if(index == mission.storyData.subtitles.Count){
			if(!mission.storyData.isSoundOn && !isFinished){
				finish();
			}
			subtitle.GetComponent<UILabel>().text = string.Empty;
			return;
		}
		Story.SubTitle current = mission.storyData.subtitles[index];
		// Once past the end time, the index moves on and the next subtitle gets its timing, but
		// this frame still chooses what to display from the previous subtitle.
		if(current.endTime < getTime()){
			index++;
			adjustAutoTiming();
		}
		if(current.startTime < getTime()){
			subtitle.GetComponent<UILabel>().text = current.text;
		}else{
			subtitle.GetComponent<UILabel>().text = string.Empty;
		}
	}
	
	/// <summary>
	/// An auto-timed subtitle shows from 1 to 4 seconds after it becomes current, so one that
	/// becomes current at time 10 shows from 11 to 14.
	/// </summary>
	void adjustAutoTiming(){
		if(index >= mission.storyData.subtitles.Count){
			return;
		}
		Story.SubTitle current = mission.storyData.subtitles[index];
		if(current.isAutoTiming){
			current.startTime = getTime() + 1;
			current.endTime = getTime() + 4;
		}
	}
}
