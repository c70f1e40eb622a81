/*
 * Builds a dialog that shows sixteen item kinds in two rows of eight, with how many are needed or
 * offered and, in owning modes, how many the player holds. show cleans and saves the player's item
 * list, marks shortfalls red and chooses the prompt for the mode. It then wires the close and OK
 * buttons and calls Set to lay out the grid. OK asks for confirmation and then fires
 * boughtDelegate. In show-only mode, or when something is short, OK closes the dialog like the
 * close button. In show-only mode, clicking one of the first eleven items highlights it and shows
 * its name and description.
 */
using UnityEngine;
using System.Collections;
using System;

public class itemDialog : MonoBehaviour {

	/// <summary>
	/// Indexed by item kind; show and Set read ItemListMax entries from it.
	/// </summary>
	int[] itemNumList; //持ってるやつ
	bool[] itemRedBoolList; //あかるくする
	int itemType;
	bool canNotBuy;

	public GameObject itemPrehab;
	public GameObject numberPrehab;

	public delegate void OnBoughtDelegate();
	public OnBoughtDelegate boughtDelegate;

	public delegate void OnClosedDelegate();
	public OnClosedDelegate closedDelegate;

	public GameObject askDialogPrehab;

	/// <summary>
	/// Mode values passed as itemType to show.
	/// </summary>
	public static int ITEM_TYPE_MAKE_ITEM = 0;
	public static int ITEM_TYPE_ENHANCE_ITEM = 1;
	public static int ITEM_TYPE_ENHANCE_CHARA = 2;
	public static int ITEM_TYPE_SHOW_ITEM = 3;

	static float MARGIN_SIDE = 0.03f;
	static float MARGIN_TOP = 0.17f;

	/// <summary>
	/// Rows wrap after ItemListMax / 2 items, so the layout assumes an even count.
	/// </summary>
	public static int ItemListMax = 16;

	public static GameObject show(GameObject itemDialogPrehab, int[] itemNumList, int itemType, OnBoughtDelegate boughtDel, OnClosedDelegate closedDel){

		GameObject dialog = (GameObject)Instantiate (itemDialogPrehab);
		itemDialog i = dialog.GetComponent<itemDialog>();
		i.itemNumList = itemNumList;
		i.itemRedBoolList = new bool[ItemListMax];
		i.itemType = itemType;
		i.boughtDelegate = boughtDel;
		i.closedDelegate = closedDel;
		bool canNotBuy = false;

		Server.Player p = Server.Player.myPlayer ();
		// The saved item list goes through ItemParameter.ItemList and is saved again before the
		// comparison below.
		p.items = new ItemParameter.ItemList (p.items).removeMisusElement ().list;
		p.saveAsMe ();
	
		for (int n = 0; n < ItemListMax; n++) {

			//それぞれ足りなかったらあかるくする
			if(itemType == ITEM_TYPE_SHOW_ITEM){
				i.itemRedBoolList[n] = false;
			}else{
				// Example: needing 3 of item 2 while owning 1 marks it red and makes the whole
				// dialog unable to buy.
				i.itemRedBoolList[n] = itemNumList[n] > p.items[n];
			}

			// One red item is enough to set canNotBuy.
			canNotBuy = canNotBuy || i.itemRedBoolList[n];

		}

		if (itemType == ITEM_TYPE_MAKE_ITEM) {
			ScreenUtil.setMultipleLine (GameObject.Find ("i_texts"), canNotBuy ? LanguageManager.getString (160) : LanguageManager.getString (161), 17); 
		} else if(itemType == ITEM_TYPE_ENHANCE_ITEM) {
			ScreenUtil.setMultipleLine (GameObject.Find ("i_texts"), canNotBuy ? LanguageManager.getString (162) : LanguageManager.getString (163), 17); 
		} else if(itemType == ITEM_TYPE_SHOW_ITEM) {
			ScreenUtil.setMultipleLine (GameObject.Find ("i_texts"), LanguageManager.getString (164), 17);
		} else if(itemType == ITEM_TYPE_ENHANCE_CHARA) {
			ScreenUtil.setMultipleLine (GameObject.Find ("i_texts"), canNotBuy ? LanguageManager.getString (165) : LanguageManager.getString (166), 17);		
		}

		i.canNotBuy = canNotBuy;

		EventDelegate.Add (Player.findObject (dialog.transform, "close").GetComponent<UIButton> ().onClick, new EventDelegate.Callback(i.closeBtn));

		EventDelegate.Add (Player.findObject (dialog.transform, "button").GetComponent<UIButton> ().onClick, new EventDelegate.Callback(i.OKbtn));

		i.Set ();

		return dialog;
	}
	
	public void OKbtn(){

		// Buying needs a confirmation dialog placed beside this one; onBought is its callback.
		if (itemType != ITEM_TYPE_SHOW_ITEM && !canNotBuy) {
			SimpleDialog.showDialog (askDialogPrehab, LanguageManager.getString (167), new SimpleDialog.DialogDelegate (onBought), null).transform.parent = transform.parent;
		} else {
			
			if(closedDelegate != null){
				closedDelegate();
			}
			
			Destroy (gameObject);
		}

	}

	void onBought(){
		
		// Unity defers Destroy to the end of the frame, so boughtDelegate still runs with this
		// object intact.
		Destroy (gameObject);
		if(boughtDelegate!=null){
			boughtDelegate ();
		}
		
	}

	public void closeBtn(){

		if(closedDelegate != null){
			closedDelegate();
		}

		Destroy (gameObject);

	}

	void Set(){

		Player.findObject (transform, "i_title").GetComponent<UILabel> ().text = LanguageManager.getString(235);

		int x = 0, y = 0;
		// Example: a relative width of 0.8 gives (0.8 − 0.06) / 8 = 0.0925 per cell, eight cells
		// across.
		float itemSizeX = (GetComponent<UIStretch> ().relativeSize.x - MARGIN_SIDE * 2f) / 8f;

		bool isMyItem = !(itemType == ITEM_TYPE_SHOW_ITEM);

		for (int i = 0; i < ItemListMax; i++) {
			
			//itemSpirit prepare
			GameObject itemS = (GameObject)Instantiate (itemPrehab);
			itemS.transform.parent = transform;
			itemS.name = "i_item_" + i;

			itemS.GetComponent<UISprite> ().spriteName = "ore_" + i;
			itemS.GetComponent<UIButton> ().normalSprite = "ore_" + i;
			// Each item is 1.75 cells tall, which is also the row pitch used for the y offsets.
			itemS.GetComponent<UIStretch> ().relativeSize = new Vector2 (itemSizeX, 1.75f * itemSizeX);
			ScreenUtil.sizeAdjust (itemS);
			// The x offset starts at the dialog's left edge (half its width left of centre), plus
			// the side margin and one cell per column.
			itemS.GetComponent<UIAnchor> ().relativeOffset = new Vector2 (MARGIN_SIDE + itemSizeX * x - GetComponent<UIStretch> ().relativeSize.x / 2f
			                                                              , -MARGIN_TOP + GetComponent<UIStretch> ().relativeSize.y / 2f - itemS.GetComponent<UIStretch> ().relativeSize.y * y);

			// A zero count dims the item and shows no number.
			if (itemNumList[i] == 0) {

				itemS.GetComponent<UISprite> ().alpha = 0.5f;

			} else {

				GameObject longNum = (GameObject)Instantiate (numberPrehab);
				longNum.transform.parent = transform;
				longNum.name = "i_num_"+i;
				// Owning modes show the bare number; show-only mode adds an "x" prefix.
				longNum.GetComponent<UILabel> ().text = (isMyItem ? string.Empty : "x") + itemNumList [i];

				longNum.GetComponent<UILabel> ().color = itemRedBoolList[i] ? Color.red : Color.white;

				longNum.GetComponent<UIStretch> ().relativeSize = new Vector2 (itemSizeX, 0.7f * itemSizeX);
				ScreenUtil.sizeAdjust (longNum);
				longNum.GetComponent<UIAnchor> ().relativeOffset = new Vector2 (MARGIN_SIDE * 0.9f + itemSizeX * (x+1) - GetComponent<UIStretch> ().relativeSize.x / 2f
				                                                               , -MARGIN_TOP * 1.05f + GetComponent<UIStretch> ().relativeSize.y / 2f - itemS.GetComponent<UIStretch> ().relativeSize.y * y);
				if (isMyItem) {
					GameObject longNumName = (GameObject)Instantiate (numberPrehab);
					longNumName.transform.parent = transform;
					longNumName.name = "i_name_"+i;
						longNumName.GetComponent<UILabel> ().text = LanguageManager.getString(168);


					longNumName.GetComponent<UILabel> ().color = itemRedBoolList[i] ? Color.red : Color.white;

						longNumName.GetComponent<UIStretch> ().relativeSize = new Vector2 (itemSizeX, 0.35f * itemSizeX);
					ScreenUtil.sizeAdjust (longNumName);
					longNumName.GetComponent<UIAnchor> ().relativeOffset = longNum.GetComponent<UIAnchor> ().relativeOffset + new Vector2 (-itemSizeX * 0.5f , -0.35f * itemSizeX);
				}

			}

			//自分の数表示
			if (isMyItem) {

				// Only the first eleven kinds get an owned-count label.
				if(i < 11){

					GameObject longMyNum = (GameObject)Instantiate (numberPrehab);
					longMyNum.transform.parent = transform;
					longMyNum.name = "i_my_num_"+i;

					longMyNum.GetComponent<UILabel> ().text = string.Empty + Server.Player.myPlayer ().items [i];
					
					longMyNum.GetComponent<UIStretch> ().relativeSize = new Vector2 (itemSizeX, 0.54f * itemSizeX);
					ScreenUtil.sizeAdjust (longMyNum);
					longMyNum.GetComponent<UIAnchor> ().relativeOffset = new Vector2 (MARGIN_SIDE * 0.8f + itemSizeX * (x+1) - GetComponent<UIStretch> ().relativeSize.x / 2f
					                                                                  , -MARGIN_TOP - 1.05f * itemSizeX + GetComponent<UIStretch> ().relativeSize.y / 2f - itemS.GetComponent<UIStretch> ().relativeSize.y * y);

					GameObject longNumName = (GameObject)Instantiate (numberPrehab);
					longNumName.transform.parent = transform;
					longNumName.name = "i_name_"+i;

					longNumName.GetComponent<UILabel> ().text = LanguageManager.getString(169);

					longNumName.GetComponent<UIStretch> ().relativeSize = new Vector2 (itemSizeX, 0.35f * itemSizeX);
					ScreenUtil.sizeAdjust (longNumName);
					longNumName.GetComponent<UIAnchor> ().relativeOffset = longMyNum.GetComponent<UIAnchor> ().relativeOffset + new Vector2 (-itemSizeX * 0.5f , -0.19f * itemSizeX);

				}

				// No item is clickable in owning modes. In show-only mode kinds 11 to 15 are not
				// clickable either, so only 0 to 10 reach onClickItem.
				Destroy(itemS.GetComponent<BoxCollider>());
				Destroy(itemS.GetComponent<UIButton>());

			} else if(i > 10){

				Destroy(itemS.GetComponent<BoxCollider>());
				Destroy(itemS.GetComponent<UIButton>());

			} else {

				//ボタン処理
				EventDelegate.Add (itemS.GetComponent<UIButton> ().onClick, new EventDelegate.Callback (itemS.GetComponent<itemComponent> ().onClickItem));
				itemS.GetComponent<itemComponent> ().parent = this;

			}
			
			x++;
			// Wraps after eight items, so index 9 sits at column 1 of row 1.
			if (x == ItemListMax / 2) {
				
				x = 0;
				y++;
				
			}
			
		}
		
	}
	
	//押したブロックを表示する
	public void onClickItem(int index)
	{
		
		foreach (GameObject g in ScreenUtil.getChildren(gameObject, new ArrayList()))
		{
			
			// Only item sprites match this prefix; the "i_num_", "i_name_" and "i_my_num_" labels
			// are left unchanged.
			if(g.name.StartsWith("i_item_")){
				
				if (int.Parse(g.name.Replace("i_item_", string.Empty)) == index) {

					// Items whose UIButton was destroyed in Set skip the button tint and only get
					// the widget colour.
					if(g.GetComponent<UIButton>() != null){

						g.GetComponent<UIButton>().defaultColor = new Color(1,1,1,1);
						
					}

					// The chosen item gets full opacity and every other item half, so exactly one
					// stands out.
					g.GetComponent<UIWidget>().color = new Color(1,1,1,1);

				} else {

					if(g.GetComponent<UIButton>() != null){
						
						g.GetComponent<UIButton>().defaultColor = new Color(1,1,1,0.5f);
						
					}

					g.GetComponent<UIWidget>().color = new Color(1,1,1,0.5f);

				}
				
			}
			
		}

		// The item's name and explanation text come from an ItemParameter built from the index.
		ItemParameter p = new ItemParameter (index);

		ScreenUtil.setMultipleLine (GameObject.Find ("i_texts"), p.name + "\n" + p.explain, 17);

	}
	
}
