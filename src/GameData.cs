/*
 * Parses a level description string into titan spawn data and an optional goal. The format is
 * titan entries joined by "#", then "/" and a goal part that is either "null" or position "#"
 * scale. Each titan entry is a "+"-separated list of fields; stringWithTitan writes them and the
 * TitanData constructor reads them back in the same order. TitanData.Set then copies the parsed
 * values onto a spawned enemy's transform and BasicEnemy component.
 */
using UnityEngine;
using System;

public class GameData  : UnityEngine.Object {
	public TitanData[] titans;
	public Vector3 goalPos;
	public Vector3 goalScale;
	public bool isGoalExist;
	
	public class TitanData{
		public string prehabName;
		public int generateNum=1;
		public Vector3 position;
		public Vector3 scale;
		public Quaternion rotation;
		public float attackPoint;
		public float lifePoint;
		public float restoreSpeed;
		public bool  needBothToeBreak;
		public float walkSpeed;
		public float runSpeed;
		public float neckExposingTime;
		public int generateOffset;
		public int generateInterval;
		
		public int id;	//added for online version
		
		bool isScaleDefined;
		
		public TitanData(){
		}
		
		/// <summary>
		/// Fields 0 to 12 are required and index 13 is an optional scale. A parse failure logs a
		/// warning and leaves the later fields at their defaults, so generateNum stays 1 if parsing
		/// stopped before it.
		/// </summary>
		public TitanData(string str){
			try{
				string[] spt = str.Split("+".ToCharArray());
				prehabName = spt[0];
				position =  ScreenUtil.vector3FromString(spt[1]);
				rotation =  ScreenUtil.quaternionFromString(spt[2]);
				attackPoint = float.Parse(spt[3]);
				lifePoint = float.Parse(spt[4]);
				restoreSpeed = float.Parse(spt[5]);
				needBothToeBreak = spt[6].Equals("true");
				walkSpeed = float.Parse(spt[7]);
				runSpeed = float.Parse(spt[8]);
				neckExposingTime = float.Parse(spt[9]);
				generateNum = int.Parse(spt[10]);
				generateOffset = int.Parse(spt[11]);
				generateInterval = int.Parse(spt[12]);
				// With exactly 13 fields the scale stays undefined, so Set leaves the object's own
				// localScale untouched.
				if(spt.Length < 14){
					isScaleDefined = false;
				}else{
					isScaleDefined = true;
					scale = ScreenUtil.vector3FromString(spt[13]);
				}
			}catch (System.Exception) {
				Debug.LogWarning("Kyojin data is not Complete");
			}
		}
		
		/// <summary>
		/// Writes weakPointLifeMax into the lifePoint slot and always appends localScale, so its
		/// output parses back with isScaleDefined true.
		/// </summary>
		public static string stringWithTitan(BasicEnemy e){
			string str = e.gameObject.name;
			str += "+" + ScreenUtil.stringFromVector3(e.transform.position);
			str += "+" + ScreenUtil.stringFromQuaternion(e.transform.rotation);
			str += "+" + e.attackPoint;
			str += "+" + e.weakPointLifeMax;
			str += "+" + e.restoreSpeed;
			if(e.needBothToeBreak){
				str += "+true";
			}else{
				str += "+false";
			}
			str += "+" + e.walkSpeed;
			str += "+" + e.runSpeed;
			str += "+" + e.neckExposingTime;
			str += "+" + e.generateNum;
			str += "+" + e.generateOffset;
			str += "+" + e.generateInterval;
			str += "+" + ScreenUtil.stringFromVector3(e.transform.localScale);
			return str;
		}
		
		public void Set (GameObject kyojin){
			Debug.Log("[Set Kyojin Data] ID ="+id);

			kyojin.transform.position = position;
			kyojin.transform.rotation = rotation;

			kyojin.GetComponent<BasicEnemy>().attackPoint = attackPoint;
			kyojin.GetComponent<BasicEnemy>().weakPointLifeMax = lifePoint;
			kyojin.GetComponent<BasicEnemy>().restoreSpeed = restoreSpeed;
			kyojin.GetComponent<BasicEnemy>().needBothToeBreak = needBothToeBreak;
			kyojin.GetComponent<BasicEnemy>().walkSpeed = walkSpeed;
			kyojin.GetComponent<BasicEnemy>().runSpeed = runSpeed;
			kyojin.GetComponent<BasicEnemy>().neckExposingTime = neckExposingTime;
			kyojin.GetComponent<BasicEnemy>().generateNum = generateNum;
			kyojin.GetComponent<BasicEnemy>().generateOffset = generateOffset;
			kyojin.GetComponent<BasicEnemy>().generateInterval = generateInterval;

			if(isScaleDefined){
				kyojin.transform.localScale = scale;
			}
		}
	}
	
	/// <summary>
	/// An empty string yields zero titans and no goal.
	/// </summary>
	public GameData(string str){
		if(str.Equals(string.Empty)) {
			titans = new TitanData[0];
			return;
		}
		// For example, "A+...#B+.../null" gives two titans and isGoalExist false; without any "/",
		// the goal fields keep their defaults.
		string[] spt = str.Split("/".ToCharArray());
		string[] spt0 = spt[0].Split("#".ToCharArray());
		titans = new TitanData[spt0.Length];
		for(int i = 0; i < spt0.Length; i++){
			string s = spt0[i];
			titans[i] = new TitanData(s);
		}
		if(spt.Length > 1){
			string str_goal =  spt[1].Equals("null")? null:spt[1];
			string[] goalSpt = (str_goal == null)?null:str_goal.Split("#".ToCharArray());
			isGoalExist = (goalSpt != null);
			if(isGoalExist){
				goalPos = ScreenUtil.vector3FromString(goalSpt[0]);
				// A goal part must contain both a position and a scale separated by "#".
				goalScale = ScreenUtil.vector3FromString(goalSpt[1]);
			}
		}
	}
}
