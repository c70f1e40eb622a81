/*
 * Inspector tool mirroring the player's horse parameters. Start polls until the horse and its
 * param exist, then copies the loaded table entry for that type. In Update, the load button
 * re-reads the table entry for the type in the inspector. The refresh button writes the inspector
 * fields onto the live horse.
 */
using UnityEngine;

public class HorseDebugger : MonoBehaviour {
	public int type;
	public int speed;
	public int steer;
	public int accel;
	public int brake;
	public int drift;
	public int stamina;
	public float stamina_offset;
	public float stamina_restore_ratio;

	public bool Debug_Reflesh_Btn;
	public bool Debug_Load_Btn;

	// Use this for initialization
	void Start () {

		CyclicTimer.WhileAsync(() => {
			if(HorseScript.myHorse == null){ return true; }
			if(HorseScript.myHorse.param == null){ return true; }
			Load(HorseScript.myHorse.param.type);
			return false;
		}, 0);
	}

	void Load (int type) {
		var param = HorseData.GetParamFromType(type);
		this.type = param.type;
		this.speed = param.speed;
		this.steer = param.steer;
		this.accel = param.accel;
		this.brake = param.brake;
		this.drift = param.drift;
		this.stamina = param.stamina;
		this.stamina_offset = param.stamina_offset;
		this.stamina_restore_ratio = param.stamina_restore_ratio;
	}
	
	void Update () {
		if (Debug_Load_Btn) {
			Debug_Load_Btn = false;
			// Reloads using the type entered in the inspector, overwriting any other edited
			// fields.
			Load (type);
		}
		if (Debug_Reflesh_Btn) {
			Debug_Reflesh_Btn = false;
			// Writes every field, including type, onto the horse's current param object.
			HorseScript.myHorse.param.type = this.type;
			HorseScript.myHorse.param.speed = this.speed;
			HorseScript.myHorse.param.steer = this.steer;
			HorseScript.myHorse.param.accel = this.accel;
			HorseScript.myHorse.param.brake = this.brake;
			HorseScript.myHorse.param.drift = this.drift;
			HorseScript.myHorse.param.stamina = this.stamina;
			HorseScript.myHorse.param.stamina_offset = this.stamina_offset;
			HorseScript.myHorse.param.stamina_restore_ratio = this.stamina_restore_ratio;
		}
	}
}
