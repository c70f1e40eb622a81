/*
 * Shared data for characters, VMG and blades. Setting level or skilllevel loads stats from
 * ParameterData.paramsFor into Set, so type and id must be set first. Subclasses supply the full
 * list through allDataIn, which feeds the weighted random pick and rareTotal. State is saved as
 * "id,level,skilllevel,amount" through SecurePrefs and read back by loadWithString.
 */
using UnityEngine;
using System.Collections;

public abstract class BasicParameter : ParameterFields
{
	public static int PARAM_TYPE_CHARA = 0;
	public static int PARAM_TYPE_VMG = 1;
	public static int PARAM_TYPE_BLADE = 2;

	public static int ITEM_NUM_MAX = 50;

	public int id;
	int _level, _skilllevel;
	public int amount;
	public int type;
	public string name;
	public string explaination;
	public int coin;
	public int gold;
	public int star;
	public string hiragana;

	public BasicParameter ()
	{
		amount = 0;
	}

	/// <summary>
	/// アイテム
	/// </summary>
	public int[] items = new int[16];

	/// <summary>
	/// 出現率
	/// </summary>
	public float rare = 1;

	public float rareTotal{
		get{
			ArrayList children = allDataIn ();
			float total = 0;
			for (int i = 0; i < children.Count; i++) {
				total += ((BasicParameter)children [i]).rare;
			}
			return total;
		}
	}

	/// <summary>
	/// 等級（武器の場合は？）
	/// </summary>
	public int skilllevel{
		set{
			_skilllevel = value;

			//キャラ以外の場合はここで計算
			if (type != PARAM_TYPE_CHARA) {
				// For non-character types the stats index is the skill level minus one, floored at
				// zero, so skilllevel 0 and 1 both read index 0.
				Set (ParameterData.paramsFor (type, id, Mathf.Max (value-1, 0)).toArray ());
			}

			if (type == PARAM_TYPE_BLADE) {
				// Blade ids index a seven-entry table here, so a blade id must be 0 to 6.
				bladeDurability = new int[]{11,14,21,29,42,33,52}[id];
			}
		}
		get{ return _skilllevel; }
	} 

	/// <summary>
	/// キャラの場合レベルで取得
	/// </summary>
	public int level{
		set{
			_level = value;
			//キャラの場合はレベルが引数
			if (type == PARAM_TYPE_CHARA) {
				// Character stats take the level scaled by float division: level 1 gives 0 and
				// MAX_LEVEL gives 1.
				Set (ParameterData.paramsFor (type, id, Mathf.Max ((_level-1)/((float)PlayerParameters.MAX_LEVEL-1), 0)).toArray ());
			}
		}
		get{ return _level;}
	}

	/// <summary>
	/// Weighted pick by rare: scale the weight total by Random.value, then subtract weights until
	/// the rest is at most zero. Weights 60 and 40 with a value of 0.7 give n = 70, then 10, then
	/// -30, so the second entry is chosen. It tries up to 100 times and otherwise returns null.
	/// </summary>
	public BasicParameter random(){
		var params_ = allDataIn ();
		for (int c = 0; c < 100; ++c) {
			float n = 0;
			for (int i = 0; i < params_.Count; i++) {
				n += ((BasicParameter)params_ [i]).rare;
			}
			n *= Random.value;
			for (int i = 0; i < params_.Count; i++) {
				n -= ((BasicParameter)params_ [i]).rare;
				if (n <= 0) {
					return (BasicParameter)params_ [i];
				}
			}
			Debug.Log ("error has occured. one more");
		}
		return null;
	}

	abstract protected ArrayList allDataIn ();

	public abstract string prehabName ();

	/// <summary>
	/// The leading id field is skipped. Level is parsed before skilllevel, and each setter uses
	/// this object's current type and id.
	/// </summary>
	public BasicParameter loadWithString(string str){
		if (str == null)
			return this;
		if (str.Equals(string.Empty))
			return this;

		string[] strs = str.Split (",".ToCharArray ());
		level = int.Parse (strs [1]);
		skilllevel = int.Parse (strs [2]);
		amount = int.Parse (strs [3]);

		return this;
	}

	public void save(){
		// The key joins prehabName and id, for example DATA_BLADE_STD-16_0 for the first blade.
		SecurePrefs.SetString ("DATA_" + prehabName () + "_" + id, toString ());
	}

	public string toString(){
		string str = string.Empty;
		str += id + ",";
		str += level + ",";
		str += skilllevel + ",";
		str += amount;
		return str;
	}

	abstract public void saveAsMe ();

	public void setItems(params int[] p){
		items = new ItemParameter.ItemList (p).list;
	}

}
