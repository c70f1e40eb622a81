using UnityEngine;
using System.Collections;

/// <summary>
/// Character catalogue, read from the text resource "character_data": one character a line, its
/// position being its id. Fields, split by ",": name, hiragana, star, rare, skill name, awake time
/// per skill level, awake life per skill level, skill exp per skill level, items for each skill up
/// (levels split by "/", items as "id:count" split by " "), awake colour "r g b", aura colour
/// "r g b", explanation.
/// </summary>
public class CharacterParams : BasicParameter
{
	public string skillname;
	public float[] awakeTime;
	public float[] awakeLife;
	public int[] skillexp_lv;
	public int[][] SkillUpItems;
	public Color awakeColor;
	public Color awakeAuraColor;

	public CharacterParams ()
	{
		type = PARAM_TYPE_CHARA;
	}

	public override void saveAsMe ()
	{
		SecurePrefs.SetInt ("CHARA_ID", id);
	}

	/// <summary>
	/// With no stored id, character 0 is used.
	/// </summary>
	public static CharacterParams myChara ()
	{
		return dataWithId (SecurePrefs.GetInt ("CHARA_ID", 0));
	}

	public override string prehabName ()
	{
		return "CHARA_" + name;
	}

	public static ArrayList allData ()
	{
		return new CharacterParams ().allDataIn ();
	}

	public static CharacterParams dataWithId (int id)
	{
		return (CharacterParams)new CharacterParams ().allDataIn () [id];
	}

	protected override ArrayList allDataIn ()
	{
		ArrayList list = new ArrayList ();
		string[] lines = ScreenUtil.arrayWithRemovingEmpty (ScreenUtil.sepalateByEnter (ScreenUtil.loadText ("character_data")));
		Server.Player me = Server.Player.myPlayer ();
		foreach (string line in lines) {
			string[] f = line.Split (",".ToCharArray ());
			CharacterParams c = new CharacterParams ();
			c.id = list.Count;
			c.name = f [0];
			c.hiragana = f [1];
			c.star = int.Parse (f [2]);
			c.rare = float.Parse (f [3]);
			c.skillname = f [4];
			c.awakeTime = System.Array.ConvertAll (f [5].Split ("/".ToCharArray ()), float.Parse);
			c.awakeLife = System.Array.ConvertAll (f [6].Split ("/".ToCharArray ()), float.Parse);
			c.skillexp_lv = System.Array.ConvertAll (f [7].Split ("/".ToCharArray ()), int.Parse);
			c.SkillUpItems = System.Array.ConvertAll (f [8].Split ("/".ToCharArray ()), items);
			c.awakeColor = color (f [9]);
			c.awakeAuraColor = color (f [10]);
			c.explaination = f [11];
			c.skilllevel = me.json.characters [c.id];
			c.level = me.levels [c.id];
			list.Add (c);
		}
		return list;
	}

	static int[] items (string codes)
	{
		return new ItemParameter.ItemList (System.Array.ConvertAll (codes.Split (" ".ToCharArray ()), s => new ItemParameter.AbstractItem (s))).list;
	}

	static Color color (string rgb)
	{
		float[] c = System.Array.ConvertAll (rgb.Split (" ".ToCharArray ()), float.Parse);
		return new Color (c [0], c [1], c [2]);
	}
}
