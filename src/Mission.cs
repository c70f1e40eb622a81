/*
 * Loads mission definitions from per-language text resources and tracks cleared and unlocked state
 * in SecurePrefs. MissionData parses one comma-separated record. The first six fields must parse
 * or the constructor throws; the rest are read inside a try, so a broken tail only logs an error.
 * Clear flags are stored under a key built from q_ or m_ plus the Id, with the value 100, and a
 * mission opens when its predecessor's flag is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class Mission {
	public MissionData Data;
	public const int MISSION_NUM = 10;
	/// <summary>
	/// StoryManager reads this and falls back to mission 1 when it is null.
	/// </summary>
	public static MissionData selectedData;	//stageを遷移するときに、セットしてください。
	public static bool isOnlineMode;
	
	public class MissionData{
		public int Id;
		public bool isQuest;
		public bool isOnlineEnabled;
		public bool isOfflineEnabled;
		public int Stamina;
		public string MissionName;
		public string MissionSummary;
		public string MissionDetail;
		public string MissionClientName;
		public int MissionTimem;
		public int RewardCoin;
		public int RewardExp;
		public bool isGoldGettable;
		public string RewardSummary;
		public MissionReward RewardItems;
		public GameData gameData;
		public Story storyData;
		public string startdate;
		public string enddate;
		
		public int stageNo;	//offline用のmissionNo
		public int titanNum;	//offline用の巨人の数
		
		public bool isCleared;	//プレイヤーがクリアしたか否か。
		public bool isOpened;
		
		public MissionData(){}
		public MissionData(string dataString){
			string[] datase = dataString.Split(",".ToCharArray());
			Id = int.Parse(datase[0]);
			isQuest = datase[1].Equals("true");
			isOnlineEnabled = datase[2].Equals("true");
			isOfflineEnabled = datase[3].Equals("true");
			Stamina = int.Parse(datase[4]);
			MissionName = datase[5];
			try{
				MissionSummary = datase[6];
				MissionDetail = datase[7];
				MissionClientName = datase[8];
				stageNo = int.Parse(datase[9]);
				MissionTimem = int.Parse(datase[MISSION_NUM]);
				RewardCoin = int.Parse(datase[11]);
				RewardExp = int.Parse(datase[12]);
				isGoldGettable = datase[13].Equals("true");
				RewardSummary = datase[14];
				// Non-quest missions take their rewards from OfflineReward by Id; quests parse
				// field 15 as "/"-separated items.
				if(!isQuest){
					RewardItems = OfflineReward.GetRewardWithMissionCode(Id);
				}else{
					string[] items = datase[15].Split("/".ToCharArray());
					ItemParameter.AbstractItem[] abItems = new ItemParameter.AbstractItem[items.Length];
					for(int i = 0; i < items.Length; i++){
						abItems[i] = new ItemParameter.AbstractItem(items[i]);
					}
					RewardItems = new OnlineReward(abItems);
				}
				titanNum = int.Parse(datase[16]);
				gameData = new GameData(datase[17]);
				storyData = new Story(datase[18]);
				startdate = datase[19];
				enddate = datase[20];
				
				// Only the exact value 100 counts as cleared, which is the value clear() writes.
				isCleared = SecurePrefs.GetInt("CLEAR_FLAG_" +  	(isQuest?"q_":"m_") + Id, 0) == 100;
				// Ids 0 and 1 and every quest are open; for example, mission 5 opens once
				// CLEAR_FLAG_m_4 holds 100.
				isOpened = (Id == 0 || Id == 1 || isQuest || 
				SecurePrefs.GetInt("CLEAR_FLAG_" +  	(isQuest?"q_":"m_") + (Id-1), 0) == 100);
			}catch{
				UnityEngine.Debug.LogError("Mission data ["+MissionName+"("+Id+")] is broken.");
			}
		}
		public static MissionData getDataWithMissionCode(int num){
			return new MissionData(ScreenUtil.loadText("mission_" + num + "_" + LanguageManager.LANG_NAMES[LanguageManager.nowLanguage]));
		}
		public static ListX<MissionData> allMissionDatas(){
			// Uses the Map extension on MISSION_NUM to load one record per mission code.
			return MISSION_NUM.Map<MissionData>(i=>getDataWithMissionCode(i));
		}
		
		public void clear(){
			ActivityLog.MissionClear(this);			
			SecurePrefs.SetInt("CLEAR_FLAG_" +  	(isQuest?"q_":"m_") + Id, 100);
			isCleared = true;
		}
	}
	
	public class MissionCamparer : System.Collections.IComparer {
		public int Compare (object a,object b) {
			Mission m1 = (Mission)a;
			Mission m2 = (Mission)b;
			// Orders missions by ascending Data.Id.
			return m1.Data.Id - m2.Data.Id;
		}
	}
	
	public Mission(){
		Data = new MissionData();
	}

	public Mission(MissionData data){
		Data = data;
	}
	
	public static ListX<Mission> allMissions(){
		return MissionData.allMissionDatas().Map<Mission>(m=>new Mission(m));
	}
}
