/*
 * Each frame fills four name and level label slots from the sorted player list. A slot is filled
 * only while the matching "SStatus" label exists and has text; otherwise both labels are cleared.
 */
using UnityEngine;
using System.Collections;

public class PlayerNames : MonoBehaviour {

	public GameObject[] labels;
	public GameObject[] LevelLabels;

	public GameObject ORCharaManagerObject;
	private ORCharaManager orCharaManager;

	// Use this for initialization
	void Start () {
		orCharaManager = ORCharaManagerObject.GetComponent<ORCharaManager>();
	}
	
	// Update is called once per frame
	void Update () {

		ArrayList sp = orCharaManager.getTransformController ().SortedPlayers ();
		for (int i = 0; i < 4; i++) {	

			// An index past the end of the sorted list, or a missing component, throws here. The
			// exception is swallowed, so that slot's labels keep their previous text.
			try{
				if(GameObject.Find("SStatus" + i) != null && !GameObject.Find("SStatus" + i).GetComponent<UILabel>().text.Equals(string.Empty)){
					Player p = ((GameObject)sp[i]).GetComponent<Player>();
		
					labels[i].GetComponent<UILabel>().text = p.param.playername;
					if (p.isMe){
						labels[i].GetComponent<UILabel>().color = Color.cyan;
					}
					LevelLabels[i].GetComponent<UILabel>().text = "Lv."+p.param.playerlevel;
					
				} else {
					labels[i].GetComponent<UILabel>().text = string.Empty;
					LevelLabels[i].GetComponent<UILabel>().text = string.Empty;
				}
			} catch { }
		}
	}
}
