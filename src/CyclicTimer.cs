using UnityEngine;

public class CyclicTimer : MonoBehaviour {
    /*
     * it manages cycle run of action and destroy self object

     * static function set manage CyclicTimer object (use this)
     * duration:remaining time , del:delegate , interval:cycle run time
     * for example setCyclicTimer(5.0f,delegate(float t){hoge();} ,0.5f);
     * call hoge per 0.5 seconds and after 5 seconds , timer destroys self.
     * NOTICE :time - t - is counting from function called
     * you can use it for delta time in iTween tweening, using its Damp function.
     * provide ENDLESS mode(duration is set negative)


     * also while run.(not test recentry but should have no problem)

     */
    private bool isWhileMode;

    //common
    private float interval;

    public delegate bool WhileLoop();
    private float endTime;
    private float nextTime;
    private bool isEndless;
    private OnCyclicComing myDelegate;

    public delegate void OnCyclicComing(float time);
    private WhileLoop loop;
    private float startTime;

	// Use this for initialization
	void Start () {
	}

    // Update is called once per frame
    void Update()
    {
        // While mode keeps running loop until it returns false; an interval of 0 means every
        // frame.
        if(isWhileMode)
        {
            if (interval == 0 || nextTime < Time.realtimeSinceStartup)
            {
                if (!loop())
                {
                    Destroy(gameObject);
                    return;
                }
                nextTime = interval + Time.realtimeSinceStartup;
            }
            else
            {

            }
        }else{

            // Destroy takes effect at the end of the frame, so the delegate still gets one more
            // call after endTime.
            if (endTime < Time.realtimeSinceStartup && !isEndless)
            {
                Destroy(gameObject);
            }

            if (interval == 0)
            {
                // t is the real time since setCyclicTimer was called, so pausing time scale does
                // not stop it.
                myDelegate(Time.realtimeSinceStartup - startTime);
            }
            else if (nextTime < Time.realtimeSinceStartup)
            {
                nextTime = interval + Time.realtimeSinceStartup;
                myDelegate(Time.realtimeSinceStartup - startTime);
            }
        }
    }

    public static CyclicTimer WhileAsync(WhileLoop p, float interval = 0)
    {
        GameObject obj = new GameObject();
        obj.name = "CyclicTimer";
        CyclicTimer comp = obj.AddComponent<CyclicTimer>();
        comp.loop = p;
        comp.isWhileMode = true;
        comp.interval = interval;
        comp.nextTime = Time.realtimeSinceStartup;
        return comp;
    }

    public static CyclicTimer setCyclicTimer(float duration, OnCyclicComing del, float interval = 0)
    {
        GameObject obj = new GameObject();
        obj.name = "CyclicTimer";
        CyclicTimer comp = obj.AddComponent<CyclicTimer>();
        comp.interval = interval;
        comp.endTime = Time.realtimeSinceStartup + duration;
        comp.nextTime = interval + Time.realtimeSinceStartup;
        comp.myDelegate = del;
        comp.isWhileMode = false;
        comp.startTime = Time.realtimeSinceStartup;
        // A negative duration makes the timer run forever.
        if (duration < 0) comp.isEndless = true;
        return comp;
    }
}
