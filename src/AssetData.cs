using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An accessory item a player can own and wear: one per group at a time. Its model is the prefab
/// "Items/&lt;id&gt;", or "Items/&lt;id&gt;_&lt;character&gt;" for a model made for one character.
/// </summary>
public class AssetData
{
	public class Group
	{
		public string id;
		public string name;
	}

	/// <summary>
	/// The models of one item for each character; a character without its own gets the one
	/// for all (character -1).
	/// </summary>
	public class DataSet
	{
		public Dictionary<int, AssetData> byCharacter = new Dictionary<int, AssetData> ();

		public AssetData Get (int characterId)
		{
			return byCharacter.ContainsKey (characterId) ? byCharacter [characterId] : byCharacter [-1];
		}
	}

	public string id;
	public int character = -1;
	public string name;
	public string explain;
	public float rare;
	public Group group;
	public ParameterFields param;
	public string bone;
	public DataSet dataSet;

	/// <summary>
	/// Rare 90 and above shows as CHOU_GEKI, 70 and above as GEKI, as GatyaUIManager colours it.
	/// </summary>
	public RareType rareType {
		get {
			if (rare >= 90f) {
				return RareType.CHOU_GEKI;
			}
			return rare >= 70f ? RareType.GEKI : RareType.NORMAL;
		}
	}

	public string prehabName ()
	{
		return "Items/" + id + (character < 0 ? string.Empty : "_" + character);
	}

	/// <summary>
	/// Puts the item's model on the bone of that name under parent (or on parent itself), named
	/// by the item's id; blades held at the same place are hidden while it is worn.
	/// </summary>
	public void Set (GameObject model, Transform parent)
	{
		GameObject at = parent.gameObject.ChildrenRecursive ().Find (g => g.name == bone);
		Transform t = at == null ? parent : at.transform;
		model.name = id;
		model.transform.parent = t;
		model.transform.localPosition = Vector3.zero;
		model.transform.localRotation = Quaternion.identity;
		for (int i = 0; i < t.childCount; i++) {
			if (t.GetChild (i).name.StartsWith ("BLADE_")) {
				t.GetChild (i).gameObject.SetActive (false);
			}
		}
	}
}
