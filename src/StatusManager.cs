/*
 * Runs the status screen. On start it registers itself as the static manager, refreshes account
 * and item data, builds the 3D player from the current character, blade and VMG prefabs, and fills
 * the name labels and parameter analyzer. Tapping the character, VMG or blade panel stores the
 * mode in nowType, moves that panel aside and slides in a right tray listing the matching
 * catalogue eight entries per page. Tray buttons pass their slot, parsed from the object name, to
 * onClickItem, which swaps the equipment, rebuilds or replaces models and shows parameter
 * differences. onPolishItem and onBuySelectedItem handle a skill upgrade request, and onRightBack
 * commits the selection and restores the panels.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// ステータス管理。
/// </summary>
public class StatusManager : MonoBehaviour {
  //　キャラクタ選択
	public static int SELECT_TYPE_NONE  = -1;
	/// <summary>
	/// Mode codes double as indices into targets: character 0, vmg 1, blade 2. -1 means no tray is
	/// open.
	/// </summary>
	public static int SELECT_TYPE_CHARACTER  = 0;
	public static int SELECT_TYPE_VMG  = 1;
	public static int SELECT_TYPE_BLADE = 2;

  //戻り先のシーン
  public static string ReturnScene = "Street";

  // アイテム
  ArrayList items; //現在のアイテムリスト

  //ページごとのアイテムリスト
  List<ArrayList> itemsPage;
  /// <summary>
  /// Zero-based page of itemsPage. selectedIndex counts across the whole catalogue, so page p holds
  /// indices 8p to 8p+7.
  /// </summary>
  int nowItemsPageIndex = 0; //現在のページ

	public PlayerParameters param;
	/// <summary>
	/// Static handle assigned early in Start and read by ItemSelecter and the tray code.
	/// </summary>
	public static StatusManager manager;
  
	/// <summary>
	/// Transform of the spawned player, used by the camera as its orbit centre.
	/// </summary>
	public static Transform character;//3Dキャラ
	public static int nowType;//選択中画面

  public GameObject blackPrehab; //ブラックアウト
  public GameObject btnPrehab;//ボタン
  public GameObject itemDialogPrehab; //ダイアログ
  public GameObject imformDialogPrehab; //ダイアログ２

  //右トレイ左右ボタン
  public GameObject nextButton; 
  public GameObject prevButton;

  //UIオブジェクト
  internal GameObject tray; //右トレイ
  internal GameObject selected; //右トレイの選択

  //強化用
  public GuildAccount.Account editting;
	/// <summary>
	/// Left panels in mode order, so targets[nowType] is the panel for the open tray.
	/// </summary>
	GameObject[] targets;
	/// <summary>
	/// Offset applied when a panel is moved aside, reversed in onRightBack.
	/// </summary>
	Vector2 moveVector;
  
  //キャラ
  public GameObject player;
  GameObject leftBlade;
  GameObject rightBlade;
  GameObject VMG;
  
  //選択されたアイテム
  int selectedIndex;
  
  //インフォメーション
  GameObject messages;
  GameObject upgrade;
	/// <summary>
	/// Switches a selected character between the detail readout and its explanation text.
	/// </summary>
	bool isExplainView;
  
  //webview
  WebViewManager webView;

  #region 起動時
	/// <summary>
	/// Order matters here. manager is set before anything that reads StatusManager.manager. param
	/// and editting are set before generatePlayer, which reads both, and viewDistance is measured
	/// only after the player exists.
	/// </summary>
	void Start(){
    //鏡面反射処理する最大のポイントライト数を設定します。
    QualitySettings.pixelLightCount = 1;

    //直ちに静的メンバ変数に代入
    manager = this;
    
    //ThreadUtilの初期化
    ThreadUtil.Initialize();

    //サーバーからプレイヤー自身の情報を取得する
    GuildAccount.RefleshMe();
    ItemSelecter.Initialize(); //アクセサリの初期化

    //バナー広告の消去
    imobManager.setVisibleBannerAd(false);
    
    //ヘルプボタンを表示する
    questionBtn.show(
      "exp_status_main",
      questionBtn.SHOW_POSITION_CENTER_TOP,
      null,
      null
    );
    
    //サーバーからレベルを受け取る。
    Server.Player.myPlayer().reflesh();

    // パラメータ閲覧対象となるゲームオブジェクト（キャラとかアイテムとか）
    targets = new GameObject[] {GameObject.Find ("character"), GameObject.Find ("vmg"), GameObject.Find ("blade")};
    // 詳細か解説かのフラグ
    isExplainView = false;
    // インフォメーションボタン
    messages = GameObject.Find("Message");
    // アップグレードボタン（キャラにしかつく）
    upgrade = GameObject.Find("upgrade");

    // The message area starts blank until a selection fills it.
    ScreenUtil.setMultipleLine(messages, " ", 25);

    // 右トレイ
    tray = GameObject.Find ("right_tray");

    // 選択具合
    selected = GameObject.Find("selected");
    
    // 右トレイを非表示にしておく。
    tray.SetActive (false);//画面外に設定済み
    
    //画面が暗転する処理
    ScreenUtil.blackOut(blackPrehab, 0f, 0f, null);
    ScreenUtil.dismissBlackOut (1f);

    //初期化
    nowType = SELECT_TYPE_NONE;
    
    //ステータス画面に来たフラグを立てる
    FlagManager.setFlag(FlagManager.FLAG_DONE_GOING_STATUS, true);

    param = PlayerParameters.myParam();
    editting = GuildAccount.Me;
    generatePlayer(null, true);
    setTexts ();

    // The camera stays idle until this distance is set, then orbits at the distance the scene
    // starts with.
    StatusCameraManager.viewDistance =
      Vector3.Distance(StatusManager.character.position, Camera.main.transform.position);
    
    // Analyzer totals are filled 0.3 s later, without comparison.
    SimpleTimer.setTimer(0.3f, ()=>{
      StatusTab.SetParamsToAnalyzer(StatusTab.STATUS_SUM, GameObject.Find("StatusAnalyzer"), PlayerParameters.myParam(), false);
    });
  }

  /// <summary>
  /// Spawns the character prefab at pos_Chara, removes its Player and PlayerSync components, and
  /// replaces the pos_blade_l, pos_blade_r and pos_vmg markers with equipment prefabs. Every
  /// descendant is then put on layer 8. With itemGenerate it loads all equipped accessory models
  /// asynchronously; otherwise it calls callback, which must then be non-null.
  /// </summary>
  void generatePlayer(System.Action callback = null, bool itemGenerate = true){
    //キャラを用意する。
    Transform t = GameObject.Find ("pos_Chara").transform;
    player =  Instantiate (Resources.Load (param.character.prehabName ()), t.position, t.transform.rotation) as GameObject;
    player.transform.parent = t.parent;
    character = player.transform;
    player.name = "player";
    Destroy(player.GetComponent<Player>());
    Destroy(player.GetComponent<PlayerSync>());

    t = Player.findObject(player.transform, "pos_blade_l").transform;
    leftBlade = Instantiate (Resources.Load (param.blade.prehabName ()), t.position, t.transform.rotation) as GameObject;
    leftBlade.transform.parent = t.parent;
    // Each marker is destroyed once its prefab takes its place, so later swaps use the previous
    // equipment object as the anchor.
    Destroy(t.gameObject);

    t = Player.findObject(player.transform, "pos_blade_r").transform;
    rightBlade = Instantiate (Resources.Load (param.blade.prehabName ()), t.position, t.transform.rotation) as GameObject;
    rightBlade.transform.parent = t.parent;
    Destroy(t.gameObject);
    
    t = Player.findObject(player.transform, "pos_vmg").transform;
    VMG = Instantiate (Resources.Load (param.vmg.prehabName ()), t.position, t.transform.rotation) as GameObject;
    VMG.transform.parent = t.parent;
    Destroy(t.gameObject);
    player.ChildrenRecursive().ForEach (g => g.layer = 8);
    
    //アイテムを用意する
    if(itemGenerate){
      AssetDownloader.Instance.Instantiates(
        this.editting.itemEquipped, param.character.id, player.transform,
        l => {
          l.ForEach(tc => tc.Item1.Set(tc.Item2, player.transform));
        }
      );
    }else{
      callback();
    }
  }

  /// <summary>
  /// Rebuilds the player for a new character while keeping accessory models. Equipped items are
  /// matched to existing children by name, and those children are detached before the old player is
  /// destroyed. generatePlayer runs the callback synchronously, so each kept model is reattached to
  /// the new player through its asset's Set. Items with no existing model are skipped, not loaded.
  /// </summary>
  public void Regenerate(System.Action callback = null){
    ListX<GameObject> allObject = player.ChildrenRecursive();

    ListX<AssetData> equips;
    if(ItemSelecter.list != null){
      // The shared item list is replaced with the new character's data set, so later item pages
      // use it too.
      ItemSelecter.list = ItemSelecter.list.Map(l => l.dataSet.Get(param.character.id));
      equips = ItemSelecter.list.Filter(a => param.items.Contains(a.id));
    }else{
      Debug.LogWarning("[StatusManager:Regenerate] item list is null");
      equips = new ListX<AssetData>();
    }

    // Holds null where no model was found, which keeps it aligned with equips for the zip.
    ListX<GameObject> eqOB = equips.Map(i => allObject.Find(g => g.name == i.id));
    ListX<Tuple<AssetData, GameObject>> equipList = TupleUtility.Zip(equips, eqOB);

    ListX<GameObject> originalViews = eqOB.Filter(i => i != null);
    originalViews.ForEach(g => g.transform.parent = null);
    Destroy(player);

    System.Action callEachSetter = () => {
      equipList.ForEach(t => {
        if(t.Item2 != null){ t.Item1.Set(t.Item2, player.transform); }
      });
    };

    this.generatePlayer(callEachSetter, false);
  }
	
	/// <summary>
	/// Spawns the new blade prefab at each old blade's position, rotation and parent, copies its
	/// active state, then destroys the old blade. The layer pass at the end covers the right blade
	/// as well.
	/// </summary>
	public void changeBlade(){
    Transform t = leftBlade.transform;
    leftBlade = Instantiate (Resources.Load (param.blade.prehabName ()), t.position, t.transform.rotation) as GameObject;
    leftBlade.transform.parent = t.parent;
    leftBlade.layer = 8;
    leftBlade.SetActive(t.gameObject.activeSelf);
    Destroy(t.gameObject);
    
    t = rightBlade.transform;
    rightBlade = Instantiate (Resources.Load (param.blade.prehabName ()), t.position, t.transform.rotation) as GameObject;
    rightBlade.transform.parent = t.parent;
    rightBlade.SetActive(t.gameObject.activeSelf);
    Destroy(t.gameObject);
    player.ChildrenRecursive().ForEach (g => g.layer = 8);
	}

  /// <summary>
  /// Same swap for the VMG, keeping the old one's position, rotation and parent.
  /// </summary>
  public void changeVMG(){
    Transform t = VMG.transform;
    VMG = Instantiate (Resources.Load (param.vmg.prehabName ()), t.position, t.transform.rotation) as GameObject;
    VMG.transform.parent = t.parent;
    Destroy(t.gameObject);
    player.ChildrenRecursive().ForEach (g => g.layer = 8);
  }
  
  /// <summary>
  /// Writes the character, vmg and blade names into each panel's name child. A missing panel or
  /// label is skipped by the empty catch.
  /// </summary>
  public void setTexts(){
    GameObject[] targets = new GameObject[] { GameObject.Find ("character"), GameObject.Find ("vmg"), GameObject.Find ("blade") };
    BasicParameter[] ds    = new BasicParameter[] {param.character, param.vmg, param.blade};
    for (int i=0; i<targets.Length; i++) {
      try{
        Player.findObject (targets[i].transform, "name").GetComponent<UILabel> ().text = ds [i].name;
      }
      catch(System.NullReferenceException){
      }
    }
  }
  #endregion
  
  void Update(){
    if (player != null) {
      player.transform.position = player.transform.position.Y(0f);
    }
  }
  
  // 右トレイを引っ張り出す
  void moveTray(){
    // Slides the tray in; onRightBack moves it by the opposite offset.
    ScreenUtil.moveUI (tray, new Vector2 (-0.65f, 0f), 1f, ScreenUtil.CURVEMODE_EASEOUT, false, 0.3f, true, true);
  }
  
  // キャラかVMGか刃か。
  void onClickCharacter(){
    // Each panel handler shows its help button, then sets the mode before showTray, which reads
    // nowType to pick the catalogue.
    questionBtn.show(
      "exp_status_chara",
      questionBtn.SHOW_POSITION_CENTER_TOP_MIDDLE,
      null,
      null
    );
    selectMode (SELECT_TYPE_CHARACTER);
    showTray ();
    moveTray ();
  }
  void onClickVmg(){
    questionBtn.show(
      "exp_status_vmg",
      questionBtn.SHOW_POSITION_CENTER_TOP_MIDDLE,
      null,
      null
    );
    selectMode (SELECT_TYPE_VMG);
    showTray ();
    moveTray ();
  }
  void onClickBlade(){
    questionBtn.show(
      "exp_status_blade",
      questionBtn.SHOW_POSITION_CENTER_TOP_MIDDLE,
      null,
      null
    );
    selectMode (SELECT_TYPE_BLADE);
    showTray ();
    moveTray ();
  }
  
  /// <summary>
  /// Accessories use the separate ItemSelecter panel instead of the tray.
  /// </summary>
  void onClickAccessory(){
    ItemSelecter.Show();
  }
  
  // 画面を変更しそのための処理。
  void selectMode(int type){
    // upgrade visibility is updated on every call, but the rest runs only from the no-tray state.
    upgrade.SetActive (type == SELECT_TYPE_CHARACTER);
    
    if(nowType != SELECT_TYPE_NONE){return;}
    nowType = type;
    
    GameObject target = targets [type];
    GameObject target_next = Player.findObject (target.transform, "next");
    
    // Moves the chosen panel so its name label lands at (-0.34, 0.22). For example, a label at
    // (-0.5, 0.1) gives an offset of (0.16, 0.12), which is kept for the return. The other panels
    // drop 0.02 and fade, each 0.1 s after the previous one.
    Vector2 mov = new Vector2(  -0.34f, 0.22f) - Player.findObject (target.transform, "name").GetComponent<UIAnchor> ().relativeOffset;
    moveVector = mov;
    ScreenUtil.moveUI (target, mov, 0.8f, ScreenUtil.CURVEMODE_EASEOUT, false, 0f, false, true);
    ScreenUtil.fadeUI(target_next, 0.5f, 0f, 1f, 0f);
    
    int i = 0;
    foreach (var t in targets) {
      if(t != target){
        ScreenUtil.moveUI (t, new Vector2 (0, -0.02f), 0.5f, ScreenUtil.CURVEMODE_EASEOUT, true, 0.1f*i, false, true);
        ScreenUtil.fadeUI(t, 0.8f, 0.1f*i, 1f, 0f);
        i ++;
      }
    }
  }
  
  // 右トレイを引っ込める
  void onRightBack(){
    //questionBtnを再設置
      questionBtn.show(
          "exp_status_main",
          questionBtn.SHOW_POSITION_CENTER_TOP,
          null,
          null
      );
    //ページヲ0にする。
    nowItemsPageIndex = 0;
    //ステータスを決定させる。(暫定措置)
    ((BasicParameter)itemsPage [selectedIndex / 8][selectedIndex % 8]).saveAsMe();

		// The entry committed just above is found by page and slot, so selectedIndex 11 means page
		// 1, slot 3. After that, totals are redrawn without comparison and the item column is
		// cleared. The open panel then moves back, the others rise and fade in, nowType returns to
		// none and the tray slides out.
		Debug.Log ("set sum");
		StatusTab.SetParamsToAnalyzer (StatusTab.STATUS_SUM, GameObject.Find ("StatusAnalyzer"), PlayerParameters.myParam (), false);
		StatusTab.SetAnalyzerEmpty (StatusTab.STATUS_ITEM, GameObject.Find ("StatusAnalyzer"));
    
    GameObject target = targets [nowType];
    GameObject target_next = Player.findObject (target.transform, "next");

    ScreenUtil.moveUI (target, -moveVector, 0.8f, ScreenUtil.CURVEMODE_EASEOUT, false, 0.5f, false, true);
    ScreenUtil.fadeUI(target_next, 0.5f, 0.5f, 0f, 1f);
    
    int i = 0;
    foreach (var t in targets) {
      if(t != target){
      	t.SetActive (true);
        ScreenUtil.moveUI (t, new Vector2 (0f, 0.02f), 0.5f, ScreenUtil.CURVEMODE_EASEOUT, false, 0.5f + 0.1f * i, true, true);
        ScreenUtil.fadeUI(t, 0.8f, 0.5f + 0.1f*i, 0f, 1f);
        i ++;
      }
    }
    
    nowType = SELECT_TYPE_NONE;
    ScreenUtil.moveUI (tray, new Vector2 (0.65f, 0f), 0.6f, ScreenUtil.CURVEMODE_EASEIN, true, 0f, false, true);

  }

  /// <summary>
  /// Moves one page forward within itemsPage from the last showTray, then rebuilds the tray.
  /// </summary>
  public void onClickNextPage()
  {
    if(nowItemsPageIndex < this.itemsPage.Count - 1)
    {
      nowItemsPageIndex ++;

      Debug.Log("onclicknext : " + nowItemsPageIndex);
      this.showTray();
    }
  }

  /// <summary>
  /// Moves one page back, stopping at page 0, then rebuilds the tray.
  /// </summary>
  public void onClickPrevPage()
  {
    
    if(nowItemsPageIndex > 0)
    {
      Debug.Log("onclickprev : " + nowItemsPageIndex);
      this.nowItemsPageIndex --;
      this.showTray();
    }
  }

  // 右トレイを表示する
  public void showTray()
  {
    // Rebuilds the tray from scratch: clears old buttons, loads the catalogue for nowType, splits
    // it into pages of eight and sets the page buttons. It then creates one button per entry on
    // the current page and marks the current equipment through setSelected.
    tray.SetActive (true);
    
    GameObject itemsObject = GameObject.Find("Items");
    
    //lists子の子供を削除する。
    for (int i=0; i<itemsObject.transform.childCount; i++) {
      // Destroy is deferred, so the count stays fixed and every old child is reached.
      UnityEngine.Object.Destroy(itemsObject.transform.GetChild(i).gameObject);
    }


    this.items = new ArrayList ();

    // Current equipment id, which setSelected treats as a catalogue-wide index.
    int itemid = 0; //切り替え前のアイテムid;

    if (nowType == SELECT_TYPE_CHARACTER) {
      GameObject.Find ("rightTitle").GetComponent<UILabel> ().text = LanguageManager.getString (188);
      this.items = CharacterParams.allData();
      itemid = CharacterParams.myChara().id;
    }
    else if (nowType == SELECT_TYPE_VMG) {
      GameObject.Find ("rightTitle").GetComponent<UILabel> ().text = LanguageManager.getString (189);
      this.items = VMGParams.allData();
      itemid = VMGParams.myVMG().id;
    }
    else if (nowType == SELECT_TYPE_BLADE) {
      GameObject.Find ("rightTitle").GetComponent<UILabel> ().text = LanguageManager.getString (190);
      this.items = BladeParams.allData();
      itemid = BladeParams.myBlade().id;
    }

    //ボタンを生成する。
    this.itemsPage = new List<ArrayList>(); //ページと、格納したアイテム

    int pageTotal = 0; //トータルページ
    //8個ずつのページを作成する。
    for(int i=0; i<items.Count; i+=8)
    {
      int j = 0;
      ArrayList page = new ArrayList();
      for(int n = i; n<items.Count && j < 8; j ++, n ++)
      {
        page.Add(items[n]);
      }
      this.itemsPage.Add(page);
      pageTotal ++;
    }


    //現在のページに反映する。
    //前ページボタンの活性化処理
    this.prevButton.SetActive(nowItemsPageIndex == 0 ? false : true);
    // Next hides on the last page, so with a single page both buttons are hidden.
    this.nextButton.SetActive(nowItemsPageIndex == this.itemsPage.Count - 1 ? false : true);


    //現在のページに反映する。
    this.items = this.itemsPage[nowItemsPageIndex];

    //一時的に保持していたアイテムからスプライトを作る。
    for (int i=0; i<this.items.Count; i++) {
      GameObject obj =
        Instantiate (btnPrehab) as GameObject;
      obj.transform.parent = GameObject.Find("Items").transform;

      
      BasicParameter now_data = (BasicParameter)this.items [i]; //ステータス取得
      
      // スキルを所持しているか
      bool have_skill = now_data.skilllevel != 0 || nowType == SELECT_TYPE_BLADE;
      
      // UI調整
      obj.GetComponent<UISprite> ().spriteName = have_skill ? "item_" + now_data.prehabName () : "status_lock";
      // Two rows of four. Slot i sits at x 0.021 + 0.127·(i mod 4), with y 0.21 for slots 0–3 and
      // -0.0765 for slots 4–7; slot 5 is at (0.148, -0.0765). The same shift is applied to every
      // child so its labels follow the button.
      Vector2 l = new Vector2 (0.021f + 0.127f * (i%4), i < 4 ? 0.21f : -0.0765f);
      Vector2 mov = l - obj.GetComponent<UIAnchor> ().relativeOffset;
      obj.GetComponent<UIAnchor> ().relativeOffset = l;
      // The name is the slot on the page, which StatusRightBtn parses back into an index.
      obj.name = "" + i;
      
      // 並列する他のUIも修正（スキル名など）
      foreach(GameObject g in ScreenUtil.getChildren(obj, new ArrayList())){
        if(g != obj) {
          g.GetComponent<UIAnchor> ().relativeOffset += mov;
        }
      }
      
      // スキルを持っていないんじゃったらタッチ不可にする
      if (!have_skill) {
        Destroy(obj.GetComponent<UIButtonMessage>());
        Destroy(obj.GetComponent<UIButtonColor>());
      }
      
      // 武器の場合は特殊処理１：磨く or スキルを表示をかきけす
      if (nowType == SELECT_TYPE_BLADE) {
        Destroy(Player.findObject(obj.transform, "item_bottom"));
        Destroy(Player.findObject(obj.transform, "skill"));
        
        // 武器の場合は特殊処理２：数表示
        // アイテム数値が存在する場合は普通にプラス
        if (now_data.amount > 0) {
          obj.GetComponent<UISprite> ().alpha = 1;
          Player.findObject (obj.transform, "num").GetComponent<UILabel> ().text = "x" + now_data.amount;
        }
        // アイテム数値が0以下の場合
        else {
          Destroy(obj.GetComponent<UIButtonMessage>());
          Destroy(obj.GetComponent<UIButtonColor>());
          obj.GetComponent<UISprite> ().alpha = 0.5f;
          Player.findObject (obj.transform, "num").GetComponent<UILabel> ().text = "x0";
        }
      }

      // キャラがもてるなら（これは回避・スロウ特化の意味であってスキル特化ではないので注意）
      else if (nowType == SELECT_TYPE_CHARACTER) {
        if (have_skill) {
          Player.findObject (obj.transform, "skill").GetComponent<UISprite> ().spriteName = "skill_" + ((BasicParameter)this.items[i]).skilllevel;
          Player.findObject (obj.transform, "num").GetComponent<UILabel> ().text = "lv" + now_data.level;
          // A level equal to ten times the skill level is drawn in red, for example level 20 at
          // skill level 2.
          if(now_data.level == now_data.skilllevel*10){
            Player.findObject (obj.transform, "num").GetComponent<UILabel> ().color = Color.red;
          }else{
						Player.findObject (obj.transform, "num").GetComponent<UILabel> ().color = Color.white;
					}

          // スキルレベルが限界まで行ってないときだけスキルアップ可能
          if (((CharacterParams)this.items [i]).skilllevel != 3){
            EventDelegate.Add(Player.findObject(obj.transform, "item_bottom").GetComponent<UIButton>().onClick, obj.GetComponent<StatusRightBtn>().onPushedPolish); //研ぐを押した
          }else{
            Destroy(Player.findObject(obj.transform, "item_bottom"));
          }
        }
        // 持っていないならスキルの表示をしない
        else {
            Destroy(Player.findObject(obj.transform, "item_bottom"));
            Destroy(Player.findObject(obj.transform, "num"));
            Destroy(Player.findObject(obj.transform, "skill"));
        }
      }
      
      // VMGがもてるなら
      else if (nowType == SELECT_TYPE_VMG) {
        // レベル表示を消す
        Destroy(Player.findObject(obj.transform, "item_bottom"));
        Destroy(Player.findObject(obj.transform, "num"));
        if (have_skill) {
          Player.findObject(obj.transform, "skill").GetComponent<UISprite> ().spriteName = "skill_" + ((BasicParameter)this.items[i]).skilllevel;
        }
        else {
          Destroy(Player.findObject(obj.transform, "skill"));
        }
      }
    }

    Debug.Log ("[StatusManager] show tray.");

    // 現在の持ち物を選択されていることを左トレイで教えてあげる
    setSelected (itemid);
  }
  
  // 右トレイ押し下　左トレイ移動
  public void setSelected(int i){
    // i counts across the catalogue. If it falls on the current page, the marker moves to slot i
    // mod 8 using showTray's layout and that entry is saved as the player's own; otherwise the
    // marker hides and nothing is saved. For example, on page 1 with i 13, 8 ≤ 13 < 16 gives slot
    // 5.
    selectedIndex = i;
    Debug.Log ("[StatusManager] i : " + i);
    Debug.Log ("[StatusManager] now page : " + nowItemsPageIndex);
    //えくすぷらにゅしょんの差し替え
    setExplainText();
    //ページ内にアイテムがあるのならば動かしてselected
    if(nowItemsPageIndex * 8 <= i && i < (nowItemsPageIndex + 1)*8){
      Debug.Log("[StatusManager] このページに選択中のアイテムはあります！");
      selected.SetActive(true);
      selected.GetComponent<UIAnchor> ().relativeOffset = new Vector2 ( 0.021f + 0.127f * (i%8%4), i%8 < 4 ? 0.21f : -0.0765f);
      
      ((BasicParameter)items[selectedIndex % 8]).saveAsMe();
    }else{
      Debug.Log("[StatusManager] このページにはないさ。");
      selected.SetActive(false);
    }
  }
  
  // 磨くが動かす
  public void onPolishItem(int index){
    // index is the slot on the page, turned into a catalogue index for setSelected. Tray colliders
    // stay off while the dialog is open, and onBackDialog turns them back on. The dialog shows the
    // cost entry SkillUpItems[skilllevel - 1].
    print ("pushed");
    setSelected(index + nowItemsPageIndex * 8);
    ScreenUtil.setChildColiderEnabled(GameObject.Find ("right_tray"), false);
    itemDialog.show (itemDialogPrehab,
                     ((CharacterParams)this.items [index]).SkillUpItems[((CharacterParams)this.items [index]).skilllevel - 1],
                     itemDialog.ITEM_TYPE_ENHANCE_CHARA,
                     onBuySelectedItem,
                     onBackDialog);
  }
  
  // 購入
  public void onBuySelectedItem(){
    // Sends the activation request with the catalogue index as charaid.
    Server.Player me = Server.Player.myPlayer();
    new Server.Request<Server.Player.PlayerJSON>().SendreqAsync(
      "activateChara,id=" + me.playerid + ",charaid=" + selectedIndex + ",cost=0",
      delegate(object obj) {
      Server.Player.PlayerJSON json = (Server.Player.PlayerJSON)obj;
      if(json != null){
        SimpleDialog.showDialog(imformDialogPrehab, LanguageManager.getString(191), onBackDialog, onBackDialog);
        me.json = json;
        // Subtracts a cost entry chosen from the level in the reply minus 2, so a reply level of 2
        // selects entry 0. The player's item list is then saved.
        int[] sub = ((CharacterParams)this.items [selectedIndex%8]).SkillUpItems[json.characters[selectedIndex] - 2];
        me.items = (new ItemParameter.ItemList(me.items) - new ItemParameter.ItemList(sub)).list;
        me.saveAsMe();
        // Kept because showTray calls setSelected with the current equipment, which overwrites
        // selectedIndex.
        int index = selectedIndex;
        showTray();
        setSelected(index);
      }else{
        // A null reply shows the failure dialog and leaves the items unchanged.
        SimpleDialog.showDialog(imformDialogPrehab, LanguageManager.getString(175), onBackDialog, onBackDialog);//スキルアップに失敗しました。
      }
    });
  }
  public void onBackDialog(){
    ScreenUtil.setChildColiderEnabled(GameObject.Find ("right_tray"), true);
  }

  // アイテム着替え
  public void onClickItem(int index){
    // index is the slot on the page. The old parameters are copied first so the analyzer can show
    // differences. A character change rebuilds the whole player, while blade and VMG swap only
    // their models; refleshParameters then recomputes totals before both analyzer columns and the
    // name labels are redrawn.
    Debug.Log(index);
    param = PlayerParameters.myParam();
    ParameterFields old = new ParameterFields();
    old.Set(PlayerParameters.myParam().toArray());
    
    setSelected(index + nowItemsPageIndex * 8);
    // 左トレイでの選択に加え、能力も変更し、アニメーション処理と細かい処理をする
    if (nowType == SELECT_TYPE_CHARACTER) {
      param.character = (CharacterParams)this.items [index];
      Regenerate(null);
    }
    if (nowType == SELECT_TYPE_BLADE) {
      param.blade = (BladeParams)this.items [index];
      changeBlade ();
    }
    if (nowType == SELECT_TYPE_VMG) {
      param.vmg = (VMGParams)this.items [index];
      changeVMG ();
    }

    param.refleshParameters();
    
		Debug.Log ("set sum and item");

		StatusTab.SetParamsToAnalyzer (StatusTab.STATUS_SUM, GameObject.Find ("StatusAnalyzer"), param, true, old);
		StatusTab.SetParamsToAnalyzer (StatusTab.STATUS_ITEM, GameObject.Find ("StatusAnalyzer"), (ParameterFields)this.items [index], false, null);
    
    setTexts ();
  }
  
  /// <summary>
  /// Exit is ignored while the web view is open. After the fade, the light count set to 1 in Start
  /// goes back to 0 before ReturnScene loads.
  /// </summary>
  void onClickExit(){
    if(webView==null){
      ScreenUtil.blackOut(1f, 0f, ()=>{
        QualitySettings.pixelLightCount = 0;
        Application.LoadLevel(ReturnScene);
      });
    }
  }
  #region Webview
  public void onClickItemGatya(){
    string url = "http://gacha.example/gatya";
    // Keeps the web view so exit stays blocked until a return message arrives.
    webView = WebViewManager.ShowWebView(url, ReceiveMessage, false, true);
  }
  /// <summary>
  /// Messages are matched by prefix. gatya? passes the rest of the text as the id and loads the
  /// ItemGatya scene with Status as its return scene, so gatya?12 gives id 12. return closes the
  /// view and clears the field.
  /// </summary>
  void ReceiveMessage(string msg){
    MessageHandle(msg, "gatya?", (string s)=>{
      webView.isLoadingShow = true;
      ItemGatyaManager.returnScene = "Status";
      ItemGatyaManager.gatyaId = s;
      Application.LoadLevel("ItemGatya");
    });
    MessageHandle(msg, "return", (string s)=>{
      webView.Close();
      webView = null;
    });
  }
  #endregion
  /// <summary>
  /// Calls Handler only on a prefix match, passing the remainder, which may be empty.
  /// </summary>
  void MessageHandle(string sentence, string HandleName, System.Action<string> Handler){
    if (sentence.StartsWith(HandleName)){
      Handler(sentence.Substring(HandleName.Length));
    }
  }
  /// <summary>
  /// Flips between detail and explanation and redraws the text at once.
  /// </summary>
  public void onClickChangeView(){
    isExplainView = !isExplainView;
    setExplainText();
  }

  /// <summary>
  /// Writes text only when the selection is on the current page. A character in detail view gets
  /// level over ten times skill level, skill level out of 3, skill name and an experience figure,
  /// in Japanese or English. Any other case gets the entry's explanation wrapped at 25. An off-page
  /// selection shows a blank.
  /// </summary>
  public void setExplainText(){
    //解説文
    Player.findObject (messages.transform, "0").GetComponent<UILabel> ().color = Color.white;
    //左トレイが現在のページにあるとき
    if(nowItemsPageIndex*8 <= selectedIndex && selectedIndex < (nowItemsPageIndex+1) * 8){
      if (nowType == SELECT_TYPE_CHARACTER && !isExplainView) {
        CharacterParams data = (CharacterParams)items [selectedIndex%8];
        if(LanguageManager.nowLanguage == LanguageManager.LANG_JA){
          Player.findObject (messages.transform, "0").GetComponent<UILabel> ().text = "レベル" + "　　　　　" + 
            data.level + "/" + 
              data.skilllevel * 10;
          Player.findObject (messages.transform, "1").GetComponent<UILabel> ().text = "スキルレベル" + "　　" + data.skilllevel + "/3";
          Player.findObject (messages.transform, "2").GetComponent<UILabel> ().text = "スキル" + "　　　　　" + data.skillname;
        }else{
          Player.findObject (messages.transform, "0").GetComponent<UILabel> ().text = "LEVEL"        + "        " + 
            data.level + "/" + 
              data.skilllevel * 10;
          Player.findObject (messages.transform, "1").GetComponent<UILabel> ().text = "SKILL LEVEL" + "  " + data.skilllevel + "/3";
          Player.findObject (messages.transform, "2").GetComponent<UILabel> ().text = "SKILL NAME" + "   " + data.skillname;
        }
        // The index is clamped so skill level 0 still reads entry 0; skill level 3 reads entry 2.
        Player.findObject (messages.transform, "3").GetComponent<UILabel> ().text = "\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000" + "[" + data.skillexp_lv[Mathf.Max(data.skilllevel - 1,0)] + "]";
        if(data.level == data.skilllevel * 10){
          Player.findObject (messages.transform, "0").GetComponent<UILabel> ().color = Color.red;
        }
      }
      else {
          ScreenUtil.setMultipleLine(messages, ((BasicParameter)items [selectedIndex%8]).explaination, 25);
      }
    }else{
      ScreenUtil.setMultipleLine(messages, " ", 25);
    }
  }

}

/// <summary>
/// Relays tray buttons to the StatusManager object found by name. Each handler parses the object's
/// name, which is the page slot set in showTray.
/// </summary>
public class StatusRightBtn : MonoBehaviour {
  
  void Start () {
    // Sends the button's messages to this object, so its handlers here receive the taps.
    GetComponent<UIButtonMessage> ().target = gameObject;
  }
  
  void Update () {
  }
  
  void onPushedBtn(){
    GameObject.Find ("StatusManager").GetComponent<StatusManager> ().onClickItem (int.Parse (name));
  }
  public void onPushedPolish(){
    GameObject.Find ("StatusManager").GetComponent<StatusManager> ().onPolishItem (int.Parse (name));
  }
}
