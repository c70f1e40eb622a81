/// <summary>
/// Stat tables of characters, VMGs and blades, read from the text resource "parameter_data" in the
/// form ParameterManager.Export writes: per kind ("*"), per preset id ("/"), the stats at level 0
/// and level 1 ("&amp;"), eleven values each (",").
/// </summary>
public class ParameterData
{
	static string[][][] table;

	/// <summary>
	/// The stats of one entry at levelRatio between its level 0 (ratio 0) and level 1 (ratio 1)
	/// rows; ratios above 1 go on along the same line.
	/// </summary>
	public static ParameterFields paramsFor (int paramType, int id, float levelRatio)
	{
		if (table == null) {
			table = load (ScreenUtil.loadText ("parameter_data"));
		}
		float[] low = values (table [paramType] [id] [0]);
		float[] high = values (table [paramType] [id] [1]);
		float[] p = new float[low.Length];
		for (int i = 0; i < p.Length; i++) {
			p [i] = low [i] + (high [i] - low [i]) * levelRatio;
		}
		ParameterFields fields = new ParameterFields ();
		fields.Set (p);
		return fields;
	}

	static string[][][] load (string text)
	{
		string[] kinds = text.Split ("*".ToCharArray ());
		string[][][] t = new string[kinds.Length][][];
		for (int k = 0; k < kinds.Length; k++) {
			string[] presets = kinds [k].Trim ().Split ("/".ToCharArray ());
			t [k] = new string[presets.Length][];
			for (int p = 0; p < presets.Length; p++) {
				t [k] [p] = presets [p].Trim ().Split ("&".ToCharArray ());
			}
		}
		return t;
	}

	static float[] values (string row)
	{
		string[] s = row.Split (",".ToCharArray ());
		float[] v = new float[PlayerParameters.PLAYER_PARAMS_LENGTH];
		for (int i = 0; i < v.Length; i++) {
			v [i] = float.Parse (s [i]);
		}
		return v;
	}
}
