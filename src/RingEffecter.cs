/*
 * Runs two ring animations through ScreenUtil. The shrink effect first enlarges the UIStretch
 * size, then scales down by 0.1 while it fades in and out. The swell effect scales up by
 * SHRINK_RATE while it briefly flashes to 0.15 alpha.
 */
using UnityEngine;

public class RingEffecter : MonoBehaviour {
    /*
     * class RingEffecter provide 2 static function ShrinkRingEffect , SwellRingEffect
     */

    const float SHRINK_RATE = 10f;

    public static void ShrinkRingEffect(GameObject target, float duration, float delay)
    {
        // Multiplies the size by SHRINK_RATE (10); the 0.1 scale passed below is its reciprocal.
        target.GetComponent<UIStretch>().relativeSize = target.GetComponent<UIStretch>().relativeSize * SHRINK_RATE;

        ScreenUtil.fadeUI(target, delay, 0, 0, 0, true);

        ScreenUtil.ScaleUI(target, new Vector2(0.1f, 0.1f), duration * 0.875f, ScreenUtil.CURVEMODE_EASEOUT, delay);

        ScreenUtil.fadeUI(target, duration/2, 0, 0, 0, true);
        ScreenUtil.fadeUI(target, duration/2.5f, delay + duration/2, 0, 0.4f, true);
        // With duration 0.8 and delay 0, the fade-in call starts at 0.4 and the fade-out call
        // starts at 0.7, lasting about 0.13.
        ScreenUtil.fadeUI(target, duration/6, delay + duration*0.875f, 0.4f, 0, true);
    }

    public static void SwellRingEffect(GameObject target, float duration, float delay)
    {
        ScreenUtil.fadeUI(target, duration * 0.1f, delay, 0, 0.15f, true);
        ScreenUtil.ScaleUI(target, new Vector2(SHRINK_RATE, SHRINK_RATE), duration, ScreenUtil.CURVEMODE_EASEOUT, delay);
        ScreenUtil.fadeUI(target, duration * 0.1f, delay + duration * 0.1f, 0.15f, 0, true);
    }

}
