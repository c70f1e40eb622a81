/*
 * Drop table for one titan type and level, built from a parsed record of id and probability pairs.
 * Instantiate rolls one weighted drop and spawns the matching item.
 */
using System;
using UnityEngine;

public class TitanItemData {
	public int titanId;
	public int level;
	public ListX<Tuple<int,float>> itemList;

	public TitanItemData (KSParser.PSValue tmp) {
		titanId = tmp.Get("titanId").ToInt();
		level = tmp.Get("level").ToInt();

		//int,idです。
		itemList = tmp.Get("itemInLevelList").ToArray().Map(i => new Tuple<int, float>(i.Get ("id").ToInt(), i.Get ("probability").ToFloat()));
	}

	public void Instantiate (ListX<DroppedItemData> itemlist, Vector3 position) {
		//ガチャ
		float rand = UnityEngine.Random.value * 100;
		float now = 0;
		var gachaResult = itemList.Find(i => {
			if (now <= rand && rand < now + i.Item2) {
				return true;
			} else {
				now += i.Item2;
				return false;
			}
		});
		//null : そんな奴いないよ
		if(gachaResult == null) return;
		
		DroppedItemData item = itemlist.Find(item1 => item1.id == gachaResult.Item1);
		//null : とうとう見つからないぃ
		if (item != null) {
			item.Instantiate (position);
		} else {
			Debug.LogError("[DroppedItemManager] Instantiate(Titan) [itemId:" + gachaResult.Item1 + "] is not found in list.");
		}
	}
}
