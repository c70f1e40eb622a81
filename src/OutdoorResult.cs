/*
 * Shows the end-of-match result window as a single static instance loaded from a prefab. Show or
 * UIDebug creates it, and Reflesh fills it from a room, choosing either the free layout or the
 * red/blue battle layout. Reflesh writes the scores into labels first, then starts an animation
 * that reads those labels back as count-up targets and records each spawned ring and ball in
 * animationObjectList. Dismiss runs the stored callback, clears the static instance and shakes the
 * window out. StopAnimation destroys the effect objects, and the window itself is destroyed 0.7 s
 * later.
 */
using UnityEngine;
using System.Collections;

public class OutdoorResult : MonoBehaviour {
    /// <summary>
    /// Non-null while a window is open. Show and UIDebug return early in that case, so a second
    /// request and its callback are dropped.
    /// </summary>
    public static OutdoorResult instance;
    private System.Action callback;
    public Color WinColor;
    public Color LoseColor;

    //アニメーション
    private float startTime;
    private const float ANIMATION_INTERVAL = 3f; // 演出の時間(秒)
    /// <summary>
    /// Every ring and ball spawned by the current animation, kept so StopAnimation can destroy
    /// them. Each animation method replaces the list.
    /// </summary>
    private System.Collections.ArrayList animationObjectList;


    /// <summary>
    /// Opens the window for a given room with an empty callback, so closing it runs nothing.
    /// </summary>
    public static void UIDebug(MMORoom room)
    {
        if (instance != null)
        {
            return;
        }


        instance = ((GameObject)Instantiate(Resources.Load("Outdoor/OutdoorResult"))).GetComponent<OutdoorResult>();
        instance.callback = () => { };
        instance.Reflesh(room);
        
    }

    public static void Show(System.Action onClosed)
    {
        if (instance != null)
        {
            return;
        }

        instance = ((GameObject)Instantiate(Resources.Load("Outdoor/OutdoorResult"))).GetComponent<OutdoorResult>();
        instance.callback = onClosed;
        instance.Reflesh(MMONetwork.Room);
    }

    public static void Dismiss()
    {
        if (instance == null)
        {
            return;
        }
        // The callback runs while instance still points at this window, so a Show called from
        // inside the callback returns early.
        instance.callback();
        OutdoorResult temp_instance = instance;
        // Clearing the field before the 0.7 s removal lets a new window open while this one is
        // still animating out.
        instance = null;
        ScreenUtil.shakeUI(temp_instance.gameObject, 0.7f, 1f, 0f, 1f, false);
        temp_instance.StopAnimation();
        SimpleTimer.setTimer(
            0.7f,
            () => { Destroy(temp_instance.gameObject); }
        );
    }

    public void OnClose()
    {
        Dismiss();
    }

	// Use this for initialization
	void Start () {
	}

    private void Reflesh(MMORoom room)
    {

        ScreenUtil.shakeUI(gameObject, 0.5f);

        Debug.Log("[OutdoorResult:Reflesh] mode:" + room.mode);

        // FREE shows one score for my team. Any other mode shows both teams, with guild names only
        // in GUILD mode.
        if (room.mode == "FREE")
        {
            transform.FindChild("battle").gameObject.SetActive(false);
            transform.FindChild("free").gameObject.SetActive(true);
            SetScore(transform.FindChild("free").FindChild("white"), room.myTeam, false);
            freeBattleAnimation();
        }
        else
        {
            transform.FindChild("battle").gameObject.SetActive(true);
            transform.FindChild("free").gameObject.SetActive(false);
            SetScore(transform.FindChild("battle").FindChild("red"), room.redTeam, room.mode == "GUILD");
            SetScore(transform.FindChild("battle").FindChild("blue"), room.blueTeam, room.mode == "GUILD");

            // A tie counts as a win for colour and sprite. At 3 to 3, win and draw are both true,
            // so the label reads DRAW in WinColor with the om_win sprite.
            bool win = room.myTeam.score >= room.anotherTeam.score;
            bool draw = room.myTeam.score == room.anotherTeam.score;

            transform.FindChild("battle").FindChild("result").gameObject.GetComponent<UIWidget>().color = win ? WinColor : LoseColor;
            transform.FindChild("battle").FindChild("result").FindChild("Label").gameObject.GetComponent<UIWidget>().color = win ? WinColor : LoseColor;
            transform.FindChild("battle").FindChild("result").FindChild("Label").gameObject.GetComponent<UILabel>().text = draw ? "DRAW" : (win ? "WIN" : "LOSE");
            transform.FindChild("battle").FindChild("result").gameObject.GetComponent<UISprite>().spriteName = win ? "om_win" : "om_lose";
            
            teamBattleAnimation(win);


            // Only GUILD and TAIMAN modes open a rating window; other team modes end after
            // starting the animation.
            if (room.mode == "GUILD")
            {
                SetGuildRating(room.myTeam);
            }
            else if (room.mode == "TAIMAN")
            {
                SetMyRating(room);
            }
        }

        
    }

    private void SetScore(Transform widget, MMORoom.MMOTeam team, bool isGuildBattle)
    {

        
        // This label text is the target that the count-up animation later reads back with ToInt.
        widget.FindChild("Label").gameObject.GetComponent<UILabel>().text = team.score.ToString();

        if (isGuildBattle)
        {

            widget.FindChild("guild").gameObject.SetActive(true);
            SetGuild(widget.FindChild("guild"), team.guildId);

        }
        else
        {
            widget.FindChild("guild").gameObject.SetActive(false);
        }
    }

    private void SetGuild(Transform widget, string guildId)
    {
        // The name and picture are filled in asynchronously when the guild info arrives, after the
        // window is already showing.
        GuildAccount.Guild.Get(guildId, info =>
        {
            widget.FindChild("Label").gameObject.GetComponent<UILabel>().text = info.name;
            if (info.profilePic != null)
            {
                this.StartCoroutine(LoadImage(widget.FindChild("Texture"), info.profilePic));
            }
        });
    }

    private void SetGuildRating(MMORoom.MMOTeam team)
    {
        GuildAccount.Guild.Get(team.guildId, info =>
        {
            LevelWindow.Show(info.profilePic, info.name, team.newRating, team.oldRating);
        });
    }

    private void SetMyRating(MMORoom room)
    {
        Debug.Log("[OutdoorResult] SetMyRating");
        // The old rating is read before RefleshMe, so the window can compare it with this player's
        // value from room.userRatings.
        var oldRate = GuildAccount.Me.rating;
        var newRate = room.userRatings.Get(GuildAccount.PlayerId).ToInt();
        GuildAccount.RefleshMe();
        LevelWindow.Show(GuildAccount.Me.profilePic, GuildAccount.Me.name, newRate, oldRate);
    }

    IEnumerator LoadImage(Transform widget, string url)
    {
        // Waits for the download to finish, then puts the fetched texture on the widget.
        var www = new WWW(url);
        yield return www;
        widget.gameObject.GetComponent<UITexture>().mainTexture = www.texture;
        yield break;
    }

    /// <summary>
    /// フリー演出
    /// </summary>
    private void freeBattleAnimation()
    {
        startTime = Time.time;

        // A fresh list per animation, so StopAnimation only destroys objects from the animation
        // that is currently running.
        animationObjectList = new System.Collections.ArrayList();

        // 数字のアニメーション
        NumberAnimation.startAnimation( transform.FindChild("free").FindChild("white").FindChild("Label").gameObject,
                                        0,
                                        transform.FindChild("free").FindChild("white").FindChild("Label").gameObject.GetComponent<UILabel>().text.ToInt(),
                                        ANIMATION_INTERVAL,
                                        0f);

        // リボン演出
        WobbleEffecter.startEffect(transform.FindChild("free").FindChild("white").gameObject, ANIMATION_INTERVAL, 0f, 0.01f);

        // リングの生成
        GameObject ring = (GameObject)Instantiate(Resources.Load("UIEffect/ring"));
        // Tracked so StopAnimation removes the ring when the window closes.
        animationObjectList.Add(ring);
        ScreenUtil.fadeUI(ring, 1f, 0, 0, 0);
        RingEffecter.SwellRingEffect(ring, 20f, ANIMATION_INTERVAL);
        
        // ボールの生成
        for (int i = 0; i < 150; i++)
        {
            GameObject boll = (GameObject)Instantiate(Resources.Load("UIEffect/boll"));
            animationObjectList.Add(boll);
            // Picks 0 to 3 from Random.value. Values 0, 1 and 2 set green, grey or black; any
            // other value keeps the prefab's own colour.
            int color = (int)(Random.value * 4);
            if (color == 0)
            {
                boll.GetComponent<UISprite>().color = Color.green;
            }
            else if (color == 1)
            {
                boll.GetComponent<UISprite>().color = Color.grey;
            }
            else if (color == 2)
            {
                boll.GetComponent<UISprite>().color = Color.black;
            }
            // Each ball gets random arguments in the ranges 7 to 16, 3 to 43 and -0.35 to 0.2.
            BollEffecter.BollEffect(boll,
                7f + Random.value * 9f,
                3f + Random.value * 40f,
                0.2f - Random.value * 0.55f);
        }
    }

    private void teamBattleAnimation(bool isWin)
    {
        startTime = Time.time;

        animationObjectList = new System.Collections.ArrayList();

        // 数字のアニメーション
        NumberAnimation.startAnimation(transform.FindChild("battle").FindChild("red").FindChild("Label").gameObject,
            0,
            transform.FindChild("battle").FindChild("red").FindChild("Label").gameObject.GetComponent<UILabel>().text.ToInt(),
            ANIMATION_INTERVAL,
            0);
        NumberAnimation.startAnimation(transform.FindChild("battle").FindChild("blue").FindChild("Label").gameObject,
            0,
            transform.FindChild("battle").FindChild("blue").FindChild("Label").gameObject.GetComponent<UILabel>().text.ToInt(),
            ANIMATION_INTERVAL,
            0);

        // リボン演出
        WobbleEffecter.startEffect(transform.FindChild("battle").FindChild("red").gameObject, ANIMATION_INTERVAL, 0, 0.01f);
        WobbleEffecter.startEffect(transform.FindChild("battle").FindChild("blue").gameObject, ANIMATION_INTERVAL, 0, 0.01f);

        // リングの生成
        float allTime = 2.3f;
        GameObject[] rings = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            rings[i] = (GameObject)Instantiate(Resources.Load("UIEffect/ring"));
            animationObjectList.Add(rings[i]);
        }
        // The three shrinking rings get 2.3, 2.4 and 2.5 as their last argument, staggered by 0.1.
        // The fourth ring swells with 20f and ANIMATION_INTERVAL + 2, that is 5.
        RingEffecter.ShrinkRingEffect(rings[0], 2f, allTime);
        RingEffecter.ShrinkRingEffect(rings[1], 2f, allTime + 0.1f);
        RingEffecter.ShrinkRingEffect(rings[2], 2f, allTime + 0.2f);
        RingEffecter.SwellRingEffect(rings[3], 20f, ANIMATION_INTERVAL + 2);

        // ボールの生成
        for (int i = 0; i < 150; i++)
        {
            GameObject boll = (GameObject)Instantiate(Resources.Load("UIEffect/boll"));
            animationObjectList.Add(boll);
            int color = (int)(Random.value * 4);
            if (color == 0)
            {
                // The first colour case depends on the result: cyan on a win, red on a loss.
                boll.GetComponent<UISprite>().color = isWin ? Color.cyan : Color.red;
            }
            else if (color == 1)
            {
                boll.GetComponent<UISprite>().color = Color.grey;
            }
            else if (color == 2)
            {
                boll.GetComponent<UISprite>().color = Color.black;
            }
            // The third random argument here is always negative (-0.33 to -0.03), unlike the free
            // layout's -0.35 to 0.2.
            BollEffecter.BollEffect(boll,
                7f + Random.value * 9f,
                3f + Random.value * 40f,
                -0.03f - Random.value * 0.3f);
        }

        // 勝敗の贈呈演出
        ScreenUtil.fadeUI(transform.FindChild("battle").FindChild("result").gameObject, 0f, 0, 0, 0, true);
        // The first fadeUI call sets the result badge to alpha 0 at once, so this second call
        // fades it in from hidden.
        ScreenUtil.fadeUI(transform.FindChild("battle").FindChild("result").gameObject, 1f, 4f, 0f, 1f, true);
    }

    public void StopAnimation()
    {
        if (animationObjectList != null)
        {
            // Each list entry is cast to GameObject and destroyed. If no animation has run, the
            // list is null and nothing happens.
            foreach (GameObject boll in animationObjectList)
            {
                Destroy(boll);
            }
        }
    }

	// Update is called once per frame
	void Update () {
	    
	}
}
