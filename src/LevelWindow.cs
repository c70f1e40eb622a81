/*
 * Spawns a level-change popup from the Outdoor/LevelWindow resource and schedules its life with
 * SimpleTimer. After the delay, Refresh fills in the name and old level, shows the signed
 * difference and animates the number toward the new level. At showingDuration plus delay, Dismiss
 * slides the popup out and destroys it. An optional image is fetched from a URL by a coroutine
 * that runs on the instance.
 */
using UnityEngine;
using System.Collections;

public class LevelWindow : MonoBehaviour {

    public static void Show(string textureUrl, string name, int newLevel, int oldLevel,  float showingDuration = 4f, float delay = 0) {
        LevelWindow instance = ((GameObject)Instantiate(Resources.Load("Outdoor/LevelWindow"))).GetComponent<LevelWindow>();
        // Both timers count from now, so the window stays up for showingDuration after Refresh;
        // for example, delay 4 and duration 6 dismisses at 10.
        SimpleTimer.setTimer(delay, () => instance.Refresh(name, newLevel, oldLevel));
        SimpleTimer.setTimer(showingDuration + delay, () => instance.Dismiss());
        if (textureUrl != null)
        {
            // The image is loaded by a coroutine started on the instance, so Show returns at once;
            // the image goes to the child named Texture.
            instance.StartCoroutine(instance.LoadImage(instance.transform.FindChild("Texture"), textureUrl));
        }
    }

    public void Dismiss()
    {
        ScreenUtil.moveUI(gameObject, new Vector2(-0.5f, 0), 0.5f, ScreenUtil.CURVEMODE_EASEOUT, false, 0, false, true);
        // Destruction waits 0.7 seconds, a little longer than the 0.5 second slide.
        SimpleTimer.setTimer(0.7f, () => Destroy(gameObject));
    }

    public void Refresh(string name, int newLevel, int oldLevel)
    {
        ScreenUtil.moveUI(gameObject, new Vector2(0.5f, 0), 0.5f, ScreenUtil.CURVEMODE_EASEOUT, false, 0.5f, false, true);
        transform.FindChild("Name").gameObject.GetComponent<UILabel>().text = name;
        transform.FindChild("Level").gameObject.GetComponent<UILabel>().text = "" + oldLevel;

        // For example, old 1000 and new 45000 shows +44000; a drop of 5 shows -5 in red, and no
        // change shows +0.
        int diff = newLevel - oldLevel;
        if (diff >= 0) transform.FindChild("trans_Level").gameObject.GetComponent<UILabel>().text = "+" + diff;
        else
        {
            transform.FindChild("trans_Level").gameObject.GetComponent<UILabel>().text = "" + diff;
            transform.FindChild("trans_Level").gameObject.GetComponent<UILabel>().color = Color.red;
        }

        NumberAnimation.startAnimation(transform.FindChild("Level").gameObject, oldLevel, newLevel, 0.8f, 1f);   // 0.8秒後にNumberAnimation

        // The first fade call has zero alpha at both ends; the next two calls go from 0 to 1 and
        // then from 1 to 0 on the difference label.
        ScreenUtil.fadeUI(transform.FindChild("trans_Level").gameObject, 0, 0, 0, 0, true);
        ScreenUtil.fadeUI(transform.FindChild("trans_Level").gameObject, 0.8f, 1.2f, 0, 1, true);
        ScreenUtil.fadeUI(transform.FindChild("trans_Level").gameObject, 1.2f, 2.5f, 1, 0, true);
        SimpleTimer.setTimer(1.4f, () =>
        {
            ScreenUtil.moveUI(transform.FindChild("trans_Level").gameObject, new Vector2(0, 0.025f), 0.4f, ScreenUtil.CURVEMODE_EASEIN, false, 0, false, true);
        });
    }

    /// <summary>
    /// Waits for the WWW request to finish before putting its texture on the widget's UITexture.
    /// </summary>
    public IEnumerator LoadImage(Transform widget, string url) {
        WWW www = new WWW(url);
        yield return www;
        widget.gameObject.GetComponent<UITexture>().mainTexture = www.texture;
    }

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
