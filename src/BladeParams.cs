/*
 * Lists the seven blade types. Each call to allDataIn builds new instances with a rarity weight,
 * display texts, an item list and a coin value. It then sets skilllevel 0, which loads stats and
 * durability through the base setter, and copies each owned amount from the player's blades array
 * by index. The chosen blade's id is stored under BLADE_ID. myBlade and dataWithId look a blade up
 * by its position in that list, so ids must equal list positions.
 */
using System.Collections;

public class BladeParams : BasicParameter
{
	public string exp_hv;
	public string exp_mpa;
	public string exp_forg;		//鍛造法
	public string exp_kg;
	public string exp_amount;


	public BladeParams ()
	{
		// Type must be set here, because the skilllevel setter run later in allDataIn branches on
		// it.
		type = PARAM_TYPE_BLADE;
	}

	public static float BLADE_DURABLE_CONSTANT = 500;

	public override void saveAsMe(){
		SecurePrefs.SetInt ("BLADE_ID", id);
	}

	/// <summary>
	/// With nothing saved, id 0 is used, which is the first list entry.
	/// </summary>
	public static BladeParams myBlade(){
		int bladeId = SecurePrefs.GetInt ("BLADE_ID", 0);
		BladeParams blade = dataWithId (bladeId);
		return blade;
	}

	public override string prehabName(){
		return "BLADE_" + name;
	}

	/// <summary>
	/// A temporary instance is made only to reach the protected allDataIn.
	/// </summary>
	public static ArrayList allData(){
		return new BladeParams ().allDataIn ();
	}

	protected override ArrayList allDataIn(){
		ArrayList list = new ArrayList ();
		BladeParams param;

		param = new BladeParams ();
		list.Add (param);
		{
			param.id = 0;
			param.star = 1;
		}
		// The weights 60, 40, 30, 30, 30, 25 and 20 total 235, so the base random pick chooses
		// this blade with about 60/235 ≈ 25.5% chance.
		param.rare = 60;
		param.name = "STD-16";
		param.explaination = LanguageManager.getString ((int)TextSheet.TEXT_ID_BLADE_1);
		param.exp_hv = "2,000      HV";
		param.exp_mpa = "20        MPa";
		param.exp_forg = "DIE Forg.";
		param.exp_kg = "3.00       kg";
		param.exp_amount = "x20";
		// These per-slot counts are handed to ItemParameter.ItemList, and its list replaces items.
		param.setItems (0, 0, 0, 0, 0, 0, 0, 1, 1, 0, 0);
		param.coin = 10;

		param = new BladeParams ();
		list.Add (param);
		{
			param.id = 1;
			param.star = 2;
		}
		param.rare = 40;
		param.name = "DMD-2";
		param.explaination = LanguageManager.getString ((int)TextSheet.TEXT_ID_BLADE_2);
		param.exp_hv = "5,000      HV";
		param.exp_mpa = "60        MPa";
		param.exp_forg = "DIE Forg.";
		param.exp_kg = "3.50       kg";
		param.exp_amount = "x20";
		param.setItems (0, 0, 0, 0, 0, 0, 0, 3, 3, 0, 0);
		param.coin = 10;

		param = new BladeParams ();
		list.Add (param);
		{
			param.id = 2;
			param.star = 3;
		}
		param.rare = 30;
		param.name = "NZ-7";
		param.explaination = LanguageManager.getString ((int)TextSheet.TEXT_ID_BLADE_3);
		param.exp_hv = "1500      HV";
		param.exp_mpa = "55        MPa";
		param.exp_forg = "DIE Forg.";
		param.exp_kg = "2.50       kg";
		param.exp_amount = "x20";
		param.setItems (0, 0, 0, 0, 0, 0, 0, 5, 8, 0, 0);
		param.coin = 10;

		param = new BladeParams ();
		list.Add (param);
		{
			param.id = 3;
			param.star = 3;
		}
		param.rare = 30;
		param.name = "RCU-5";
		param.explaination = LanguageManager.getString ((int)TextSheet.TEXT_ID_BLADE_4);
		param.exp_hv = "1,600      HV";
		param.exp_mpa = "120        MPa";
		param.exp_forg = "DIE Forg.";
		param.exp_kg = "5.40       kg";
		param.exp_amount = "x20";
		param.setItems (0, 0, 0, 0, 0, 0, 0, 15, 10, 0, 0);
		param.coin = 10;

		param = new BladeParams ();
		list.Add (param);
		{
			param.id = 4;
			param.name = "G-1";
			param.star = 3;
		}
		param.rare = 30;
		param.explaination = LanguageManager.getString ((int)TextSheet.TEXT_ID_BLADE_5);
		param.exp_hv = "2700      HV";
		param.exp_mpa = "90        MPa";
		param.exp_forg = "DIE Forg.";
		param.exp_kg = "3.40       kg";
		param.exp_amount = "x20";
		param.setItems (0, 0, 0, 0, 2, 0, 0, 13, 9, 3, 0);
		param.coin = 10;

		param = new BladeParams ();
		list.Add (param);
		{
			param.id = 5;
			param.star = 5;
		}
		param.rare = 25;
		param.name = "HST-13";
		param.explaination = LanguageManager.getString ((int)TextSheet.TEXT_ID_BLADE_6);
		param.exp_hv = "1,000      HV";
		param.exp_mpa = "150        MPa";
		param.exp_forg = "DIE Forg.";
		param.exp_kg = "1.40       kg";
		param.exp_amount = "x20";
		param.setItems (0, 0, 2, 0, 1, 1, 0, 17, 16, 9, 0);
		param.coin = 10;

		param = new BladeParams ();
		list.Add (param);
		{
			param.id = 6;
			param.star = 4;
		}
		param.rare = 20;
		param.name = "STRT-10";
		param.explaination = LanguageManager.getString ((int)TextSheet.TEXT_ID_BLADE_7);
		param.exp_hv = "7,000      HV";
		param.exp_mpa = "60        MPa";
		param.exp_forg = "DIE Forg.";
		param.exp_kg = "2.50       kg";
		param.exp_amount = "x20";
		param.setItems (3, 0, 0, 3, 0, 0, 0, 37, 32, 4, 0);
		param.coin = 10;

		//存在する分のパラメータを上書き
		for (int i = 0; i < list.Count; i++) {
			((BladeParams)list [i]).skilllevel = 0;
			((BladeParams)list [i]).amount = Server.Player.myPlayer ().blades [i];
		}

		// Each entry now has skill level 0 and the amount at its index in the player's blades
		// array, so that array needs at least seven entries.
		return list;
	}

	/// <summary>
	/// The id is used as a list position, so only 0 to 6 are valid. Each call rebuilds the whole
	/// list and reads player data again.
	/// </summary>
	public static BladeParams dataWithId(int id){
		return (BladeParams)(new BladeParams ().allDataIn ()[id]);
	}
}
