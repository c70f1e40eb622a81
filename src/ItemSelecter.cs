/*
 * Runs a paged picker for equippable accessories. Initialize fetches a shared asset list
 * asynchronously, Show creates a single panel from a prefab, and Start waits for the list before
 * drawing the group page. Every page turn rebuilds the rows from a template child, and the prev
 * and next buttons are set from listCount and the page offset now. Tapping a group opens its item
 * page. Tapping an item toggles it in the edited account's equipped ids, recomputes parameters,
 * updates the status analyzer, posts the new set to the server and swaps the item's model on the
 * player; Dismiss animates the panel out and destroys it 0.7 s later.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemSelecter : MonoBehaviour
{

	/// <summary>
	/// Single panel handle. Show returns early while it is set. Dismiss clears it before the
	/// delayed destroy, so a new panel can be shown right away.
	/// </summary>
	public static ItemSelecter instance;
	/// <summary>
	/// Shared list written by the fetch callback in Initialize. Null means the fetch has not
	/// finished, and Start polls for that.
	/// </summary>
	public static ListX<AssetData> list;
	NowLoading loading;
	/// <summary>
	/// Index of the first row on the current page. It moves in steps of item_num, and _showList
	/// clamps negative values to 0.
	/// </summary>
	int now = 0;
	/// <summary>
	/// Rows per page. Row i is placed item_offset * i below the template, so row 3 sits 0.3 lower
	/// in anchor units.
	/// </summary>
	int item_num = 7;
	float item_offset = 0.1f;
	public enum ListType
	{
		Group,
		Item
	}

	ListType type = ListType.Group;
	/// <summary>
	/// Group of the open item page. showItemList falls back to it when called with no argument, as
	/// Display does when paging.
	/// </summary>
	string nowGroup = null;
	int listCount;
	/// <summary>
	/// Blocks a second item toggle in Select while a model is still being loaded or removed.
	/// </summary>
	bool isItemChanging = false;

	public static void Initialize ()
	{
		// Cleared first so Start treats the list as not ready until this fetch's callback runs.
		list = null;
		ListX<string> itemIds = GuildAccount.Me.itemAll;
		AssetDownloader.Instance.FetchDatas (itemIds, delegate(ListX<AssetData> tmp) {
			list = tmp;
		});

	}

	public static void Show ()
	{
		if (instance != null) {
			return;
		}

		instance = (Instantiate (Resources.Load ("UIPrefabs/ItemSelecter")) as GameObject).GetComponent<ItemSelecter> ();
	}

	public static void Dismiss ()
	{
		if (instance == null) {
			return;
		}
		// The static field is cleared before the animation so a repeated Dismiss returns early.
		// The local copy keeps the object alive for the timed destroy.
		var temp_instance = instance;
		instance = null;

		ItemRarity.Dismiss ();
		StatusTab.SetAnalyzerEmpty (StatusTab.STATUS_ITEM, GameObject.Find ("StatusAnalyzer"));
		
		ScreenUtil.shakeUI (temp_instance.gameObject, 0.70f, 1f, 0f, 1f, false);
		// The destroy waits 0.7 s, which matches the shake duration above.
		SimpleTimer.setTimer (0.7f, () => {
				Destroy (temp_instance.gameObject);
		});
	}
	
	// Use this for initialization
	void Start ()
	{
		// Each new panel starts on the first page.
		now = 0;
		if (list != null) {
			showGroupList ();
			ScreenUtil.shakeUI (gameObject, 0.70f, 0f, 1f, 1f, false);
		} else {
			// Without data, the panel hides behind a loading view. The async loop repeats while
			// the delegate returns true, so it polls until list is set, then reveals the panel,
			// draws the groups and returns false to stop.
			loading = NowLoading.show (Resources.Load ("NowLoading") as GameObject);
			gameObject.SetActive (false);
			CyclicTimer.WhileAsync (
				delegate {
					if (list == null) {
						return true;
					}
					loading.end ();
					gameObject.SetActive (true);
					showGroupList ();
					ScreenUtil.shakeUI (gameObject, 0.70f, 0f, 1f, 1f, false);
					SimpleTimer.setTimer(1f, ()=>{
						updateButton();
					});
					return false;
				});
		}
	}

	void showItemList (string groupId = null)
	{
		groupId = groupId ?? nowGroup;
		nowGroup = groupId;
		type = ListType.Item;
		// The three lists passed on keep the same order, so index k of names, data and checks all
		// describe one asset.
		var f = list.Filter (a => a.group.id == groupId);
		_showList (f.Map (a => a.name), f.Map<object> (o => o), f.Map (o => StatusManager.manager.editting.itemEquipped.Contains (o.id)));
	}

	void showGroupList ()
	{
		type = ListType.Group;
		// Groups come from the items and are deduplicated by id, so a group appears only if it has
		// at least one item. Its check is set when any item in it is equipped.
		var f = list.Map (a => a.group).Unique (a => a.id);
		_showList (f.Map (l => l.name),
		           f.Map<object> (o => o),
		           f.Map (o => list.Find (i => i.group.id == o.id && StatusManager.manager.editting.itemEquipped.Contains (i.id)) != null));
	}

	void _showList (ListX<string> names, ListX<object> datas, ListX<bool> check)
	{
		// Clamping means Prev from the first page simply redraws the first page.
		now = Mathf.Max (now, 0);
		// item_0 is the row template. Other item children are destroyed and rows are cloned from
		// it. The template itself is destroyed at the end, and the first clone, also named item_0,
		// becomes the template for the next redraw.
		GameObject prefab = transform.FindChild ("item_0").gameObject;
		foreach (Transform itemTransform in transform) {
			if (itemTransform.gameObject.name.Contains ("item") && itemTransform != prefab.transform) {
				Destroy (itemTransform.gameObject);
			}
		}
		for (int i = 0; i < item_num; i++) {
			// Stops at the end of the data, so the last page can be short. For example, 10 entries
			// give pages of 7 and 3.
			if (i + now >= names.Count) {
				break;
			}
			GameObject obj = Instantiate (prefab) as GameObject;
			object asset = datas [i + now];
			string itemName = names [i + now];
			obj.GetComponent<UIAnchor> ().relativeOffset
				= new Vector2 (obj.GetComponent<UIAnchor> ().relativeOffset.x, 
				               obj.GetComponent<UIAnchor> ().relativeOffset.y - item_offset * i);
			obj.name = "item_" + i;
			obj.GetComponent<ItemComponent> ().data = asset;
			obj.transform.parent = transform;
			obj.transform.FindChild ("Label").gameObject.GetComponent<UILabel> ().text = itemName;
			obj.transform.FindChild ("Check").gameObject.SetActive (check [i + now]);
		}
		
		Destroy (prefab);
		// The full size is kept for the page checks in updateButton.
		listCount = names.Count;
		updateButton ();
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	public void Prev ()
	{
		// Paging shifts the offset and rebuilds the list for the current type. The buttons'
		// colliders keep the offset from stepping past either end.
		now -= item_num;
		Display ();
	}
	
	public void Next ()
	{
		now += item_num;
		Display ();
	}
	
	void Display ()
	{
		if (type == ListType.Item) {
			showItemList ();
		} else {
			showGroupList ();
		}
	}

	void updateButton ()
	{
		// Next is active only if rows remain past this page: with listCount 10, now 0 and item_num
		// 7, 10 > 7 is true. Prev is active only if a full step back stays at or above 0. An
		// inactive button loses its collider and fades to half alpha.
		var nextIsValid = listCount > now + item_num;
		var prevIsValid = 0 <= now - item_num;
		var prev = transform.FindChild ("prev").gameObject;
		var next = transform.FindChild ("next").gameObject;
		
		prev.GetComponent<BoxCollider> ().enabled = prevIsValid;
		ScreenUtil.fadeUI (prev, 0.5f, 0f, prev.GetComponent<UIWidget> ().alpha, prevIsValid ? 1f : 0.5f, true);
		
		next.GetComponent<BoxCollider> ().enabled = nextIsValid;
		ScreenUtil.fadeUI (next, 0.5f, 0f, next.GetComponent<UIWidget> ().alpha, nextIsValid ? 1f : 0.5f, true);
	}

	public void Select (object data)
	{
		// Item rows carry an AssetData. Any other data is handled as a group.
		if (data is AssetData) {
			//アイテム選択時
			if (isItemChanging) {
				return;
			}

			isItemChanging = true;

			//現在のステータスを退避
			ParameterFields p_param = new ParameterFields ();
			// Parameters before the change, kept as the base for the analyzer's difference
			// display.
			p_param.Set (PlayerParameters.myParam ().toArray ());

			//所持しているアイテム
			AssetData asset = (AssetData)data;

			//装備しているアイテムの取得、同グループ以外のもの
			ListX<string> prev_item = StatusManager.manager.editting.itemEquipped;
			Debug.Log ("before item : " + prev_item);
			// Keeps only equipped items from other groups, so each group has at most one equipped
			// item. The tapped item is appended only if it was not equipped already, so a second
			// tap unequips it.
			ListX<AssetData> changed = list.Filter (a => a.group.id != asset.group.id && prev_item.Contains (a.id));
			
			//すでに選択されているアイテム かどうか
			bool isAdding = !prev_item.Contains (asset.id);
			if (isAdding) {
				changed = changed.Append (asset);
				ItemRarity.Show (asset);
			} else {
				ItemRarity.Dismiss ();
			}

			ListX<string> changedIds = changed.Map<string> (o => o.id);
			//アイテム装備
			PlayerParameters.SaveMyItemEffects (changed);
			StatusManager.manager.param = PlayerParameters.myParam ();
			
			//ステータスアナライザに表示を装着時と装着後に修正する
			if (isAdding) {
				// When adding, totals are compared with the snapshot and the item's own parameters
				// are shown. When removing, totals are shown without comparison.
				StatusTab.SetParamsToAnalyzer (StatusTab.STATUS_SUM, GameObject.Find ("StatusAnalyzer"), PlayerParameters.myParam (), true, p_param);
				StatusTab.SetParamsToAnalyzer (StatusTab.STATUS_ITEM, GameObject.Find ("StatusAnalyzer"), asset.param, false, null);
			} else {
				StatusTab.SetParamsToAnalyzer (StatusTab.STATUS_SUM, GameObject.Find ("StatusAnalyzer"), PlayerParameters.myParam (), false, null);
			}
			
			
			Debug.Log ("after item : " + changedIds);
			//データ保存
			StatusManager.manager.editting.itemEquipped = changedIds;
            {
                var client = GuildConnecter.client;
                // Posts the equipped ids as a JSON array to this player's items path. On success
                // the account is refreshed; no failure callback is given.
                var path = "/users/items/" + GuildAccount.PlayerId;
                var param = new Dictionary<string, string>();
                param.Add("userId", GuildAccount.PlayerId);
                param.Add("equipped", new KSParser.PSArray(changedIds).ToJsonString());
                client.PostWithAuth(path, param, delegate
                {
                    Debug.Log("[ItemSelecter] update succeeded.");
                    GuildAccount.RefleshMe();
                }, null);
            }
			
			if (isAdding) {
				//装着処理 変更が発生したらすぐに行われるように
				(prev_item - changedIds).ForEach (s => {
					StatusManager.manager.player
						.ChildrenRecursive ()
						.Filter (g => g.name == s)
						.ForEach (g => {
						g.transform.parent.gameObject.Children ()
							.Filter (bl => bl.name.StartsWith ("BLADE_"))
								.ForEach (gb => gb.SetActive (true));
						Destroy (g);
					});
				});
				
				loading = NowLoading.show (Resources.Load ("NowLoading") as GameObject);
				// Loads the new item for the current character under the player. The callback ends
				// the loading view, releases the guard, redraws the page so its checks are
				// current, and attaches the model.
				AssetDownloader.Instance.Instantiate (asset.id,
		                                      StatusManager.manager.param.character.id,
		                                      StatusManager.manager.player.transform,
		                                      (a, h) => {
						loading.end ();
						isItemChanging = false;
						showItemList (nowGroup);
						a.Set(h, StatusManager.manager.player.transform);
				});
			} else {
				//退避処理
				StatusManager.manager.player
					.ChildrenRecursive ()
						.Filter (g => g.name == asset.id)
						.ForEach (g => {
					g.transform.parent.gameObject.Children ()
							.Filter (bl => bl.name.StartsWith ("BLADE_"))
								.ForEach (gb => gb.SetActive (true));
					Destroy (g);
				});
				isItemChanging = false;
				showItemList (nowGroup);
			}
		} else {
			//カテゴリ選択時
			now = 0;
			// Opening a group always starts at its first page.
			showItemList (((AssetData.Group)data).id);
		}
	}

	public void Back ()
	{
		// Resets the analyzer totals without comparison. From an item page it goes back to the
		// groups; from the group page it closes the panel.
		StatusTab.SetParamsToAnalyzer (StatusTab.STATUS_SUM, GameObject.Find ("StatusAnalyzer"), PlayerParameters.myParam (), false, null);
		if (type == ListType.Item) {
			now = 0;
			showGroupList ();
		} else {
			Dismiss ();
		}
	}
}
