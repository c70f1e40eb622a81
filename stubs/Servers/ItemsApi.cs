// Stand-in for the items server of the outdoor field (DroppedItemManager), KSParser JSON:
// /getItemList the items; /getLevelList per level band the items found there and their chances in percent;
// /getTitanItemList per titan type (MMOTitan.prefabType 1-5) and titan level (level band / 4) what it drops.
// The chances come from the stored items: a level band's items share dropPercent evenly; a titan drops the items of
// its level and below with titanDropPercent shared the same way.
using System.Collections.Generic;
using System.Linq;

public class ItemsApi
{
	public const int LEVEL_BANDS = 16;
	public const int TITAN_TYPES = 5;
	public float dropPercent = 60;
	public float titanDropPercent = 100;
	public List<ItemRecord> items = new List<ItemRecord> {
		new ItemRecord { id = 1, name = "薬草", englishName = "Herb", coinValue = 10, minLevel = 0 },
		new ItemRecord { id = 2, name = "木の実", englishName = "Nut", coinValue = 20, minLevel = 0 },
		new ItemRecord { id = 3, name = "鉄鉱石", englishName = "Iron Ore", coinValue = 50, minLevel = 4 },
		new ItemRecord { id = 4, name = "巨人の骨", englishName = "Titan Bone", coinValue = 120, minLevel = 8 },
		new ItemRecord { id = 5, name = "結晶", englishName = "Crystal", coinValue = 300, minLevel = 12 }
	};

	public string Handle(Call call)
	{
		if (call.path == "/getItemList") {
			return Json.Write(items.Select(i => new { i.id, i.name, i.englishName, i.coinValue }).ToList());
		}
		if (call.path == "/getLevelList") {
			return Json.Write(Enumerable.Range(0, LEVEL_BANDS).Select(level => {
				List<ItemRecord> found = items.Where(i => i.minLevel <= level).ToList();
				return new { level, itemId = found.Select(i => i.id).ToList(), itemRatio = found.Select(i => dropPercent / found.Count).ToList() };
			}).ToList());
		}
		if (call.path == "/getTitanItemList") {
			var list = new List<object>();
			for (int titanId = 1; titanId <= TITAN_TYPES; titanId++) {
				for (int level = 0; level < LEVEL_BANDS / 4; level++) {
					List<ItemRecord> found = items.Where(i => i.minLevel / 4 <= level).ToList();
					list.Add(new { titanId, level, itemInLevelList = found.Select(i => new { i.id, probability = titanDropPercent / found.Count }).ToList() });
				}
			}
			return Json.Write(list);
		}
		return call.refuse(404, "not found");
	}
}
