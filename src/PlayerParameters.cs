/*
 * Holds a player's combined stats: a character, a VMG and a blade plus equipped item ids and
 * summed item effects, and refleshParameters adds all four into the fields this class inherits. An
 * instance comes from a slash-separated string, from three parts, by copying another instance, or
 * from local saves via myParam. SaveMyItemEffects writes the item total that myParam reads back.
 * Range and the curve methods map ratios onto value spans such as the attack point spread.
 */
using UnityEngine;


public class PlayerParameters : ParameterFields
{
			/// <summary>
			/// Not used by myParam, whose local variable of the same name hides it.
			/// </summary>
			private static PlayerParameters me;
			public CharacterParams character;
			public VMGParams vmg;
			public BladeParams blade;
			public ListX<string> items;
			public ParameterFields itemEffect;
			public string playerid;
			public string playername;
			public int playerlevel;
			public float awakeTime;
			public static int PLAYER_PARAMS_LENGTH=11;
			public static int MAX_LEVEL=30;

			/// <summary>
			/// Expects id/name/level/character/vmg/blade/items/itemEffect. A null or empty string
			/// returns early, leaving every field at its default and skipping refleshParameters.
			/// </summary>
			public PlayerParameters (string str)
			{
					if (str == null) {
							return;
					}
					if (str.Equals (string.Empty)) {
							return;
					}
					string[] strs = str.Split (("" + "/").ToCharArray ());
					playerid = strs [0];
					playername = strs [1];
					playerlevel = int.Parse (strs [2]);

					// Only the first comma field, the part id, selects the base entry;
					// loadWithString then gets the whole segment.
					string[] param = strs [3].Split ("," .ToCharArray ());
					character = CharacterParams.dataWithId (int.Parse (param [0]));
					character.loadWithString (strs [3]);
	
					param = strs [4].Split ("," .ToCharArray ());
					vmg = VMGParams.dataWithId (int.Parse (param [0]));
					vmg.loadWithString (strs [4]);
	
					param = strs [5].Split ("," .ToCharArray ());
					blade = BladeParams.dataWithId (int.Parse (param [0]));
					blade.loadWithString (strs [5]);
	
					// Strings with no segment 6 or 7 throw here, and the catch leaves empty items
					// and effects instead.
					try {
							items=ListX<string>.listWithSplit(strs[6],",");
							itemEffect=new ParameterFields();
							itemEffect.Set(strs[7]);
					} catch {
							Debug.LogWarning("this user is pre-version");
							items=new ListX<string>();
							itemEffect=new ParameterFields();
					}
					refleshParameters ();
			}
	
			public PlayerParameters (CharacterParams chara, VMGParams vmg, BladeParams blade)
			{
					character = chara;
					this.vmg = vmg;
					this.blade = blade;
					this.itemEffect=new ParameterFields();
					refleshParameters ();
			}

			public PlayerParameters (PlayerParameters param)
			{
					this.character = param.character;
					this.vmg = param.vmg;
					this.blade = param.blade;
					this.playerid = param.playerid;
					this.playername = param.playername;
					this.playerlevel = param.playerlevel;
					this.items=param.items;
					this.itemEffect=param.itemEffect;
					refleshParameters ();
			}
	
			/// <summary>
			/// Id, name and level come from Server.Player.myPlayer(), not from this instance's
			/// fields, followed by the same slash layout the string constructor reads.
			/// </summary>
			public string toString ()
			{
					string str=string.Empty;
					str +=  Server.Player.myPlayer().playerid + "/";
					str +=  Server.Player.myPlayer().name + "/";
					str +=  Server.Player.myPlayer ().json.playerlevel + "/";
					str +=  character.toString()+"/";
					str +=  vmg.toString()+"/";
					str +=  blade.toString()+"/";
					str +=  items.Join(",")+"/";

					str += itemEffect.ToString();
				
					return str;
			}
	
			public static PlayerParameters myParam ()
			{	
					PlayerParameters me = new PlayerParameters (CharacterParams.myChara (), VMGParams.myVMG (), BladeParams.myBlade ());
					me.playerid = Server.Player.myPlayer().playerid;
					me.playername = Server.Player.myPlayer().name;
					me.playerlevel = Server.Player.myPlayer().json.playerlevel;
					me.items=GuildAccount.Me.itemEquipped;
					me.itemEffect=new ParameterFields();
					// Reads the total written by SaveMyItemEffects; an empty or absent entry
					// leaves itemEffect empty.
					if(SecurePrefs.GetString("MyItemParameters",string.Empty)!=string.Empty) me.itemEffect.Set(SecurePrefs.GetString("MyItemParameters",string.Empty));
					me.refleshParameters();
					return me;
			}

			/// <summary>
			/// Sums each asset's param with ParameterFields addition. An empty list saves an empty
			/// set, so any earlier total is replaced.
			/// </summary>
			public static void SaveMyItemEffects(ListX<AssetData> list){
					ParameterFields eff;
					if(list.Count==0){
							eff=new ParameterFields();
					}else{
							eff=list.Map(i=>i.param).ReduceLeft((a,b)=>a+b);
					}
					Debug.Log("SaveMyItemEffects!"+eff.ToString());
					SecurePrefs.SetString("MyItemParameters",eff.ToString());
			}
	
			/// <summary>
			/// Needs character and itemEffect set. awakeTime takes index skilllevel-1, clamped at
			/// 0: skilllevel 0 or 1 gives index 0, and 3 gives index 2.
			/// </summary>
			public void refleshParameters ()
			{
					Set((this.itemEffect+(ParameterFields)character+(ParameterFields)vmg + (ParameterFields)blade).toArray ());
					this.awakeTime = this.character.awakeTime [Mathf.Max (this.character.skilllevel - 1, 0)];
			}

			public class Range : Object {
					public float min,max;
					public Range (float min, float max)
					{
							this.min = min;
							this.max = max;
					}
	
					public float magnitude ()
					{
							return max - min;
					}
	
					/// <summary>
					/// Clamps value into [min, max].
					/// </summary>
					public float adjust (float value)
					{
							return Mathf.Max (Mathf.Min (value, max), min);
					}
	
					public float ratio2value (float ratio)
					{
							return ratio * magnitude () + min;
					}
	
					/// <summary>
					/// Clamps first, so results stay within 0 to 1. When min equals max this is
					/// 0/0, which gives NaN.
					/// </summary>
					public float value2ratio (float value)
					{
							return (adjust (value) - min) / magnitude ();
					}
	
					public float random ()
					{
							// Random.value lies in 0 to 1, so results cover [min, max].
							return (max - min) * Random.value + min;
					}
			}

			public Range AttackPointRange ()
			{
					// Spans 2.1 to 3.9 times attackPoint, so an attackPoint of 10 gives 21 to 39.
					return new Range (attackPoint * 0.7f * 3f, attackPoint * 1.3f * 3f);
			}
	
			public float APCurveLinear (float ratio)
			{
					return ratio;
			}
	
			public float APCurveEaseIn (float ratio)
			{
					// Cube root: 0.125 maps to 0.5.
					return Mathf.Pow (ratio, 1f / 3f);
			}
	
			public float APCurveEaseOut (float ratio)
			{
					// 0.5 maps to 1 - 0.125 = 0.875.
					return 1f - (1f - ratio) * (1f - ratio) * (1f - ratio);
			}
	
			/// <summary>
			/// Matches the three APCurve methods, so any one of them can be passed as a Curve.
			/// </summary>
			public delegate float Curve (float ratio);

}
