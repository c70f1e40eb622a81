using UnityEngine;
using System.Collections;

public class FlagTimer : MonoBehaviour {
    /*
     * it Manages standing by functions. 
     * check delegate trigger per frame and if it returns true, runs delegate once and then self destroay
     */
    System.Action callback;
    System.Func<bool> trigger;

	// Use this for initialization
	void Start () {

	}

    // Update is called once per frame
    void Update()
    {
        // The trigger is polled every frame; once it is true, the callback runs once and the
        // object is removed.
        if (trigger())
        {
            callback();
            Destroy(gameObject);
        }
    }

    IEnumerator Check(System.Func<bool> trigger)
    {
        while (true)
        {
            yield return null;
        }
    }

    // outer function
    public static void  Set(System.Func<bool> trigger, System.Action callback){
        GameObject o = new GameObject();
        o.name = "FragTimer";
        FlagTimer cop = o.AddComponent<FlagTimer>();
        cop.callback = callback;
        cop.trigger = trigger;
    }


}
