using UnityEngine;

public class CountTimer : MonoBehaviour {
    // counting actions , until some times , run delegates, then self destroy.
    int count;
	// Use this for initialization
	void Awake () {
        count = 0;
	}

    // Update is called once per frame
    void Update()
    {

    }

    public static void Set(string ActionName, int times, System.Action timer){
        // Each call adds one to a counter shared by every call with the same name; on the call
        // that makes it equal times, the action runs and the counter object is removed.
        CountTimer t = GetTimer(ActionName);
        t.count++;
        if(t.count == times){
            timer();
            Destroy(t.gameObject);
        }
    }

    public static void Reset(string ActionName)
    {
        Destroy(GetTimer(ActionName).gameObject);
    }



    /// <summary>
    /// Timers are found by their scene name, so at most one counter per name is reused.
    /// </summary>
    private static CountTimer GetTimer(string ActionName)
    {
        if (GameObject.Find("CountTimer_" + ActionName) != null)
        {
            return GameObject.Find("CountTimer_" + ActionName).GetComponent<CountTimer>();
        }else{
            GameObject obj = new GameObject();
            obj.name = "CountTimer_" + ActionName;
            return obj.AddComponent<CountTimer>();
        }
        
    }


}
