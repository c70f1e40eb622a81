/*
 * Defines the five VMG entries with their display strings, rarity, star, smoke type, coin cost and
 * an eleven-value item array. Each allDataIn call builds fresh objects and copies skill levels
 * from the server player's vmgs array by position. dataWithId picks an entry by list position,
 * saveAsMe stores the chosen id under VMG_ID, and myVMG reads it back.
 */
using UnityEngine;
using System.Collections;

public class VMGParams : BasicParameter
{
			
			/// <summary>
			/// Values for smokeType.
			/// </summary>
			public static int SMOKE_TYPE_SINGLE=0;
			public static int SMOKE_TYPE_TWIN=1;
			public int smokeType;

			public string exp_dev;
			public string exp_ccs;
			public string exp_rpm;
			public string exp_kg;
			public string exp_m;

			/// <summary>
			/// Shared by all instances and reassigned to {1, 2, 3} by every constructor.
			/// </summary>
			internal static float[] levelMult;

			public VMGParams ()
			{
					this.type = PARAM_TYPE_VMG;
					levelMult = new float[]{1, 2, 3};
			}

			public override void saveAsMe ()
			{
					SecurePrefs.SetInt ("VMG_ID", id);
			}
	
			public static VMGParams myVMG ()
			{
					// With nothing saved, id 0 selects A-12.
					int myId = SecurePrefs.GetInt ("VMG_ID", 0);
					VMGParams vmgParams = dataWithId (myId);
					return vmgParams;
			}	
	
			/// <summary>
			/// Yields, for example, VMG_WM8.
			/// </summary>
			public override string prehabName ()
			{
					return "VMG_" + name;
			}

			public static ArrayList allData ()
			{
					// A throwaway instance gives access to the protected instance method.
					return new VMGParams ().allDataIn ();
			}
	
			protected override ArrayList allDataIn ()
			{
					ArrayList vmgs = new ArrayList ();
					
					VMGParams a = new VMGParams ();
					vmgs.Add (a);
					a.id = 0;
					a.star=1;
					a.rare = 6;
					a.smokeType = SMOKE_TYPE_SINGLE;
					a.name = "A-12";
					a.explaination = LanguageManager.getString (142);
					a.exp_dev = "[NCX-66000RR]";
					a.exp_ccs = "66,000   cc/s";
					a.exp_rpm = "2,500    rpm";
					a.exp_kg = "9.6      kg";
					a.exp_m = "200      m";
					a.coin = 150;
					// Every entry passes exactly eleven values.
					a.setItems (new int[] { 0, 0, 0, 0, 0, 0, 0, 8, 7, 0, 0 });
			
					a = new VMGParams ();
					vmgs.Add (a);
					a.id = 1;
					a.rare = 4;
					a.star=3;
					a.smokeType = SMOKE_TYPE_TWIN;
					a.name = "WM8";
					a.explaination = LanguageManager.getString (143);
					a.exp_dev = "[XXZ-120000R]";
					a.exp_ccs = "120,000  cc/s";
					a.exp_rpm = "4,900    rpm";
					a.exp_kg = "13.5     kg";
					a.exp_m = "400      m";
					a.coin = 150;
			
					a.setItems (new int[] { 0, 0, 0, 0, 0, 0, 0, 34, 27, 0, 0});
			
					a = new VMGParams ();
					vmgs.Add (a);
					a.id = 2;
					a.rare = 4;
					a.star=4;
					a.smokeType = SMOKE_TYPE_SINGLE;
					a.name = "LL5";
					a.explaination = LanguageManager.getString (144);
					a.exp_dev = "[TMP-50000]";
					a.exp_ccs = "50,000  cc/s";
					a.exp_rpm = "2,300    rpm";
					a.exp_kg = "15.2      kg";
					a.exp_m = "400      m";
					a.coin = 150;
			
					a.setItems (new int[] { 5, 7, 0, 0, 3, 1, 1, 95, 51, 7, 0});
			
					a = new VMGParams ();
					vmgs.Add (a);
					a.id = 3;
					a.rare = 4;
					a.star=4;
					a.smokeType = SMOKE_TYPE_SINGLE;
					a.name = "SPD-1";
					a.explaination = LanguageManager.getString (145);
					a.exp_dev = "[XXZ-120000RR]";
					a.exp_ccs = "120,000   cc/s";
					a.exp_rpm = "4,900    rpm";
					a.exp_kg = "11.8      kg";
					a.exp_m = "300      m";
					a.coin = 150;
			
					a.setItems (new int[] { 5, 0, 7, 0, 4, 2, 1, 131, 64, 14, 0 });
			
					a = new VMGParams ();
					vmgs.Add (a);
					a.id = 4;
					a.rare = 2;
					a.star=5;
					a.smokeType = SMOKE_TYPE_SINGLE;
					a.name = "A-12X";
					a.explaination = LanguageManager.getString (146);
					a.exp_dev = "[NCX-90000R]";
					a.exp_ccs = "90,000   cc/s";
					a.exp_rpm = "3,500    rpm";
					a.exp_kg = "8.5      kg";
					a.exp_m = "300      m";
					a.coin = 150;
			
					a.setItems (new int[] { 7, 7, 7, 7, 7, 7, 7, 150, 100, 20, 1 });
			
					// Requires the server's vmgs array to hold at least five values; entry i takes
					// its skill level from index i.
					for (int i=0; i<vmgs.Count; i++) {
							(vmgs [i] as VMGParams).skilllevel = Server.Player.myPlayer().json.vmgs [i];
							(vmgs [i] as VMGParams).amount = 0;
					}
			
					return vmgs;
			}

			/// <summary>
			/// The id is used as a list position, so every id must equal its place in allDataIn;
			/// any other value throws ArgumentOutOfRangeException.
			/// </summary>
			public static VMGParams dataWithId (int id)
			{
					return (VMGParams)new VMGParams ().allDataIn () [id];
			}

	
}
