using UnityEngine;

/// <summary>
/// The rarity mark of the item just equipped on the status screen (prefab
/// "UIPrefabs/ItemRarity", its sprite named "rare_" + the rare type).
/// </summary>
public class ItemRarity : MonoBehaviour
{
	static ItemRarity instance;

	public static void Show (AssetData data)
	{
		if (instance == null) {
			instance = (Instantiate (Resources.Load ("UIPrefabs/ItemRarity")) as GameObject).GetComponent<ItemRarity> ();
		}
		instance.GetComponent<UISprite> ().spriteName = "rare_" + data.rareType;
	}

	public static void Dismiss ()
	{
		if (instance == null) {
			return;
		}
		Destroy (instance.gameObject);
		instance = null;
	}
}
