using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps one titan the same on every client: the thinking copy sends its position, rotation, EnemyState
/// and current state; the other copies send their state requests and weak point hits to it, through
/// the MMO layer or the Photon message peer.
/// </summary>
public class BasicEnemySync : MMOSync {
	public VirtualPeer peer;
	private BasicEnemy enemy;

	void Start () {
		enemy = GetComponent<BasicEnemy>();
		if(!OnlineManager.isMMOMode){
			peer = VirtualPeer.Create(this);
		}
	}

	public void PushNextState(StateIds id, params string[] args){
		string argsText = string.Join("<AR>", args);
		if(OnlineManager.isMMOMode){
			mmoObject.RPC("nextStateMMO", id.ToString("F"), argsText);
		} else {
			peer.Send("nextStateToSync", ScreenUtil.makeDictionary(new string[]{"id", "args"}, new string[]{id.ToString("F"), argsText}));
		}
	}

	public void nextStateMMO(string id, string args){
		receiveNextState(id, args);
	}

	public void nextStateToSync(Dictionary<string, string> mes){
		receiveNextState(mes["id"], mes["args"]);
	}

	// Only the thinking copy takes a request; the others follow it through the serialized state.
	private void receiveNextState(string id, string args){
		if(enemy.isThinking){
			enemy.SetNextState((StateIds)System.Enum.Parse(typeof(StateIds), id), argsFromText(args));
		}
	}

	public void damageToSyncMMO(string weakpointName, string damage, string attackedName){
		enemy.damageTo(weakpointName, float.Parse(damage, System.Globalization.CultureInfo.InvariantCulture), true, attackedName);
	}

	public void damageToSync(Dictionary<string, string> mes){
		enemy.damageTo(mes["wn"], float.Parse(mes["dm"], System.Globalization.CultureInfo.InvariantCulture), true, mes["an"]);
	}

	public override ListX<string> SendSerialize(){
		return new ListX<string>(new string[]{ScreenUtil.stringFromVector3(transform.position), ScreenUtil.stringFromQuaternion(transform.rotation),
			enemy.state.ToString(), enemy.nowState.ToString("F"), string.Join("<AR>", enemy.nowArgs ?? new string[0])});
	}

	public override void OnSerialized(ListX<string> list){
		receive(ScreenUtil.vector3FromString(list[0]), ScreenUtil.quaternionFromString(list[1]), list[2], list[3], list[4]);
	}

	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
		Vector3 pos = transform.position;
		Quaternion rot = transform.rotation;
		string state = enemy.state.ToString();
		string nowState = enemy.nowState.ToString("F");
		string args = string.Join("<AR>", enemy.nowArgs ?? new string[0]);
		stream.Serialize(ref pos);
		stream.Serialize(ref rot);
		stream.Serialize(ref state);
		stream.Serialize(ref nowState);
		stream.Serialize(ref args);
		if(!stream.isWriting){
			receive(pos, rot, state, nowState, args);
		}
	}

	// A copy that doesn't think takes the thinker's pose and animation, and enters each new state it reports.
	private void receive(Vector3 pos, Quaternion rot, string state, string nowState, string args){
		if(enemy == null || enemy.isThinking || enemy.state == null){
			return;
		}
		if(!ScreenUtil.isInvalidValue(pos) && !ScreenUtil.isInvalidValue(rot)){
			transform.position = pos;
			transform.rotation = rot;
		}
		int prevAnim = enemy.state.animType;
		enemy.state.Set(state);
		if(enemy.state.animType != prevAnim){
			enemy.ChangeAnimation(enemy.state.animType);
		}
		StateIds id = (StateIds)System.Enum.Parse(typeof(StateIds), nowState);
		if(id != enemy.nowStateReceiving){
			enemy.nowStateReceiving = id;
			enemy.nextArgs = argsFromText(args);
			enemy.nextState = id;
		}
	}

	private string[] argsFromText(string args){
		return args == string.Empty ? new string[0] : args.Split(new string[]{"<AR>"}, System.StringSplitOptions.None);
	}
}
