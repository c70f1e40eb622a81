using System.Linq;
using UnityEngine;
using Xunit;

// The map server's getAround panels around the gate the player goes out of become the field's meshes, with their
// props, the gates and the road along the wall.
public class MapFromJsonTests : OutdoorTest
{
	[Fact]
	public void MapFromJson()
	{
		goOut();
		Assert.True(waitFor(() => Player.myPlayer != null, 30f));
		Vector3 at = Player.myPlayer.transform.position;
		int ix = Mathf.FloorToInt(at.z / MapPanel.PANEL_SIZE) + MapPanel.MAP_HALF, iy = Mathf.FloorToInt(at.x / MapPanel.PANEL_SIZE) + MapPanel.MAP_HALF;
		var around = from x in Enumerable.Range(ix - 1, 3) from y in Enumerable.Range(iy - 1, 3) select servers.map.panel(x, y);

		Assert.Equal(around.Select(p => p.indexX + "_" + p.indexY).OrderBy(n => n), MapManager.alreadyRenderedMesh.Select(m => m.name).OrderBy(n => n));
		MapPanel stored = servers.map.panel(ix, iy);
		Panel panel = MapManager.manager.GetMeshFrom(at).panel;
		Assert.Equal(new Vector3(stored.x, stored.height, stored.y), panel.ToVector3());
		Assert.Equal(stored.props.Values.Sum(p => p.Count), panel.propModel.Count);
		Assert.Equal(4 + around.Sum(p => p.props.Values.Sum(v => v.Count)), PropManager.props.Count);
		Assert.Equal("Outdoor/Tree", panel.propModel[0].PrefabName);
		Assert.True(waitFor(() => panel.meshPanel.transform.FindChild("road") != null, 2f));
	}
}
