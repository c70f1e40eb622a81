// Stand-in for the map server (MapManager): GET /getAround?x=&y=&size= answers the JSON array of the stored panels with
// indexX from x-1 to x-1+size and indexY from y-1 to y-1+size, (size+1)^2 panels, each as MapPanel.Text. The world is
// MAP_SIZE panels square; a panel is made from the world's seed the first time it is asked for and then kept, so that
// a test may change a stored panel. Regions are 8 panels square, each with its own ground (of those the player has
// footsteps for); the level band grows with the distance from the field's centre (3000, 3000); trees and rocks stand on
// every panel. The ground keeps within a few units of 0, as the game's gates take it (a new player and its horse start at
// y 0 there, and the horse is ridden only when within 10 of the player on the ground).
using System;
using System.Collections.Generic;
using System.Linq;

public class MapApi
{
	public const int MAP_SIZE = 80;
	public const int REGION = 8;
	public int seed = 1;
	public int treesPerPanel = 12;
	public int rocksPerPanel = 4;
	public string[] grounds = { "grass", "stone", "sand", "forest" };
	public Dictionary<string, MapPanel> panels = new Dictionary<string, MapPanel>();

	public string Handle(Call call)
	{
		int x, y, size;
		if (call.path != "/getAround" || !int.TryParse(call.field("x"), out x) || !int.TryParse(call.field("y"), out y)
			|| !int.TryParse(call.field("size"), out size) || size < 0) {
			return call.refuse(400, "bad request");
		}
		List<string> around = new List<string>();
		for (int ix = x - 1; ix <= x - 1 + size; ix++) {
			for (int iy = y - 1; iy <= y - 1 + size; iy++) {
				if (ix >= 0 && iy >= 0 && ix < MAP_SIZE && iy < MAP_SIZE) {
					around.Add(panel(ix, iy).Text());
				}
			}
		}
		return "[" + string.Join(",", around) + "]";
	}

	public MapPanel panel(int ix, int iy)
	{
		string key = ix + "_" + iy;
		if (!panels.ContainsKey(key)) {
			panels[key] = make(ix, iy);
		}
		return panels[key];
	}

	MapPanel make(int ix, int iy)
	{
		Random random = new Random(seed * 100003 + ix * 1009 + iy);
		MapPanel p = new MapPanel { indexX = ix, indexY = iy };
		p.height = random.Next(0, 5);
		p.RegionId = (ix / REGION) * (MAP_SIZE / REGION) + iy / REGION;
		p.SubRegionId = p.RegionId * 4 + (ix % REGION) / (REGION / 2) * 2 + (iy % REGION) / (REGION / 2);
		p.RegionCenter = centre(ix / REGION * REGION, iy / REGION * REGION, REGION);
		p.SubRegionCenter = centre(ix / (REGION / 2) * (REGION / 2), iy / (REGION / 2) * (REGION / 2), REGION / 2);
		p.mainMaterialName = grounds[p.RegionId % grounds.Length];
		p.randomSeed = (float)random.NextDouble();
		float dx = p.x + MapPanel.PANEL_SIZE / 2 - 3000, dz = p.y + MapPanel.PANEL_SIZE / 2 - 3000;
		p.levelBand = Math.Min(15, (int)(Math.Sqrt(dx * dx + dz * dz) / MapPanel.PANEL_SIZE));
		p.props["Tree"] = places(random, p, treesPerPanel);
		p.props["Rock"] = places(random, p, rocksPerPanel);
		return p;
	}

	static float[] centre(int ix, int iy, int span)
	{
		return new float[] { (iy - MapPanel.MAP_HALF) * MapPanel.PANEL_SIZE + span * MapPanel.PANEL_SIZE / 2f,
			(ix - MapPanel.MAP_HALF) * MapPanel.PANEL_SIZE + span * MapPanel.PANEL_SIZE / 2f };
	}

	static List<float[]> places(Random random, MapPanel p, int count)
	{
		return Enumerable.Range(0, count).Select(_ => new float[] {
			p.x + (float)random.NextDouble() * MapPanel.PANEL_SIZE, p.y + (float)random.NextDouble() * MapPanel.PANEL_SIZE, random.Next(0, 1000)
		}).ToList();
	}
}
