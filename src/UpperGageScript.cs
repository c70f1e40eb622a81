/*
 * Adjusts the position and size of every anchored or stretched widget under this object and under
 * "rightBottom". It then records the "mask" widget's size as SkillManager.maxSize, the full height
 * of the skill gauge.
 */
using UnityEngine;

public class UpperGageScript : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
        ScreenUtil.getChildGameObjectRecursive(transform,onFind);

        var rb = GameObject.Find("rightBottom");
        ScreenUtil.getChildGameObjectRecursive(rb.transform,onFind);


        SkillManager.maxSize = GameObject.Find("mask").GetComponent<UIStretch>().relativeSize;


    }

    private void onFind(GameObject g){
        if(g.GetComponent<UIAnchor>() != null){
            ScreenUtil.posAdjust(g);
        }
        if(g.GetComponent<UIStretch>() != null){
            ScreenUtil.sizeAdjust(g);
        }
    }
	
	// Update is called once per frame
	void Update () {
    }
}
