/*
 * Item record with id, names and coin value, filled from the server item list. Instantiate spawns
 * its prefab 16 units above the ground height at a position. TestData and TestList build
 * placeholder entries.
 */
using UnityEngine;

public class DroppedItemData {
	public int id { get; set; }
	public string name { get; set; }
	public string englishName { get; set; }
	public int coinValue { get; set; }
	public DroppedItemData () {

	}

	public DroppedItem Instantiate (Vector3 position) {
		var mesh = MapManager.manager.GetMeshPosition(position);
		
		var item = (GameObject) UnityEngine.Object.Instantiate ((Resources.Load("Outdoor/DroppedItem") as GameObject), mesh + Vector3.up * 16f, Quaternion.identity);
		DroppedItem tmp = item.GetComponent<DroppedItem>();
		// Linking the record lets collection hand this same object to the manager.
		tmp.data = this;
		return item.GetComponent<DroppedItem>();
	}

	public static DroppedItemData TestData () {
		return new DroppedItemData {
			id = 12345,
			name = "テストの実",
			englishName = "Test Fruit",
			coinValue = 100

		};
	}

	public static ListX<DroppedItemData> TestList () {
		return 1.To(10).Map(i => TestData());
	}
}
