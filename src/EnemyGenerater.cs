/*
 * Spawns one enemy type from data on a timer chain. Init builds a host GameObject holding this
 * component and schedules Generate after generateOffset. Generate spawns one enemy and schedules
 * itself again after generateInterval. reGenerate replaces a spawned enemy with a fresh copy at
 * the same pose.
 */
using System;
using UnityEngine;
public class EnemyGenerater : MonoBehaviour {

    public GameData.TitanData data;
    public int generatedNum;

    void Start () {
    }

	void Update () {
	}

    public static void Init(GameData.TitanData data) {
        var obj = new UnityEngine.GameObject();
        obj.name = "EnemyGenerater";
        var inst = obj.AddComponent<EnemyGenerater>();
        inst.data = data;
        inst.generatedNum = 0;

        GameTimer.setTimer(data.generateOffset, new GameTimer.OnTimeIsComing(inst.Generate));
    }

	private void Generate() {
        // Returning without a new timer ends the chain once generateNum enemies have been spawned.
        if (generatedNum == data.generateNum) {
            return;
        }
        var inst = UnityEngine.Object.Instantiate(Resources.Load(data.prehabName));
        var obj = (GameObject)inst;
        
        // With data.id 5 and generatedNum 2, the view id is VIEW_ID_BASE_NUM + 7.
        obj.GetComponent<PhotonView>().viewID = EnemyManager.VIEW_ID_BASE_NUM + data.id + generatedNum;
        obj.GetComponent<BasicEnemy>().myGenerater = this;
        data.Set(obj);
        generatedNum++;
        GameTimer.setTimer(data.generateInterval, new GameTimer.OnTimeIsComing(this.Generate));
    }

    public void reGenerate(BasicEnemy e) {
        int photonid = e.photonView.viewID;
        Debug.LogWarning("[reGenerate] viewId:" + photonid);
        var pos = e.transform.position;
        var rot = e.transform.rotation;
        GameObject.Destroy(e.photonView);
        GameObject.Destroy(e.gameObject);
        e.radar.delete();
        e.mySync.peer.Destroy();
        // After 0.1 seconds a new instance is created with the old view id, position and rotation,
        // all captured before the destroy calls.
        SimpleTimer.setTimer(0.1f, () => {
            EnemyManager.enemies.Remove(e);
        
            var inst = UnityEngine.Object.Instantiate(Resources.Load(data.prehabName));
            var obj = (GameObject)inst;
        
            obj.GetComponent<PhotonView>().viewID = photonid;
            obj.GetComponent<BasicEnemy>().myGenerater = this;
            data.Set(obj);
            obj.transform.rotation = rot;
            obj.transform.position = pos;

        });
    }

}
