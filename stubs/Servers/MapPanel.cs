// One stored panel of the outdoor map, in the fields MapManager.MakePanel reads. Panel (indexX, indexY) covers world
// x from (indexY - 40) * 4000 and world z from (indexX - 40) * 4000, 4000 square; points are world {x, y} (y is world z).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

public class MapPanel
{
	public const int PANEL_SIZE = 4000;
	public const int MAP_HALF = 40;

	public int indexX;
	public int indexY;
	public int height;
	public List<float[]> riverStart = new List<float[]>();
	public List<float[]> riverEnd = new List<float[]>();
	public List<float> riverDepthStart = new List<float>();
	public List<float> riverDepthEnd = new List<float>();
	public List<float> riverWidthStart = new List<float>();
	public List<float> riverWidthEnd = new List<float>();
	public List<float> riverBridge = new List<float>();
	public float pathWidth = 60;
	public List<int> pathId = new List<int>();
	public List<float[]> pathStart = new List<float[]>();
	public List<float[]> pathEnd = new List<float[]>();
	public float[] sepalatorStart = { 0, 0 };
	public float[] sepalatorEnd = { 0, 0 };
	public string mainMaterialName;
	public string otherMaterialName = "-";
	public int RegionId;
	public int SubRegionId;
	public float[] RegionCenter;
	public float[] SubRegionCenter;
	public float randomSeed;
	public int levelBand;
	// Prop prefab name (under Outdoor/) -> its places: world x, world z and a seed.
	public Dictionary<string, List<float[]>> props = new Dictionary<string, List<float[]>>();

	public int x { get { return (indexY - MAP_HALF) * PANEL_SIZE; } }
	public int y { get { return (indexX - MAP_HALF) * PANEL_SIZE; } }

	// LitJson reads a number without a point as an int, and MakePanel casts these to double: floats keep a point.
	public string Text()
	{
		StringBuilder s = new StringBuilder("{");
		field(s, "x", x.ToString());
		field(s, "y", y.ToString());
		field(s, "height", height.ToString());
		field(s, "indexX", indexX.ToString());
		field(s, "indexY", indexY.ToString());
		field(s, "riverStart", points(riverStart));
		field(s, "riverEnd", points(riverEnd));
		field(s, "riverDepthStart", numbers(riverDepthStart));
		field(s, "riverDepthEnd", numbers(riverDepthEnd));
		field(s, "riverWidthStart", numbers(riverWidthStart));
		field(s, "riverWidthEnd", numbers(riverWidthEnd));
		field(s, "riverBridge", numbers(riverBridge));
		field(s, "pathWidth", number(pathWidth));
		field(s, "pathId", "[" + string.Join(",", pathId) + "]");
		field(s, "pathStart", points(pathStart));
		field(s, "pathEnd", points(pathEnd));
		field(s, "sepalatorStart", point(sepalatorStart));
		field(s, "sepalatorEnd", point(sepalatorEnd));
		field(s, "mainMaterialName", Json.Write(mainMaterialName));
		field(s, "otherMaterialName", Json.Write(otherMaterialName));
		field(s, "RegionId", RegionId.ToString());
		field(s, "SubRegionId", SubRegionId.ToString());
		field(s, "RegionCenter", point(RegionCenter));
		field(s, "SubRegionCenter", point(SubRegionCenter));
		field(s, "randomSeed", number(randomSeed));
		field(s, "levelBand", levelBand.ToString());
		field(s, "props", Json.Write(props.ToDictionary(p => p.Key, p => string.Join("/", p.Value.Select(v => number(v[0]) + "," + number(v[1]) + "," + (int)v[2])))));
		s.Length--;
		return s.Append("}").ToString();
	}

	static void field(StringBuilder s, string name, string value)
	{
		s.Append('"').Append(name).Append("\":").Append(value).Append(',');
	}

	static string number(float value)
	{
		return value.ToString("0.0##", CultureInfo.InvariantCulture);
	}

	static string numbers(List<float> values)
	{
		return "[" + string.Join(",", values.Select(number)) + "]";
	}

	static string point(float[] p)
	{
		return "{\"x\":" + number(p[0]) + ",\"y\":" + number(p[1]) + "}";
	}

	static string points(List<float[]> ps)
	{
		return "[" + string.Join(",", ps.Select(point)) + "]";
	}
}
