/*
 * Drives the outdoor button bar, which slides down out of view when a window opens and back up
 * when it closes. Each On handler hides the bar, opens its window and passes a callback that shows
 * the bar again. The info, room list and result handlers also turn FingerManager.isAnchorEnabled
 * off until their window closes.
 */
using UnityEngine;

public class OutdoorSelecter : MonoBehaviour {

    public static OutdoorSelecter manager;
    private bool NowShowing;

	// Use this for initialization
	void Start () 
    {
        manager = this;
        // The bar starts visible, so the first Hide animates and a Show before it does nothing.
        NowShowing = true;
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public void Show()
    {
        if (!NowShowing)
        {
            NowShowing = true;
            gameObject.SetActive(true);
            ScreenUtil.moveUI(gameObject, new Vector2(0f, 0.2f), 0.4f, ScreenUtil.CURVEMODE_EASEOUT, false, 0f, true);
        }
    }

    public void Hide()
    {
        if (NowShowing)
        {
            NowShowing = false;
            ScreenUtil.moveUI(gameObject, new Vector2(0, -0.2f), 0.4f, ScreenUtil.CURVEMODE_EASEIN, true, 0, false);
        }
    }

    public void OnInfo()
    {
        Hide();
        FingerManager.isAnchorEnabled = false;
        OutdoorInfo.Show(() => {
            Show();
            FingerManager.isAnchorEnabled = true;
        });
    }

    public void OnChat()
    {
        Hide();
        OutdoorChat.Show(() => { Show(); }, -1);
    }

    public void OnRoomList()
    {
        Hide();
        FingerManager.isAnchorEnabled = false;
        OutdoorMenu.Show(() =>
        {
            Show();
            FingerManager.isAnchorEnabled = true;
        });
    }

    public void OnResult()
    {
        Hide();
        OutdoorMenu.Dismiss(true);
        FingerManager.isAnchorEnabled = false;
        // Closing the result reopens the room menu; only closing that menu restores the bar and
        // the anchor.
        OutdoorResult.Show(() =>
        {
            OutdoorMenu.Show(() =>
            {
                Show();
                FingerManager.isAnchorEnabled = true;
            });
        });
    }

    public void OnCloseAll()
    {
        OutdoorMenu.Dismiss(false);
    }
}
