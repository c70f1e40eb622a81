/*
 * Runs the shop scene in one of two modes, chosen by the static shopMode: VMG items are bought
 * once and then upgraded by level, and blade items are bought in sets of 20. Start fills datalist
 * for the mode and sets up the scene, and a short timer then lets showList build one left-menu
 * button per entry. OnLeftMenu passes an entry to showDetail, which spawns the model, sets
 * itemBairitu and the buy button, fills the labels and feeds StatusAnalyzer. A confirmed purchase
 * reaches onClickBuyTruely, which changes and saves the player's data, subtracts the scaled item
 * cost through decrItems and calls reflesh to redraw the selected entry.
 */
using System;
using System.Collections;
using UnityEngine;

public class ShopManager : MonoBehaviour
{
	public static int SHOP_MODE_VMG = 0;
	public static int SHOP_MODE_BLADE = 1;

	/// <summary>
	/// Start, showList, showDetail and the buy path all read this, so it must be set before the
	/// scene starts; SHOP_MODE_BLADE is used when nothing sets it.
	/// </summary>
	public static int shopMode = SHOP_MODE_BLADE;

	public GameObject LeftMenuPrehab;
	/// <summary>
	/// Entries for the current mode, used as BasicParameter. OnLeftMenu and reflesh look entries
	/// and buttons up by id, so each entry's id must equal its position in this list.
	/// </summary>
	public ArrayList datalist;
	public ArrayList LeftMenuObjects;

	public GameObject tray;
	public GameObject Upper_Body;
	public GameObject Under_Body;
	public GameObject background;
	public GameObject girl;
	public Transform	Upper_BodyPos; 
	public Transform	Under_BodyPos; 
	public GameObject title;
	public GameObject blackPrehab;
	public GameObject OpenBtn;

	public GameObject selectedModel;
	public static ShopManager manager;
	
	/// <summary>
	/// Filled by setParams with one pair of objects per player parameter: the left column goes in
	/// param_str and the right column in param_val.
	/// </summary>
	public ArrayList param_str;
	public ArrayList param_val;
	public GameObject paramPrehab;
	
	public BasicParameter selectedItem;

	public GameObject dialogPrehab;
	public GameObject dialogPrehabSimple;
	
	public static string ReturnScene=null;
	
	public GameObject itemPrehab;
	
	/// <summary>
	/// Multiplier that requiredItems applies to every item cost. It is 1 for blades and for VMG
	/// level 3, and VMGParams.levelMult at the current level otherwise.
	/// </summary>
	private float itemBairitu;
	
	
	
	void Start()
	{
		// Lets the status bar's status button bring the player back to this scene.
		StatusBar.reterunScene="Shop";
		Server.Player p1=Server.Player.myPlayer();
		p1.reflesh(null);
		print (p1.items);
		
		GameObject.Find("money").GetComponent<UILabel>().text=""+GuildAccount.Me.coins;
		
		manager = this;
		// Needs paramPrehab assigned and an active object named Params in the scene.
		setParams();

		tray = GameObject.Find ("Tray");
		background=GameObject.Find ("background");
		title=GameObject.Find ("title");
		Upper_Body=GameObject.Find ("Upper_Body");
		Under_Body=GameObject.Find ("Under_Body");
		
		OpenBtn=GameObject.Find ("open");
		// The detail panels and the open button stay hidden until showDetail calls onClickOpen.
		Upper_Body.SetActive(false);
		Under_Body.SetActive(false);
		OpenBtn.SetActive(false);
		
		
		if(shopMode==SHOP_MODE_VMG)
		{
			datalist=VMGParams.allData();
			
			girl = GameObject.Find ("Chara_3d");
			background.GetComponent<UISprite>().spriteName="shop_bg_3d";
			
			// GameObject.Find only returns active objects, so once the unused character is
			// deactivated only the mode's own character can be found.
			GameObject.Find("Chara_blade").SetActive(false);
			
			GameObject.Find("shopname").GetComponent<UILabel>().text=LanguageManager.getString(170);

			//show exp button
			questionBtn.show("exp_shop_vmg", questionBtn.SHOW_POSITION_LEFT_TOP, null, null);
		}
		else
		{
			datalist=BladeParams.allData();
			girl = GameObject.Find ("Chara_blade");
			background.GetComponent<UISprite>().spriteName="shop_bg_blade";
			
			GameObject.Find("Chara_3d").SetActive(false);
			
			GameObject.Find("shopname").GetComponent<UILabel>().text=LanguageManager.getString(171);

			//show exp button
			questionBtn.show("exp_shop_blade", questionBtn.SHOW_POSITION_LEFT_TOP, null, null);
		}
		
		// Runs after girl is picked by the mode branch, so it scales the character that will be
		// shown.
		ScreenUtil.sizeAdjust(girl);
		
		//スクリーンのフェードアウト
		ScreenUtil.blackOut(blackPrehab,0, 0,null,100);
		ScreenUtil.dismissBlackOut(1, 0);
		
		//背景のUIスライドイン
		ScreenUtil.moveUI(background,new Vector2(0,0.24f),2.0f,ScreenUtil.CURVEMODE_EASEOUT,false,0,true,true);
		
		//ガール画像のスライドフェードイン
		ScreenUtil.moveUI(girl,new Vector2(0.2f,0),1,ScreenUtil.CURVEMODE_EASEOUT,false,0,true,true);
		ScreenUtil.fadeUI(girl,1,0,0,1,true);
		 
		//ステータスバー
		GameObject.Find("StatusPrehab").GetComponent<StatusBar>().ChangeStatus(StatusBar.STATUS_COIN);
		GameObject.Find("StatusPrehab").GetComponent<StatusBar>().showAtLeftBottom(2);
		
	
		// The tray stays hidden for 0.2 s; showList then reactivates it and slides it in.
		tray.SetActive(false);
		SimpleTimer.setTimer(0.2f, showList);
		
		
	}
	
	
	// Update is called once per frame
	void Update()
	{
		
	}
	
	public void OnLeftMenu(int id)
	{
		// id is a position in datalist, not a looked-up key.
		showDetail((BasicParameter)datalist[id]);
	}

	/// <summary>
	/// Any earlier buttons are destroyed before new ones are created, so calling this again does
	/// not stack duplicates. Each new button starts with its collider off so it cannot be pressed
	/// while it slides in.
	/// </summary>
	private void showList()
	{
		tray.SetActive(true);
		ScreenUtil.moveUI(tray,new Vector2(-0.1f,0),1.0f,ScreenUtil.CURVEMODE_EASEOUT,false,0.3f,true,true);
		ScreenUtil.fadeUI(tray,0.7f,0.3f,0,1,true);
		
		//左メニュー
		if(LeftMenuObjects!=null)
		{
			foreach(GameObject obj in LeftMenuObjects)
			{
				Destroy(obj);
			}
			LeftMenuObjects.Clear();
		}
		LeftMenuObjects = new ArrayList();
		
		float delaytime1=0.8f;//トレイが出るまでの遅延
		float delaytime_2=0.2f;//左メニューのスライドインの遅延
		float slideinTime=0.6f;//左メニューのスライドインの時間
		
		Server.Player p1=Server.Player.myPlayer();
		foreach(BasicParameter basic in datalist)
		{
			GameObject obj=(GameObject)Instantiate(LeftMenuPrehab);
			obj.GetComponent<BoxCollider>().enabled=false;
			GameObject title=Player.findObject(obj.transform,"MenuLabel");
			
			// The label's and each child's offsets are stored relative to the button anchor, so
			// they can follow the button when its anchor is moved below.
			Vector2 titlePos=title.GetComponent<UIAnchor>().relativeOffset-obj.GetComponent<UIAnchor>().relativeOffset;
			ArrayList list=ScreenUtil.getChildren(obj,new ArrayList());
			Vector2[] otherRelativeOffset =new Vector2[list.Count];
			foreach(GameObject child in list){
				otherRelativeOffset[list.IndexOf(child)]=child.GetComponent<UIAnchor>().relativeOffset-obj.GetComponent<UIAnchor>().relativeOffset;
			}
			
			title.GetComponent<UILabel>().text=basic.name;
			// The GameObject name is the entry id as text.
			obj.name=basic.id+"";
			
			LeftMenuObjects.Add(obj);
			
			if(shopMode==SHOP_MODE_VMG)
			{
				// In VMG mode the button shows the level; in blade mode it shows the count held.
				obj.GetComponent<LeftMenuButton>().Init().setLevel(basic.skilllevel);
			}
			else if (shopMode == SHOP_MODE_BLADE)
			{
				obj.GetComponent<LeftMenuButton>().Init().setQuantity(((BladeParams)basic).amount);
			}
			
			// Buttons stack downward by id at x -0.132: id 0 sits at y 0.27, id 1 at 0.16 and id 2
			// at 0.05.
			obj.GetComponent<UIAnchor>().relativeOffset=new Vector2(-0.132f,0.27f  -0.11f*basic.id);
			title.GetComponent<UIAnchor>().relativeOffset=obj.GetComponent<UIAnchor>().relativeOffset+titlePos;
			
			foreach(GameObject child in list){
				child.GetComponent<UIAnchor>().relativeOffset=obj.GetComponent<UIAnchor>().relativeOffset+otherRelativeOffset[list.IndexOf(child)];
			}
			
			// Entry n starts after 0.8 + 0.2·n s and slides for 0.6 s, so with three entries the
			// last one starts at 1.2 s and ends at 1.8 s.
			ScreenUtil.moveUI(obj,new Vector2(0f,-obj.GetComponent<UIStretch>().relativeSize.y),slideinTime,ScreenUtil.CURVEMODE_EASEOUT,false,delaytime1+delaytime_2*basic.id,true,true);
			ScreenUtil.fadeUI(obj,0.5f,delaytime1+delaytime_2*basic.id,0,1,true);
			
		}
		
		//delayのあと、左メニューに触れるようにする
		SimpleTimer.setTimer(0.5f+delaytime1+LeftMenuObjects.Count*delaytime_2,()=>{
			// Fires at 0.5 + 0.8 + 0.2·count s. With three entries that is 1.9 s, just after the
			// last slide ends at 1.8 s.
			setEnableLeftButton(true);
		});
		
		
	}
	
	private void setEnableLeftButton(bool enabled)
	{
		foreach(GameObject obj in LeftMenuObjects)
		{
			obj.GetComponent<BoxCollider>().enabled=enabled;
		}

	}
	
	/// <summary>
	/// Turns off the left menu for 0.6 s while it swaps the model and rewrites the labels, buy
	/// button, stats and itemBairitu for b. This must run before onClickBuy, because the cost and
	/// level come from selectedItem and itemBairitu.
	/// </summary>
	private void showDetail(BasicParameter b)
	{
		setEnableLeftButton(false);

		//モデル消し、
		Destroy(selectedModel);

		selectedModel = (GameObject)Instantiate(Resources.Load(b.prehabName()));
		string c = b.name;
		// All blades share one placement marker named BLADE, while each VMG model is placed at a
		// marker that has the item's own name.
		if (shopMode == SHOP_MODE_BLADE) c = "BLADE";
		selectedModel.transform.position = GameObject.Find(c).transform.position;
		selectedModel.transform.rotation = GameObject.Find(c).transform.rotation;
		selectedItem=b;

		onClickOpen();
		GameObject buy = GameObject.Find ("Buy");
		
		
		if(shopMode==SHOP_MODE_VMG)
		{
			int[] result =(int[])Server.Player.myPlayer().json.vmgs;
			// Level 0 shows buy, levels 1 and 2 show upgrade, and level 3 is the top level: its
			// multiplier is 1 and its button is disabled. For example, level 1 gives levelMult[1].
			itemBairitu = result[b.id] == 3 ? 1 :  VMGParams.levelMult[result[b.id]];
			if(result[b.id]==0)
			{
				buy.GetComponent<UISprite>().spriteName="buy";
				buy.GetComponent<BoxCollider>().enabled=true;
			}
			else if(result[b.id]>0 && result[b.id]!=3)
			{
				buy.GetComponent<UISprite>().spriteName="upgrade";
				buy.GetComponent<BoxCollider>().enabled=true;
			}
			else if(result[b.id]==3)
			{
				buy.GetComponent<UISprite>().spriteName="upgrade_n";
				buy.GetComponent<BoxCollider>().enabled=false;
			}
			
		}
		else if (shopMode == SHOP_MODE_BLADE)
		{
			itemBairitu = 1.0f;
		}
		
		GameObject.Find("Item_title").GetComponent<UILabel>().text=b.name;
		if(shopMode==SHOP_MODE_VMG)
		{
			if(selectedItem.skilllevel==0)GameObject.Find("Item_price").GetComponent<UILabel>().text=LanguageManager.getString(172);
			else                          GameObject.Find("Item_price").GetComponent<UILabel>().text=LanguageManager.getString(173);
		}
		else
		{
			if(LanguageManager.nowLanguage == LanguageManager.LANG_JA)
				GameObject.Find("Item_price").GetComponent<UILabel>().text="20本セット";
			else
				GameObject.Find("Item_price").GetComponent<UILabel>().text="20 Blades";
		}

		ScreenUtil.setMultipleLine(GameObject.Find("talk"), b.explaination, 28);
	
		print ("selected + "+b.name);
		
		//PlayerParameters.myParamのパラメータを変更して、それをもとにStatusAnalizerを動かすための準備

		PlayerParameters param=null;

		if(shopMode==SHOP_MODE_VMG)
		{
			param = PlayerParameters.myParam();
			param.vmg=(VMGParams)selectedItem;
			param.refleshParameters();
		
			if(LanguageManager.nowLanguage==LanguageManager.LANG_JA)
			{
				GameObject.Find("ex_1").GetComponent<UILabel>().text="原動機型番　　"+((VMGParams)b).exp_dev;
				GameObject.Find("ex_2").GetComponent<UILabel>().text="排気量　　　　"+((VMGParams)b).exp_ccs;
				GameObject.Find("ex_3").GetComponent<UILabel>().text="最大回転数　　"+((VMGParams)b).exp_rpm;
				GameObject.Find("ex_4").GetComponent<UILabel>().text="総重量　　　　"+((VMGParams)b).exp_kg;
				GameObject.Find("ex_5").GetComponent<UILabel>().text="ワイヤー長　　"+((VMGParams)b).exp_m;
			
			}
			else
			{
				GameObject.Find("ex_1").GetComponent<UILabel>().text="ENGINE TYPE    "+((VMGParams)b).exp_dev;
				GameObject.Find("ex_2").GetComponent<UILabel>().text="SWEPT VOLUME   "+((VMGParams)b).exp_ccs;
				GameObject.Find("ex_3").GetComponent<UILabel>().text="MAX ENGINE SPD "+((VMGParams)b).exp_rpm;
				GameObject.Find("ex_4").GetComponent<UILabel>().text="TOTAL WEIGHT   "+((VMGParams)b).exp_kg;
				GameObject.Find("ex_5").GetComponent<UILabel>().text="WIRE LENGTH    "+((VMGParams)b).exp_m;
			}
		}
		else
		{
			param = PlayerParameters.myParam();
			param.blade=((BladeParams)selectedItem);
			param.refleshParameters();
			
			if(LanguageManager.nowLanguage==LanguageManager.LANG_JA)
			{
				GameObject.Find("ex_1").GetComponent<UILabel>().text="硬度　　　　　"+((BladeParams)b).exp_hv;
				GameObject.Find("ex_2").GetComponent<UILabel>().text="強度　　　　　"+((BladeParams)b).exp_mpa;
				GameObject.Find("ex_3").GetComponent<UILabel>().text="鍛造方式　　　"+((BladeParams)b).exp_forg;
				GameObject.Find("ex_4").GetComponent<UILabel>().text="総重量　　　　"+((BladeParams)b).exp_kg;
				GameObject.Find("ex_5").GetComponent<UILabel>().text="数量　　　　　"+((BladeParams)b).exp_amount;
			}
			else
			{
				GameObject.Find("ex_1").GetComponent<UILabel>().text="HARDNESS     　"+((BladeParams)b).exp_hv;
				GameObject.Find("ex_2").GetComponent<UILabel>().text="STRENGTH       "+((BladeParams)b).exp_mpa;
				GameObject.Find("ex_3").GetComponent<UILabel>().text="FORGING SYSTEM "+((BladeParams)b).exp_forg;
				GameObject.Find("ex_4").GetComponent<UILabel>().text="TOTAL WEIGHT   "+((BladeParams)b).exp_kg;
				GameObject.Find("ex_5").GetComponent<UILabel>().text="AMOUNT         "+((BladeParams)b).exp_amount;
			}
		}
		
		
		if(shopMode == SHOP_MODE_VMG)
		{
			//VMG
			Server.Player player=Server.Player.myPlayer();
			// Levels 0 and 3 show the item's own stats alone. Levels 1 and 2 compare the selected
			// item with an entry from VMGParams.allData whose skilllevel is raised by one.
			if(player.json.vmgs[selectedItem.id]==0 || player.json.vmgs[selectedItem.id]==3)
			{
				print ("first purchase.");
				//購入前
				ParameterFields pf = new ParameterFields();
				StatusAnalyzer.setParams( GameObject.Find("Params"), selectedItem, false, pf);
			}
			else
			{
				print ("upgrade.");
				
				VMGParams upgrade=(VMGParams)VMGParams.allData()[selectedItem.id];
				upgrade.skilllevel=selectedItem.skilllevel + 1;
				
				StatusAnalyzer.setParams( GameObject.Find("Params"), upgrade, true, selectedItem);
			}
		}
		else 
		{
			StatusAnalyzer.setParams( GameObject.Find("Params"), selectedItem, false, new ParameterFields());
		}
		
		//新スピン方式
		ModelManuplater.spinModel();

		// Lets the menu be pressed again 0.6 s after a selection.
		SimpleTimer.setTimer(0.6f,()=>{
			setEnableLeftButton(true);
		});
		
		
	}
	
	/// <summary>
	/// Builds two columns of PLAYER_PARAMS_LENGTH rows under Params: labels at x 0.20 and values at
	/// x 0.39, with rows 0.033 apart starting at y 0.30, so row 2 sits at y 0.234.
	/// </summary>
	public void setParams()
	{
		param_str = new ArrayList();
		param_val = new ArrayList();
		
		Vector2 firstPos=new Vector2(0.20f,0.30f);
		Vector2 secondPos=new Vector2(0.39f,0.30f);
		float diff=0.033f;
		for(int i=0;i<PlayerParameters.PLAYER_PARAMS_LENGTH;i++){
			GameObject obj=(GameObject)Instantiate(paramPrehab);
			obj.GetComponent<UIAnchor>().relativeOffset=firstPos- Vector2.up*diff*i;
			obj.transform.parent = GameObject.Find("Params").transform;
			obj.name ="p_l_"+i;
			
			param_str.Add(obj);
			
			obj=(GameObject)Instantiate(paramPrehab);
			obj.GetComponent<UIAnchor>().relativeOffset=secondPos- Vector2.up*diff*i;
			obj.transform.parent = GameObject.Find("Params").transform;
			
			obj.name ="p_r_"+i;
			
			param_val.Add(obj);
		}
		
	}
	
	//==========================================================================
	private void onClickBuy()
	{
		if(selectedItem.skilllevel == 0)
		{
		    // Level 0 opens the dialog as a make-item request and other levels open it as an
		    // enhance request; either way, confirming goes to onClickBuyTruely.
		    itemDialog.show(itemPrehab,requiredItems(selectedItem.items),itemDialog.ITEM_TYPE_MAKE_ITEM,onClickBuyTruely,null); 
			
		} else
		{
			itemDialog.show(itemPrehab,requiredItems(selectedItem.items),itemDialog.ITEM_TYPE_ENHANCE_ITEM,onClickBuyTruely,null); 
		}
		
		// Finds the dialog by its clone name, so only one such dialog may exist at a time.
		GameObject.Find("ItemDialogPrehab(Clone)").transform.parent = GameObject.Find("UI Item").transform;
		
	}

	/// <summary>
	/// Scales each of the 16 counts by itemBairitu and truncates toward zero: a count of 5 at 1.5
	/// gives 7. items must hold at least 16 entries.
	/// </summary>
	private int[] requiredItems(int[] items){
		
		int[] result = new int[16];
		
		for(int i = 0; i < 16; i++){
			result[i] = (int)(items[i] * itemBairitu);
		}
		
		return result;
		
	}

	/// <summary>
	/// Subtracts the scaled cost from the player's 16 item counts and saves. No lower bound is
	/// applied, so a count smaller than its cost goes negative. Both callers run this before
	/// reflesh, so the cost uses the itemBairitu of the level that was just bought.
	/// </summary>
	private void decrItems(){
		int[] result = new int[16];
		Server.Player player = Server.Player.myPlayer();
		for(int i = 0; i < 16; i++){
			result[i] = player.items[i] - requiredItems(selectedItem.items)[i];
			print ("result[" + i + "] ->"+ result[i] + "(" + requiredItems(selectedItem.items)[i] + ")");
		}
		print ("bairitu ->"+ itemBairitu);
		player.items = result;
		player.saveAsMe();
	}

	private void onClickBuyTruely()
	{
		Server.Player p1;
		
		p1=Server.Player.myPlayer();
		
		if(shopMode==SHOP_MODE_BLADE)
		{
			// Adds 20 to the blade count held and saves. decrItems then saves again with the items
			// removed.
			int[] blades=p1.blades;
			blades[selectedItem.id]+=20;
			p1.blades=blades;
			p1.saveAsMe();
			
			decrItems();
			
			reflesh();
			SimpleDialog.showDialog(dialogPrehabSimple,LanguageManager.getString(174),null,null).transform.
				parent = GameObject.Find ("UI Item").transform;
		}
		else
		{
			
			// VMG purchases go to the server. The level change and item deduction happen only in
			// the callback, after a non-null reply, so a failed request leaves the items unchanged
			// but still refreshes the view and shows the failure text.
			string req = "activateWeapon,id="+Server.Player.myPlayer().playerid+",weaponid="+selectedItem.id+",cost=0";
			Debug.Log(req);
			new Server.Request<Server.Player.PlayerJSON>().SendreqAsync(req, (object obj)=> {
			
				Server.Player.PlayerJSON newdata = (Server.Player.PlayerJSON)obj;
				string resultText = null;
				
				if(newdata==null)
				{
					resultText =LanguageManager.getString(175);
				}
				else
				{
					Server.Player p3 = Server.Player.myPlayer();
					p3.json = newdata;
					p3.saveAsMe();
					
					// The level is raised locally to build the message, for example "(1>>2)";
					// reflesh then copies it again from the new json.vmgs.
					selectedItem.skilllevel++;
					if(selectedItem.skilllevel==1)
					{
						resultText=LanguageManager.getString(174);
					}
					else
					{
						resultText=LanguageManager.getString(176)+"("+(selectedItem.skilllevel-1)+">>"+selectedItem.skilllevel+")";
					}
					
					decrItems();
				}
				
				// Runs on both success and failure, so the button and stats always match the saved
				// player data.
				reflesh();
			
				SimpleDialog.showDialog(dialogPrehabSimple,resultText,null,null).transform.
					parent = GameObject.Find ("UI Item").transform;
				
			});
		
		}
		
	}
	
	/// <summary>
	/// Reloads the player data and copies the saved level or blade count back into selectedItem. It
	/// then recomputes itemBairitu and the buy button, updates that item's menu button and redraws
	/// the stat panel.
	/// </summary>
	private void reflesh()
	{
		
		BasicParameter b=selectedItem;
		
			
		//PlayerParameters.myParamのパラメータを変更して、それをもとにStatusAnalizerを動かすための準備
		
		Server.Player p1=Server.Player.myPlayer();
		p1.reflesh(null);
		
		GameObject buy = GameObject.Find ("Buy");
		
		if(shopMode==SHOP_MODE_VMG)
		{
			((VMGParams)b).skilllevel=p1.json.vmgs[selectedItem.id];
			itemBairitu = ((VMGParams)b).skilllevel == 3 ? 1 : VMGParams.levelMult[((VMGParams)b).skilllevel];
			
			
			if(((VMGParams)b).skilllevel==0)
			{
				buy.GetComponent<UISprite>().spriteName="buy";
				buy.GetComponent<BoxCollider>().enabled=true;
			}
			else if(((VMGParams)b).skilllevel > 0 && ((VMGParams)b).skilllevel!= 3)
			{
				buy.GetComponent<UISprite>().spriteName="upgrade";
				buy.GetComponent<BoxCollider>().enabled=true;
			}
			else if(((VMGParams)b).skilllevel == 3)
			{
				buy.GetComponent<UISprite>().spriteName="upgrade_n";
				buy.GetComponent<BoxCollider>().enabled=false;
			}
		}
		else if (shopMode==SHOP_MODE_BLADE){
			((BladeParams)b).amount=p1.blades[b.id];
		}
		
		//左メニュー
		GameObject menu=LeftMenuObjects[selectedItem.id] as GameObject;
		// The button is looked up by item id, which matches its position because showList adds
		// buttons in datalist order.
		if(shopMode==SHOP_MODE_BLADE)
		{
			menu.GetComponent<LeftMenuButton>().Init().setQuantity(((BladeParams)b).amount);
		}
		else
		{
			menu.GetComponent<LeftMenuButton>().setLevel(b.skilllevel);
		}

		ParameterFields pf;

		if(shopMode == SHOP_MODE_VMG)
		{
			// Below level 3, the stats are compared against the allData entry for the same id.
			pf = (ParameterFields)VMGParams.allData()[selectedItem.id];
			if(((VMGParams)b).skilllevel != 3)
			{
				StatusAnalyzer.setParams( GameObject.Find("Params"), pf, true, selectedItem);
			}
			else
			{
				StatusAnalyzer.setParams( GameObject.Find("Params"), selectedItem, false, new ParameterFields());
			}
		}
		else
		{
			pf = (ParameterFields)BladeParams.allData()[selectedItem.id];
			StatusAnalyzer.setParams( GameObject.Find("Params"), selectedItem, false, new ParameterFields());
		}

		
	}



	//==========================================
	//開くと閉じる
	//==========================================
	public void onClickClose()
	{
		// Moves the panels 0.05 apart while fading them out, and brings the open button in.
		// onClickOpen reverses every step.
		float time =0.5f;
		Vector2 moveTo = new Vector2(0, 0.05f);
		ScreenUtil.moveUI(Upper_Body,moveTo,time,ScreenUtil.CURVEMODE_EASEIN,true,0,false,true);
		ScreenUtil.fadeUI(Upper_Body,time,0,1,0,true);
		
		ScreenUtil.moveUI(Under_Body,-moveTo,time,ScreenUtil.CURVEMODE_EASEIN,true,0,false,true);
		ScreenUtil.fadeUI(Under_Body,time,0,1,0,true);
		
		OpenBtn.SetActive(true);
		ScreenUtil.moveUI(OpenBtn,-moveTo,time,ScreenUtil.CURVEMODE_EASEOUT,false,0,true,true);
		ScreenUtil.fadeUI(OpenBtn,time,0,0,1,true);
	}
	public void onClickOpen()
	{
		float time =0.5f;
		Vector2 moveTo = new Vector2(0,-0.05f);

		Upper_Body.SetActive(true);
		Under_Body.SetActive(true);
		
		ScreenUtil.moveUI(Upper_Body,moveTo,time,ScreenUtil.CURVEMODE_EASEOUT,false,0,true,true);
		ScreenUtil.fadeUI(Upper_Body,time,0,0,1,true);
		
		ScreenUtil.moveUI(Under_Body,-moveTo,time,ScreenUtil.CURVEMODE_EASEOUT,false,0,true,true);
		ScreenUtil.fadeUI(Under_Body,time,0,0,1,true);
		
		ScreenUtil.moveUI(OpenBtn,-moveTo,time,ScreenUtil.CURVEMODE_EASEIN,true,0,false,true);
		ScreenUtil.fadeUI(OpenBtn,time,0,1,0,true);
		
	}
	//==========================================
	//開くと閉じる:END
	//==========================================

	private void onClickExit()
	{
		// ScreenUtil resources are released before the scene changes. ReturnScene starts as null,
		// so whoever opens the shop must set it.
		ScreenUtil.destroyAndReleaseAll();
		Application.LoadLevel(ReturnScene);
	}
}
