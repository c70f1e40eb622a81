using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Gives the accessory items' data and models by item id. The data is the text resource
/// "asset_data", one model a line: id, character (-1 for all), group id, group name, name, rare,
/// bone, the eleven stats split by " ", explanation.
/// </summary>
public class AssetDownloader
{
	static AssetDownloader instance;
	Dictionary<string, AssetData.DataSet> dataSets;

	public static AssetDownloader Instance {
		get {
			if (instance == null) {
				instance = new AssetDownloader ();
			}
			return instance;
		}
	}

	AssetDownloader ()
	{
		dataSets = new Dictionary<string, AssetData.DataSet> ();
		Dictionary<string, AssetData.Group> groups = new Dictionary<string, AssetData.Group> ();
		foreach (string line in ScreenUtil.arrayWithRemovingEmpty (ScreenUtil.sepalateByEnter (ScreenUtil.loadText ("asset_data")))) {
			string[] f = line.Split (",".ToCharArray ());
			AssetData a = new AssetData ();
			a.id = f [0];
			a.character = int.Parse (f [1]);
			if (!groups.ContainsKey (f [2])) {
				groups [f [2]] = new AssetData.Group{id = f [2], name = f [3]};
			}
			a.group = groups [f [2]];
			a.name = f [4];
			a.rare = float.Parse (f [5]);
			a.bone = f [6];
			a.param = new ParameterFields ();
			a.param.Set (Array.ConvertAll (f [7].Split (" ".ToCharArray ()), float.Parse));
			a.explain = f [8];
			if (!dataSets.ContainsKey (a.id)) {
				dataSets [a.id] = new AssetData.DataSet ();
			}
			a.dataSet = dataSets [a.id];
			a.dataSet.byCharacter [a.character] = a;
		}
	}

	/// <summary>
	/// The data of the items the player owns, as worn by any character; ids with no data are
	/// left out.
	/// </summary>
	public void FetchDatas (ListX<string> ids, Action<ListX<AssetData>> callback)
	{
		ListX<string> known = ids.Filter (id => dataSets.ContainsKey (id));
		if (known.Count != ids.Count) {
			Debug.LogWarning ("[AssetDownloader] no data for some of " + string.Join (",", ids.ToArray ()));
		}
		callback (known.Map (id => dataSets [id].Get (-1)));
	}

	public void Instantiate (string id, int characterId, Transform parent, Action<AssetData, GameObject> callback)
	{
		AssetData data = dataSets [id].Get (characterId);
		GameObject model = (GameObject)UnityEngine.Object.Instantiate (Resources.Load (data.prehabName ()));
		data.Set (model, parent);
		callback (data, model);
	}

	public void Instantiates (ListX<string> ids, int characterId, Transform parent, Action<ListX<Tuple<AssetData, GameObject>>> callback)
	{
		ListX<Tuple<AssetData, GameObject>> list = new ListX<Tuple<AssetData, GameObject>> ();
		ids.Filter (id => dataSets.ContainsKey (id)).ForEach (id => Instantiate (id, characterId, parent, (data, model) => list.Add (new Tuple<AssetData, GameObject> (data, model))));
		callback (list);
	}
}
