using System.Linq;
using UnityEngine;
using Xunit;

// Job 27: the map server's getAround panels around the camera become the field's meshes with their props and walls.
public class MapFromJsonTests : OutdoorTest
{
	[Fact]
	public void GetAroundPanelsBecomeMeshesWithPropsAndTheWallRoad()
	{
		// On the ring wall east of the centre (3000, 3000): panel index 40 from world z, 43 from world x.
		camera.transform.position = new Vector3(13100, 0, 3000);
		bool loaded = false;
		DroppedItemManager.Load(() => loaded = true, null);
		Assert.True(waitFor(() => loaded));
		GameObject mesh = new GameObject("meshPrehab");
		mesh.AddComponent<MapMesh>();
		mesh.AddComponent<MeshFilter>();
		mesh.AddComponent<MeshRenderer>();
		mesh.AddComponent<MeshCollider>();
		mesh.SetActive(false);
		new GameObject("Polygon").AddComponent<CreatePolygon>().meshPrehab = mesh;
		new GameObject("Props").AddComponent<PropManager>();
		MapManager map = new GameObject("Map").AddComponent<MapManager>();
		Engine.Step();

		bool made = false;
		map.Make(() => made = true);
		Assert.True(waitFor(() => made, 30f));

		string[] names = MapManager.alreadyRenderedMesh.Select(m => m.name).OrderBy(n => n).ToArray();
		Assert.Equal(new[] { "39_42", "39_43", "39_44", "40_42", "40_43", "40_44", "41_42", "41_43", "41_44" }, names);
		MapPanel stored = servers.map.panel(40, 43);
		Panel panel = map.GetMeshFrom(camera.transform.position).panel;
		Assert.Equal(new Vector3(stored.x, stored.height, stored.y), panel.ToVector3());
		Assert.Equal(stored.props.Values.Sum(p => p.Count), panel.propModel.Count);
		Assert.Equal(4 + 9 * panel.propModel.Count, PropManager.props.Count);
		Assert.Equal("Outdoor/Tree", panel.propModel[0].PrefabName);
		Assert.True(waitFor(() => panel.meshPanel.transform.FindChild("road") != null, 2f));
	}
}
