/*
 * Base controller for a draw sequence: Start builds the UI with initUI and then runs the
 * subclass's Setup. A purchase goes to the subclass through onClickPurchase; goGatcha hides the
 * tray and exit and fades in the wall popup, whose tap runs onClickTap to start the movie and swap
 * the audio. takeDone starts a blackout whose finish runs lastCameraTake, which shows the drawn
 * content from the static gettingContent and runs resultProcess for the skill dialogs. initScene
 * destroys the UI objects that initUI created.
 */
using UnityEngine;

public abstract class GatyaManager : MonoBehaviour
{
	public GameObject whitePrehab;
	public GameObject statusBar;
	public GameObject levelupPrehab;
	
	protected GameObject exit;
	protected GameObject levelup;
	public GameObject trayPrehab;
	
	/// <summary>
	/// Static, so it is shared by every instance and must be set before lastCameraTake reads its
	/// name, hiragana, star and explaination.
	/// </summary>
	internal static BasicParameter gettingContent;
	/// <summary>
	/// showSkillUp does nothing at 1 and otherwise shows level-1 to level.
	/// </summary>
	internal int gettingContentLevel;
	
	public static string returnScene;
	
	protected trayManager tray;
	public GameObject statusAnalyzerPrehab;
	protected StatusAnalyzerManager statusAnalyzerManager;
	public GameObject upperPrehab;
	protected UpperManager upperManager;
	public GameObject wallPopupPrehab;
	protected WallPopupManager wallPopupManager;
	public GameObject statusPrehab;
	public GameObject exitPrehab;
	
	internal GatyaMovieManager gatyaMovieManager;
	
	public GameObject informDialogPrehab;
	public GameObject questionDialogPrehab;
	
	protected bool startingGatya = false;
	
	public GameObject gatyaSoundPrehab;
	private GameObject gatyaSound;
	
	/// <summary>
	/// BGM volume saved in onClickTap so lastCameraTake can fade the camera's audio back up to it.
	/// </summary>
	private float rawSoundVolume;
	
	public void init(string s){StatusBar.reterunScene = s;}	
	
	public abstract void Setup();
	
	// Use this for initialization
	void Start () {				
		// initUI must run first so Setup can use the tray and the managers it creates.
		this.initUI();
		this.Setup();
	}
	
	public void initUI(){
		Debug.Log("* initUI");
		this.exit = (GameObject)Instantiate(exitPrehab);
		// Sends the exit button's messages to this component.
		exit.GetComponent<UIButtonMessage>().target = gameObject;
		
		
		// Replaces any inspector-assigned statusBar with a fresh instance, which initScene later
		// destroys.
		statusBar = (GameObject)Instantiate(statusPrehab);
		
		// The refresh runs when the account reload calls back; the status bar may be destroyed by
		// then, so a failure is only logged.
		GuildAccount.RefleshMe((d)=>{
			try{
			statusBar.GetComponent<StatusBar>().Refresh();
			}catch{
				Debug.LogWarning("[GatyaManager] status bar is gone.");
			}
		}, null);
		
		wallPopupManager = ((GameObject)Instantiate(wallPopupPrehab)).GetComponent<WallPopupManager>();
		// These panels start at alpha 0 and are shown later: the wall popup in goGatcha, the
		// analyzer and upper panel in lastCameraTake.
		wallPopupManager.gameObject.GetComponent<UIWidget>().alpha = 0;
		wallPopupManager.init(new WallPopupManager.OnClickTap(onClickTap));
		
		statusAnalyzerManager = ((GameObject)Instantiate(statusAnalyzerPrehab)).GetComponent<StatusAnalyzerManager>();
		statusAnalyzerManager.gameObject.GetComponent<UIWidget>().alpha = 0;
		
		upperManager = ((GameObject)Instantiate(upperPrehab)).GetComponent<UpperManager>();
		upperManager.gameObject.GetComponent<UIWidget>().alpha = 0;
		
		tray = ((GameObject)Instantiate(trayPrehab)).GetComponent<trayManager>();
		tray.init(new trayManager.OnClickPurchase(this.onClickPurchase), informDialogPrehab);
		
		// lastCameraTake sets this true once the result is on screen.
		startingGatya = false;

	}
	
	public void setWallPopupOffset(float x, float y){
		this.wallPopupManager.setPositionOffset(x, y);
	}

	
	/// <summary>
	/// StatusAnalyzerManager.selectType accepts only CHARACTER (1) or WEAPON (2) and ignores other
	/// values.
	/// </summary>
	public void changeStatusStyle(int type){
		statusAnalyzerManager.selectType(type);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	protected virtual void onClickPurchase(){
	}
	
	public void setGatyaMovieManager(GatyaMovieManager g){
		this.gatyaMovieManager = g;
	}
	
	#region @ギャチャを始める
	protected virtual void goGatcha(){
		Debug.Log("* goGacha");
		
		questionBtn.dismiss();
		tray.hide();
		this.exit.SetActive(false);
		// Slides the status bar left by 0.27 and fades the wall popup in; tapping the popup leads
		// to onClickTap.
		ScreenUtil.moveUI(statusBar, new Vector2(-0.27f, 0), 1, ScreenUtil.CURVEMODE_EASEIN, true, 0, false, true);
		ScreenUtil.fadeUI(this.wallPopupManager.gameObject, 1.5f, 1.5f, 0, 1, true);
	}
	#endregion
	
	#region @ムービースタート
	protected virtual void onClickTap(){
		Debug.Log("* onClickTap");
		// Kept in gatyaSound so lastCameraTake can fade it out and destroy it, so lastCameraTake
		// expects onClickTap to have run first.
		this.gatyaSound = (GameObject)GameObject.Instantiate(gatyaSoundPrehab);
		
		// Camera.main must carry an AudioSource; the draw sound rises from 0 to 0.5 while this BGM
		// falls to 0.
		this.rawSoundVolume = Camera.main.GetComponent<AudioSource>().volume;
		
		//ガチャSEの音量、BGMの音量をフェードインアウト
		SoundFader.fadeSound(gatyaSound.GetComponent<AudioSource>(), 0, 0.5f, 2);
		SoundFader.fadeSound(Camera.main.GetComponent<AudioSource>(), rawSoundVolume, 0, 2);
		
		// The movie is optional; with no manager set through setGatyaMovieManager only the
		// blackout and fade run.
		if(this.gatyaMovieManager != null) this.gatyaMovieManager.startMovie();
		
		ScreenUtil.blackOut(whitePrehab, 1, 0, null, 100);
		ScreenUtil.fadeUI(this.wallPopupManager.gameObject, 1, 0, 1, 0, true);
		// Deactivates the popup one second later, in step with the one-second fade above.
		SimpleTimer.setTimer(1,
			(()=>{this.wallPopupManager.gameObject.SetActive(false);}) 
		);
	}
	#endregion
	
	#region @映像が終わった後に表示されるカメラが乗った瞬間の処理。名前、説明テキスト、ボタン群のフェードイン
	public void takeDone(){
		//Black_outが終わると、カメラがかかっているときの処理が実行される
		ScreenUtil.blackOut(whitePrehab, 1, 0, new ScreenUtil.onBlackoutFinished(lastCameraTake), 100);
	}
	
	public virtual void lastCameraTake(){
		Debug.Log("* LastCameraTake");
		
		//ガチャSEの音量、BGMの音量をフェードインアウト
		SoundFader.fadeSound(Camera.main.GetComponent<AudioSource>(), 0, rawSoundVolume, 2);
		SoundFader.fadeSound(gatyaSound.GetComponent<AudioSource>(), 0.5f, 0, 2);
		
		// Destroyed after its two-second fade-out.
		SimpleTimer.setTimer(2, ()=>Destroy(gatyaSound));
		
		
		statusAnalyzerManager.init(gettingContent);
		statusAnalyzerManager.show();
		
		upperManager.gameObject.GetComponent<UIWidget>().alpha = 1;
		ScreenUtil.moveUI(upperManager.gameObject, new Vector2(0, -0.3f), 1f, ScreenUtil.CURVEMODE_EASEOUT, false, 0.5f, true, true);
		
		// The upper panel must have children named u_name, u_hiragana, u_star and u_exp; e.g. star
		// 3 gives sprite "hotel_star_3".
		Player.findObject(upperManager.transform, "u_name").GetComponent<UILabel>().text = gettingContent.name;
		Player.findObject(upperManager.transform, "u_hiragana").GetComponent<UILabel>().text = "[" + gettingContent.hiragana + "]";
		Player.findObject(upperManager.transform, "u_star").GetComponent<UISprite>().spriteName = "hotel_star_" + gettingContent.star;
		
		ScreenUtil.setMultipleLine(Player.findObject(upperManager.transform, "u_exp"), gettingContent.explaination, 16);
		ScreenUtil.sizeAdjust(Player.findObject(upperManager.transform, "u_star"));
		
		this.exit.SetActive(true);
		ScreenUtil.moveUI(exit, new Vector2(0, -0.27f), 0, ScreenUtil.CURVEMODE_EASEOUT, false, 0, true, true);
		
		// The skill-up dialog this may queue waits 1.5 seconds on a timer, so it appears after the
		// blackout starts to clear.
		resultProcess();
		
		ScreenUtil.dismissBlackOut(1f, 0);
		
		startingGatya = true;
	}
	
	protected void showSkillUp(){
		Debug.Log("* showSkillUp");
		
		// Level 1 has no previous level to show.
		if(this.gettingContentLevel == 1){
			return;
		}
		
		GameObject levelup = (GameObject)Instantiate(this.levelupPrehab);
		print("This Object is typeof " + GetType());
		// For level 3 this shows 2→3; only when the runtime type is exactly HotelManager does the
		// callback then show the max level as 20→30 (10 per level).
		levelup.GetComponent<SkillupDialog>().showSkillUp(gettingContentLevel - 1, gettingContentLevel, ()=>{
			if(GetType() == typeof(HotelManager)){
				GameObject levelMaxUp = (GameObject)Instantiate(this.levelupPrehab);
				levelMaxUp.GetComponent<SkillupDialog>().showLevelMaxUp((gettingContentLevel - 1) * 10, gettingContentLevel * 10,
					onClickLevelMaxUp);
			}
		});

	}
	
	protected void onClickLevelMaxUp(){
		
	}
	#endregion
	
	#region
	protected virtual void onClickExit(){
		initScene();
	}
	
	/// <summary>
	/// Reads HotelManager's static isSkillMax whatever the subclass. Below max, a level the
	/// subclass's isLevelZero doesn't reject schedules showSkillUp; at max, the first dialog's
	/// callback shows a coin status bar at bottom-left and opens a second dialog, whose callback
	/// hides and destroys that bar.
	/// </summary>
	private void resultProcess(){
		
		Debug.Log("[GatyaManager] resultProcess");
		
		if(!HotelManager.isSkillMax){
			Debug.Log("[GatyaManager] skill is not max");
			if(!isLevelZero()){
				Debug.Log("[GatyaManager] skill is not Zero");
				SimpleTimer.setTimer(1.5f, showSkillUp);
			}
		
		}else{
			Debug.Log("[GatyaManager] skill is max");
			SimpleDialog.showDialog(informDialogPrehab, LanguageManager.getString(0), ()=>
			{
				GameObject skillMaxBar = (GameObject)Instantiate(statusPrehab);
				skillMaxBar.GetComponent<StatusBar>().ChangeStatus(StatusBar.STATUS_COIN);
				skillMaxBar.GetComponent<StatusBar>().showAtLeftBottom(0);
				
				SimpleDialog.showDialog(informDialogPrehab, LanguageManager.getString(1), ()=>{skillMaxBar.GetComponent<StatusBar>().HideAndDestroy();}, null);
			}, null);
		}
	}
	
	private void skillUpOK(){
		Debug.Log("* skillUpOK");
		SimpleDialog.showDialog(informDialogPrehab, LanguageManager.getString(2), null, null);
	}
	
	private void skillUpNG(){
		Debug.Log("* skillUpNG");
		SimpleDialog.showDialog(informDialogPrehab, LanguageManager.getString(3), null, null);
	}
	#endregion
	
	/// <summary>
	/// The tray is null-checked because trayManager.hide destroys it one second after goGatcha.
	/// </summary>
	public virtual void initScene(){
		Destroy(statusBar.gameObject);
		Destroy(upperManager.gameObject);
		Destroy(statusAnalyzerManager.gameObject);
		Destroy(exit.gameObject);
		Destroy(this.wallPopupManager.gameObject);
		
		if(this.tray != null) Destroy(this.tray.gameObject);
	}
	
	protected abstract bool isLevelZero();
}
