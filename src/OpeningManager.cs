/*
 * Runs the title scene. After the opening movie calls OnfinishOpening, a blinking tap prompt
 * appears, and a start tap opens the name dialog on first launch or the news panel otherwise.
 * Registration validates the name, checks it with the server, registers the player and blacks out
 * into the first mission. The news panel's start button syncs a clock offset with the server and
 * blacks out into Street, and both paths go through OnFinishBlackOut. The news panel also holds
 * the mailbox, invite code, language and web-page items, most of which hide or rebuild the online
 * picture in img.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Communicate;

/// <summary>
/// オープニングを管理する。
/// </summary>
public class OpeningManager : MonoBehaviour
{
    public GameObject MissionSelectPrehab;

	/// <summary>
	/// Static so the static OnfinishOpening can reach them; they are filled by name lookups in
	/// Start.
	/// </summary>
	private static GameObject title;
	private static GameObject start;
	private static GameObject back;
	private static GameObject tap;
    public GameObject blackPrehab;
	public GameObject dialogPrehab;
	public GameObject dialogAskPrehab;	//usernameを尋ねるためのダイアログ
	public GameObject newsPrehab;	
    public GameObject namePrehab;	//usernameを尋ねるためのダイアログ
    public GameObject invitePrehab;	//inviteCOde用
	/// <summary>
	/// Last started instance, used by mailBox to rebuild the online picture after mail loads.
	/// </summary>
	public static OpeningManager manager;
	/// <summary>
	/// Time the tap prompt began, so its blink starts from a fixed phase.
	/// </summary>
	public static float startedTime;
	private static bool isTapStart;
	/// <summary>
	/// Set once the movie has finished. It gates OnClickStart and makes repeat OnfinishOpening
	/// calls do nothing.
	/// </summary>
	private static bool isMovieEnd;
    private GameObject nameDialog;	//名前を尋ねるためのダイアログ
    private GameObject inviteDialog;	//INVITE　CODE見せる用のダイアログ
	
	private UIInput textfield;
	private UIInput invitefield;
	private GameObject news;
    private GameObject mailbox;
    private GameObject menu;
    public static float interval = 1f;
    /// <summary>
    /// Online preview picture on layer 10. It is destroyed, hidden or rebuilt around dialogs and
    /// may be null.
    /// </summary>
    private GameObject img;
    
    

	void Awake()
	{
        ThreadUtil.Initialize();
	}


    // Use this for initialization
    void Start()
	{	
		OnlineManager.isMMOMode = false;



        //言語がまだ選ばれていない場合言語画面に飛ばす
        if (!FlagManager.getFlag(FlagManager.FLAG_LANGUAGE_SELECTED))
        {
            // Without a chosen language, the scene leaves before anything is set up, so the rest
            // of Start never runs.
            Application.LoadLevel("Language");
            return;
        }
		manager = this;
		isTapStart = false;
		isMovieEnd = false;
        title = GameObject.Find("title");

        start = GameObject.Find("Start_main");
        back = GameObject.Find("back_main");
        tap = GameObject.Find("tap");
        // The dialogs and news panel are created once here, hidden at the end of Start, and only
        // toggled active afterwards.
        nameDialog = (GameObject)Instantiate(namePrehab);
        inviteDialog = (GameObject)Instantiate(invitePrehab);
        news = (GameObject)Instantiate(newsPrehab);
		// News panel buttons: the main button enters the game, and the others open the web-page,
		// invite, mailbox, language and goZenvetra flows.
		EventDelegate.Add(Player.findObject(news.transform, "button").GetComponent<UIButton>().onClick, new EventDelegate.Callback(goGame));
        EventDelegate.Add(Player.findObject(news.transform, "menu_twitter").GetComponent<UIButton>().onClick, new EventDelegate.Callback(showTwitter));

		EventDelegate.Add(Player.findObject(news.transform, "menu_1").GetComponent<UIButton>().onClick, new EventDelegate.Callback(showInviteCode));
		EventDelegate.Add(Player.findObject(news.transform, "menu_mailbox").GetComponent<UIButton>().onClick, new EventDelegate.Callback(showMail));
		EventDelegate.Add(Player.findObject(news.transform, "language").GetComponent<UIButton>().onClick, new EventDelegate.Callback(goLanguage));
		EventDelegate.Add(Player.findObject(news.transform, "zenvetra").GetComponent<UIButton>().onClick, new EventDelegate.Callback(goZenvetra));
		EventDelegate.Add(Player.findObject(news.transform, "back_mail").GetComponent<UIButton>().onClick, new EventDelegate.Callback(dismissMail));

        EventDelegate.Add(Player.findObject(nameDialog.transform, "button").GetComponent<UIButton>().onClick, new EventDelegate.Callback(OnClickName));
        EventDelegate.Add(Player.findObject(inviteDialog.transform, "button_invite").GetComponent<UIButton>().onClick, new EventDelegate.Callback(dismissInviteCode));
        
        textfield = Player.findObject(nameDialog.transform, "namefield").GetComponent<UIInput>();
        invitefield = Player.findObject(nameDialog.transform, "invitefield").GetComponent<UIInput>();

        ScreenUtil.sizeAdjust(title);
        ScreenUtil.sizeAdjust(back);
        mailbox = Player.findObject(news.transform, "mailbox");
        menu = Player.findObject(news.transform, "Menu");
        mailbox.GetComponent<mailBox>().setup();


        back.SetActive(false);
        tap.SetActive(false);

        nameDialog.SetActive(false);
        inviteDialog.SetActive(false);
        news.SetActive(false);
    }

    // Update is called once per frame
    void Update()
	{
		if(isTapStart)
		{
		// Alpha is (sin(1.5 t)+1)/2, running from 0 to 1 and back: at t = 0 it is 0.5, and one
		// full blink takes about 4.2 s.
		tap.GetComponent<UIWidget>().alpha = (Mathf.Sin((Time.time - startedTime) * 1.5f) + 1) / 2;
		}
    }

	private void goLanguage(){
		Application.LoadLevel("Language");
	}

	/// <summary>
	/// Without a portal connection, goes to password setting; otherwise drops the picture and shows
	/// the login-page dialog, which restores the picture on OK.
	/// </summary>
	private void goZenvetra()
	{
		//ポータル認証が取れていないなら認証に飛ばす
		if(!FlagManager.getFlag(FlagManager.FLAG_CONNECTED_PORTAL))
		{
			Application.LoadLevel("PasswordSetting");
		}else{
			GameObject.Destroy (img);
			SimpleDialog.showDialog(dialogPrehab,LanguageManager.getString(LanguageManager.StringTableIndex.COLUMN_OPEN_LOGIN_PAGE),restoreImg);
		}
	}

	/// <summary>
	/// opmovieにより終了後に呼ばれるメソッド。titleのボタンをアクティブにする。
	/// </summary>
	public static void OnfinishOpening()
	{
		if(isMovieEnd) return;
		back.SetActive(true);
		ScreenUtil.fadeUI(back, interval, 0f, 0f, 1f);
		isTapStart = true;
		startedTime = Time.time;
		tap.SetActive(true);
		isMovieEnd = true;
    }

    private void OnClickStart()
    {
        if (isMovieEnd)
        {

            var sound = start.GetComponent<AudioSource>();

            sound.Play();

            // Removing the collider keeps the start button from being tapped again.
            Destroy(start.GetComponent<BoxCollider>());

            // First launch asks for a name; otherwise the news panel opens and a mail refresh
            // starts, which later rebuilds the picture.
            if (!FlagManager.getFlag(FlagManager.FLAG_DONE_FIRST_LAUNCH))
            {
                nameDialog.SetActive(true);

                ScreenUtil.sizeAdjust (GameObject.Find ("dialog"));
                return;
            }else 
			{
                news.SetActive(true);
                mailBox.mailbox.mailReflesh();
			}
        }
    }

    /// <summary>
    /// Called from mailBox.mailRefleshDone; the picture is rebuilt only while the news panel is
    /// showing, otherwise it is just removed.
    /// </summary>
    public void refleshOnlineImgShow()
	{
        Destroy(img);
		if(news.activeInHierarchy){
			img = OnlineFileUtil.showOnlinePicture("http://images.example/yokoku.jpg", 0.3f, new Vector2(0.3f, 0.52f));
            img.layer = 10;
		}
    }
    public void OnClickName()
    {
        // Inputs stay disabled during validation and server calls; every failure dialog calls
        // restoreInterface from both its buttons.
        textfield.gameObject.GetComponent<BoxCollider>().enabled = false;
        GameObject.Find("button").GetComponent<BoxCollider>().enabled = false;

        // Names must be 1 to 10 ASCII letters or digits: "abc123" passes, while "ab_c" or an
        // 11-character name fails.
        if (!Regex.Match(textfield.value,"^[a-zA-Z0-9]+$").Success || textfield.value.Length > 10 || textfield.value.Equals(String.Empty))
        {
            //指定の文字列ではない
            SimpleDialog.showDialog(dialogPrehab, LanguageManager.getString(LanguageManager.StringTableIndex.COLUMN_INVALID_USERNAME), restoreInterface, restoreInterface);

            return;
        }


		//name,inviteの両方に値が入っていて、inviteが10文字ではないなら不適当
		if (invitefield.value.Length != 10 && invitefield.value.Length > 0)
		{
			// An invite code is optional, but if given it must be exactly 10 characters: length 0
			// or 10 passes, 5 fails.
			SimpleDialog.showDialog(dialogPrehab,LanguageManager.getString(LanguageManager.StringTableIndex.COLUMN_T_YOUR_INVITE_CODE),restoreInterface,restoreInterface);

			return;
		}

		SimpleDialog.showDialog(dialogAskPrehab,LanguageManager.getString(LanguageManager.StringTableIndex.COLUMN_MAKE_YOUR_NAME_WITH_THIS_NAME),checkName,restoreInterface);
    }

	private void checkName()
	{
        // A name the server reports as free goes on to registerName.
        new Server.Request<bool>().SendreqAsync("getNameExist,name=" + textfield.value, (obj) =>
        {
            if ((bool)obj)
            {
                //既に同じ名前がある
                SimpleDialog.showDialog(dialogPrehab, LanguageManager.getString(LanguageManager.StringTableIndex.COLUMN_ALREADY_EXIST_USERNAME), restoreInterface, restoreInterface);
            }
            else
            {
                registerName();
            }
        });
    }

	private void registerName()
    {
		// A new local player with a generated ID is saved as the current player before server
		// registration.
		var me = new Server.Player(ScreenUtil.generateUniqueId(50), textfield.value);
        me.saveAsMe();
        //IDは現在ユニークIDで決める

		if (!invitefield.value.Equals(String.Empty))
		{
			me.invited_by = invitefield.value;
		}

        // A non-null reply is copied into the saved player and stored again, then the account is
        // refreshed and a one-second blackout leads to OnFinishBlackOut. A null reply shows the
        // failure dialog.
        me.Register((obj2) =>
        {
            Server.Player.PlayerJSON p = (Server.Player.PlayerJSON)obj2;
            if (p != null)
            {
                //成功したのでサーバからデータを持ってきて保存して終わり
			    var me2 = Server.Player.myPlayer();
			    me2.json = p;
			    me2.saveAsMe();


			    GuildAccount.RefleshMe((GuildAccount.Account a) => ScreenUtil.blackOut(blackPrehab, 1.0f, 0f, OnFinishBlackOut));
            }
            else
			{
				SimpleDialog.showDialog(dialogPrehab,LanguageManager.getString(LanguageManager.StringTableIndex.COLUMN_FAILED_TO_RESISTER_US),restoreInterface,restoreInterface);
            }
        });
    }
    

    private void restoreInterface()
    {
        textfield.gameObject.GetComponent<BoxCollider>().enabled = true;
        GameObject.Find("button").GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// New registrations arrive with the first-launch flag unset, so they set it and start mission
    /// code 0 in Main_0. Players coming from goGame always have it set, because the news panel only
    /// opens then, so they go to Street.
    /// </summary>
    private void OnFinishBlackOut()
    {
        //最初の起動か？
        if (FlagManager.getFlag(FlagManager.FLAG_DONE_FIRST_LAUNCH))
        {
			//最初の起動でないなら
			ScreenUtil.destroyAndReleaseAll ();
			Application.LoadLevel("Street");
        }
        else
        {
            //初回起動なら
            FlagManager.setFlag(FlagManager.FLAG_DONE_FIRST_LAUNCH, true);
            Mission.selectedData = Mission.MissionData.getDataWithMissionCode(0);
			ScreenUtil.destroyAndReleaseAll ();
            Application.LoadLevel("Main_0");
        }
    }

    public void showMail()
    {
		// A null list means no mail list has arrived: only an error dialog shows, and the picture
		// returns when it closes.
		if (mailBox.mails == null)
		{
			if (img != null)
			{
				img.SetActive (false);
			}
			SimpleDialog.showDialog(dialogPrehab, LanguageManager.getString(LanguageManager.StringTableIndex.COLUMN_CANT_ACCESS_TO_MAILBOX), delegate {
				if (img != null)
				{
					img.SetActive (true);
				}}, null);
			return ;
		}

        if (img != null)
        {
            img.SetActive(false);
        }
        // Fills the list, then animates the menu and mailbox over 0.5 s; dismissMail plays the
        // reverse.
        mailbox.SetActive(true);
        mailbox.GetComponent<mailBox>().show();
		ScreenUtil.moveUI(menu, new Vector2 (0,0.03f), 0.5f, ScreenUtil.CURVEMODE_EASEIN, true);
		ScreenUtil.moveUI(mailbox, new Vector2 (0,0.03f), 0.5f, ScreenUtil.CURVEMODE_EASEOUT, false,0,true);

		ScreenUtil.fadeUI(menu, 0.5f, 0f, 1f, 0f, true);
		ScreenUtil.fadeUI(mailbox, 0.5f, 0f, 0f, 1f);
    }

    public void dismissMail()
    {
        if (img != null)
        {
            img.SetActive(true);
        }
		menu.SetActive(true);

		// flag ends true if any mail is unread. Only when none remain does the button get its
		// plain sprite back; otherwise it keeps the highlight from mailRefleshDone.
		bool flag = false;
		if (mailBox.mails != null)
		{
			foreach(Server.Mail a in mailBox.mails)
			{
				flag = flag || !a.isAlreadyRead ();
			}
		}

		if (!flag)
		{
			GameObject.Find("menu_mailbox").GetComponent<UISprite>().spriteName="button";
			GameObject.Find("menu_mailbox").GetComponent<UIButton>().normalSprite="button";
		}

		ScreenUtil.moveUI(menu, -new Vector2 (0,0.03f), 0.5f, ScreenUtil.CURVEMODE_EASEIN, false,0,true);
		ScreenUtil.moveUI(mailbox, -new Vector2 (0,0.03f), 0.5f, ScreenUtil.CURVEMODE_EASEOUT, true);
		
		ScreenUtil.fadeUI(menu, 0.5f, 0f, 0f, 1f, true);
		ScreenUtil.fadeUI(mailbox, 0.5f, 0f, 1f, 0f, true);
    }

    public void showTwitter()
    {
        // Cancel rebuilds the picture through restoreImg; the OK path rebuilds it through the mail
        // refresh in reflesh.
        Destroy(img);
		SimpleDialog.showDialog (dialogAskPrehab, LanguageManager.getString (LanguageManager.StringTableIndex.COLUMN_OPEN_WEBPAGE), goTwitter, restoreImg);
        
    }

    private void restoreImg()
    {
		img = OnlineFileUtil.showOnlinePicture ("http://images.example/yokoku.jpg", 0.3f, new Vector2(0.3f, 0.52f));
        img.layer = 10;
    }

    private void goTwitter()
	{
		SimpleDialog.showDialog (dialogPrehab, LanguageManager.getString (LanguageManager.StringTableIndex.COLUMN_CAMPAIGN), reflesh);
        // Opens the campaign page with the player ID and the current language name as query
        // parameters; the dialog above runs reflesh when dismissed.
        Application.OpenURL("http://203.0.113.10/singekiOnline/campaign/campaign.cgi?playerid="+Server.Player.myPlayer().playerid + "&lang=" + LanguageManager.LANG_NAMES[LanguageManager.nowLanguage]);
    }
    private void reflesh()
    {
        mailBox.mailbox.mailReflesh();
    }

    public void showInviteCode()
    {
        if (img != null)
        {
            img.SetActive(false);
        }
        inviteDialog.SetActive(true);
        ScreenUtil.sizeAdjust(GameObject.Find("dialog_invite"));

		Debug.Log(""+SecurePrefs.GetString(FlagManager.OBJECT_SERVER_PLAYER, String.Empty));

		var me = Server.Player.myPlayer ();
		// The field is filled from myPlayer() right after reflesh(null), without waiting on any
		// callback.
		me.reflesh (null);
		GameObject.Find ("namefield_invite").GetComponent<UIInput> ().value = ""+Server.Player.myPlayer().json.invite_code;

		print(Server.Player.myPlayer().json.invite_code);
    }

    public void dismissInviteCode()
    {

        if (img != null)
        {
            img.SetActive(true);
        }
        inviteDialog.SetActive(false);
    }

	public void goGame()
	{	
		if (img != null)
		{
			img.SetActive (false);
		}
		NotificationManager.Register ();

		// While getTime is pending, a version-expired signal from NowLoading shows the expiry
		// dialog; the reply clears the delegate.
		NowLoading.versionExpiredDelegate = onVersionExpired;
		new Server.Request<string> ().SendreqAsync ("getTime", (obj) => {
			NowLoading.versionExpiredDelegate = null;

			try{
			// Uses the first 19 characters of the server time. The offset is local now minus
			// server time in whole seconds, so a local clock 90 s ahead stores 90. A null or short
			// reply throws and is only logged.
			string timestr = ((string)obj).Substring(0,19);
			Debug.Log("[DATE ADJUSTMENT] Receive:"+timestr);
			SecurePrefs.SetInt("time_offset", (int)(DateTime.Now - ScreenUtil.dateConvert(timestr)).TotalSeconds);
			Debug.Log("[DATE ADJUSTMENT] offset = "+(int)(DateTime.Now - ScreenUtil.dateConvert(timestr)).TotalSeconds);
			}catch
			{
				Debug.LogWarning("DATE ADJUSTMENT FAILED");
			}

			// Without a reply the flow stops here; otherwise the account is refreshed and the
			// screen blacks out into OnFinishBlackOut.
			if(obj != null)
			{
				GuildAccount.RefleshMe((GuildAccount.Account me) => {
					Debug.Log("[HomeManager] reflesh succeeded : "+me.id);
					ScreenUtil.blackOut(blackPrehab, 1.0f, 0f, OnFinishBlackOut);
				});
			}
		});
	}

	private void onVersionExpired()
	{
		NowLoading.versionExpiredDelegate = null;
		SimpleDialog.showDialog (dialogPrehab, LanguageManager.getString (LanguageManager.StringTableIndex.COLUMN_THIS_VERSION_EXPIRED), null, null);
	}
}
