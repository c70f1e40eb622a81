/*
 * Creates a helper object that jitters a target's UIAnchor offset at random each frame between a
 * delayed start time and an end time. After the end time it restores the offset and destroys
 * itself. Start reads the base offset once, and every frame outside the window resets the target
 * to it.
 */
using UnityEngine;

public class WobbleEffecter : MonoBehaviour {
    /*
     *  wobbles UIAnchor.relativeOffset of target for a while
     */

    public float startTime;
    public float endTime;
    public GameObject targetGameObject;
    public Vector2 originalPosition;
    public float wobbleRate; // wobbleの度合い
    
    // outer function
    public static void startEffect(GameObject target, float interval, float delay, float wobbleRate = .5f){
        //set parameters
        GameObject o = new GameObject();
        o.name = "WobleEffecter";
        WobbleEffecter wobbleEffecter = o.AddComponent<WobbleEffecter>();
        wobbleEffecter.targetGameObject = target;
        // The window uses scaled Time.time, so a time scale of zero also stops the wobble.
        wobbleEffecter.startTime = Time.time + delay;
        wobbleEffecter.endTime = wobbleEffecter.startTime + interval;
        wobbleEffecter.wobbleRate = wobbleRate;

    }
	
	// Use this for initialization
	void Start () {
        // Read once, so any other change to the target's offset during the effect is overwritten.
        originalPosition = targetGameObject.GetComponent<UIAnchor>().relativeOffset;
	}
	
	// Update is called once per frame
	void Update () {
        // Once the target is destroyed, the helper removes itself instead of touching the missing
        // object.
        if (targetGameObject == null)
        {
            Destroy(gameObject);
            return;
        }

        // base on startTime and endTime
        if (Time.time > startTime && Time.time < endTime)
        {
                // Grow(wobble)
                float px = (UnityEngine.Random.value - 0.5f) * wobbleRate;
                float py = (UnityEngine.Random.value - 0.5f) * wobbleRate;
                targetGameObject.GetComponent<UIAnchor>().relativeOffset = originalPosition + new Vector2(px,py);

        }else if(Time.time > endTime){
            targetGameObject.GetComponent<UIAnchor>().relativeOffset = originalPosition;
            Destroy(gameObject);
        }else{
            // Before startTime, and at exactly endTime, the target is held at its original offset.
            targetGameObject.GetComponent<UIAnchor>().relativeOffset = originalPosition;
        }
	}
}
