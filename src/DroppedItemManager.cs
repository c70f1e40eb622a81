/*
 * Downloads three lists in order into static fields: level drop tables, item records and per-titan
 * drop tables. Weighted drops are then rolled from these lists. Any request error logs, calls
 * failed and stops, so callback runs only after all three are stored. The Instantiate overloads
 * need that callback to have run first.
 */
using System;
using System.Collections;
using UnityEngine;

public class DroppedItemManager : MonoBehaviour {
	private const string API_URL_MAP = "http://items.game-server.example/getLevelList";
	private const string API_URL_LIST = "http://items.game-server.example/getItemList";
	private const string API_URL_TITAN = "http://items.game-server.example/getTitanItemList";

	private static ListX<DroppedItemMap> Map;
	private static ListX<DroppedItemData> List;
	private static ListX<TitanItemData> TitanList;

	public DroppedItemManager () {
		
	}	

	/// <summary>
	/// Drop table for one level, pairing item ids with percent weights by position.
	/// </summary>
	private class DroppedItemMap {
		public int level { get; set; }
		public ListX<int> itemId { get; set; }
		public ListX<float> itemRatio { get; set; }

		public DroppedItem Instantiate (ListX<DroppedItemData> itemlist, Vector3 position) {

			//ガチャ
			float rand = UnityEngine.Random.value * 100;
			float now = 0;
			var gachaResult = TupleUtility.Zip(itemId, itemRatio).Find(tup => {
				if (now <= rand && rand < now + tup.Item2) {
					return true;
				} else {
					now += tup.Item2;
					return false;
				}
			});
			//null : そんな奴いないよ
			if(gachaResult == null) return null;

			// Maps the winning id to its item record; an unknown id gives null.
			DroppedItemData item = itemlist.Find(item1 => item1.id == gachaResult.Item1);
			//null : とうとう見つからないぃ
			if (item != null) {
				return item.Instantiate (position);
			}
			return null;
		}

		public static DroppedItemMap TestData (int level) {
			return new DroppedItemMap {
				level = level,
				itemId = new ListX<int> {DroppedItemData.TestData().id},
				itemRatio = new ListX<float> {0.5f}
			};
		}
		public static ListX<DroppedItemMap> TestList () {
			return ListX<int>.FromTo(1, 20).Map(i => TestData(i));
		}

	}

	//インスタンスのマネージャ的な役割
	public static void Load (Action callback, Action failed) {
		//勘弁してください
		GameObject o = new GameObject ();
		o.name = "DroppedItemMap";
		// A coroutine needs a MonoBehaviour to run on, so the component is added to a new
		// GameObject.
		DroppedItemManager map = o.AddComponent<DroppedItemManager>();
		map.StartCoroutine(map._Load(callback,failed));
	}

	IEnumerator _Load (Action callback,Action failed) {
		WWW www = new WWW(API_URL_MAP);
		yield return www;
		if(www.error != null) {
			Debug.LogError("[DroppedItemManager] Failed To Load WWW :" + www.error.ToString());
			failed();
			yield break;
		}
		Map = KSParser.Parse(www.text).ToArray<DroppedItemManager.DroppedItemMap>();

		WWW www1 = new WWW(API_URL_LIST);
		yield return www1;
		if(www1.error != null) {
			Debug.LogError("[DroppedItemManager] Failed To Load WWW :" + www1.error.ToString());
			failed();
			yield break;
		}
		List = KSParser.Parse(www1.text).ToArray<DroppedItemData>();

		WWW www2 = new WWW(API_URL_TITAN);
		yield return www2;
		if(www2.error != null) {
			Debug.LogError("[DroppedItemManager] Failed To Load WWW :" + www2.error.ToString());
			failed();
			yield break;
		}
		TitanList = KSParser.Parse(www2.text).ToArray().Map(a => {
			return new TitanItemData(a);
		});


		Debug.Log("[DroppedItemManager] List :"+List.Map(item => item.name).Join(","));
		callback();
	}

	public static void Instantiate (MMOTitan titanData, Vector3 position) {
		int type = titanData.prefabType;
		// Integer division groups level bands in fours, so levelBand 9 gives level 2.
		int level = titanData.levelBand / 4;

		var item = TitanList.Find(item1 => item1.titanId == type && item1.level == level);

		if (item != null) {
			item.Instantiate(List,position);
		} else {
			Debug.LogError("[DroppedItemManager] Instantiate(Titan) [type:" + type + " levelBand:" + level + "] is Null.");
		}
	}

	public static DroppedItem Instantiate (int level, Vector3 position) {
		return Map.Find(map => map.level == level).Instantiate (List, position);
	}
}
