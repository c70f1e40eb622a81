/*
 * Slides a UI target sideways with ScreenUtil while fading it up to 0.4 alpha and back down.
 * Before that, it pins the target's vertical anchor offset.
 */
using UnityEngine;

public class BollEffecter : MonoBehaviour {
    /*
     * class BollEffecter provide static function BollEffect
     * !!! no sounds
     */

    public static void BollEffect(GameObject target, float duration, float delay, float UIAnchor_y)
    {

        // Keeps the anchor's x offset and replaces only y with UIAnchor_y, so the slide runs at
        // the given height.
        target.GetComponent<UIAnchor>().relativeOffset = new Vector2(target.GetComponent<UIAnchor>().relativeOffset.x, UIAnchor_y);
        
        ScreenUtil.moveUI(target, new Vector2(-1.2f, 0), duration, ScreenUtil.CURVEMODE_NONE, false, delay);
        ScreenUtil.fadeUI(target, delay, 0, 0, 0, true);
        // Fade timings are fractions of duration after delay; with duration 1 and delay 0, the
        // fade-in call starts at 0.2 and the fade-out call at 0.7, each 0.1 long.
        ScreenUtil.fadeUI(target, duration*0.1f, delay + duration*0.2f, 0, 0.4f, true);
        ScreenUtil.fadeUI(target, duration*0.1f, delay + duration*0.7f, 0.4f, 0, true);

    }
}
