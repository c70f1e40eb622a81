/*
 * Builds terrain for a grid of panels. For each panel it links the corners to their neighbours,
 * samples a 30 by 30 vertex grid whose heights ease between corner heights, shifts it along rivers
 * and, when a separator exists, splits it into two meshes of different materials joined by a
 * smoother strip. Roads, props, bridges, a boundary road and a dropped item follow, reading
 * terrain heights back through GetCell, _GetMeshPosition and raycasts on meshes already built.
 * MakePolygon starts _MakePolygon, which yields between steps or runs straight through; the static
 * CreateMesh overloads need self from Start.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class CreatePolygon : MonoBehaviour {
	/// <summary>
	/// Resource path prefix joined with a panel's material name before the result is passed to
	/// MaterialManager.
	/// </summary>
	public const string materialDomein = "Outdoor/Material/";
	/// 分割数
	public const int DENSITY = 30;
	/// <summary>
	/// Width passed to MakeRoad for the road that follows the boundary circle inside a panel.
	/// </summary>
	public const float WALL_ROAD_WIDTH = 30;
	/// <summary>
	/// Height added above the terrain for road vertices; MakeBridge also uses it as the small
	/// parameter step on each side of a river point to estimate the river's direction.
	/// </summary>
	public const float ROAD_Y_OFFSET = 0.05f;
	public const float SEPARATOR_Y_OFFSET = 0.03f;
	/// <summary>
	/// Number of points sampled along each road curve (Split and XZSplit receive ROAD_DENSITY-1),
	/// and the divisor MakeRoadUV uses for the u coordinate.
	/// </summary>
	public const int ROAD_DENSITY = 150;
	/// <summary>
	/// Rivers are sampled with WALL_ROAD_DEST points and separators with twice that minus one
	/// segments (199 segments, 200 points).
	/// </summary>
	public const int WALL_ROAD_DEST = 100;
	/// <summary>
	/// Invoked once after _MakePolygon has gone through every panel, then set to null, so listeners
	/// must subscribe again before the next MakePolygon call.
	/// </summary>
	public static System.Action OnFinished;
	/// <summary>
	/// Instantiated for every mesh; CreateMesh reads its MapMesh, MeshCollider and MeshFilter
	/// components, so the prefab must carry all three.
	/// </summary>
	public GameObject meshPrehab;
	/// <summary>
	/// Static, so it is shared by every instance; _MakePolygon reads it at each step, so calling
	/// MakePolygon again while a run is in progress changes that run's pacing too.
	/// </summary>
	private static bool isCoroutine;
	public const float SMOOTHER_WIDTH = 30;
	/// <summary>
	/// Y given to every bridge segment placed by MakeBridge.
	/// </summary>
	public const float BRIDGE_Y = -29.7f;
	/// <summary>
	/// Terrain higher than this counts as land when MakeBridge looks for the river banks.
	/// </summary>
	public const float BRIDGE_Y_THRESHOLD = -2.3f;
	public const float DEFAULT_TEXTURE_REPEAT = 600;

	/// <summary>
	/// Set in Start; the static CreateMesh overloads instantiate meshPrehab and parent meshes
	/// through it, so they need Start to have run first.
	/// </summary>
	public static CreatePolygon self;

	/// <summary>
	/// Kept for _MakePolygon, which reads it across frames after MakePolygon returns.
	/// </summary>
	private Panel[][] panels;

	void Start () {
		self = this;
	}

	void Update () {
	}

	/// <summary>
	/// With immediate true, _MakePolygon never yields on its own, so the panel meshes are built
	/// within this call; road meshes still finish on later frames because MakeRoad always yields.
	/// </summary>
	public void MakePolygon(Panel[][] panels, bool immediate){
		this.panels = panels;
		isCoroutine = !immediate;
		StartCoroutine (_MakePolygon ());
	}

	/// <summary>
	/// The loops stop one short of the last row and column, since each panel needs its right,
	/// bottom and right-bottom neighbours; the panels on those last lines only serve as neighbours.
	/// </summary>
	IEnumerator _MakePolygon(){
		Panel p = panels [0][0];
		for (int i = 0; i < panels.Length-1; i++) {
			for (int j = 0; j < panels[i].Length-1; j++) {
				// Each of these yields hands control back for one frame when running as a
				// coroutine, spreading the work of one panel over many frames.
				if (isCoroutine) {
					yield return null;
				}
				p = panels [i] [j];
				if (p == null) {
					Debug.LogWarning ("[CreatePolygon ] No Data In ("+j+","+i+")");
					continue;
				}
				// A row shorter than the one beside it throws here; the catch logs it and moves on
				// to the next panel.
				try{
					p.right = panels [i + 1] [j];
					p.bottom = panels [i] [j + 1];
					p.right_bottom = panels [i + 1] [j + 1];
				} catch {
					Debug.LogError("[CreatePolygon ] No Enough Data In ("+j+","+i+")");
					continue;
				}
				if (p.right == null || p.bottom == null || p.right_bottom == null) {
					Debug.LogWarning ("[CreatePolygon ] No Neighbour Data For ("+j+","+i+")");
					continue;
				}
				// Back-links are written from this panel so that after the loop every interior
				// panel also knows its left and up neighbours.
				p.right.left = p;
				p.bottom.up = p;
				p.right_bottom.left = p.bottom;
				p.right_bottom.up = p.right;
				// A mesh already registered under the name indexX_indexY means this panel was
				// built earlier, so only the neighbour links above are refreshed.
				if (MapManager.alreadyRenderedMesh.Find (go => go.name == p.indexX + "_" + p.indexY) != null) {
					continue;
				}
				if (isCoroutine) {
					yield return null;
				}
				var temp_vertex = new Vector3[900];
				if (isCoroutine) {
					yield return null;
				}
				// vert and vert2 are 30 points each down the left edge (p to bottom) and the right
				// edge (right to right_bottom); Curve keeps x and z linear while easing the
				// height.
				var vert = Split (DENSITY - 1, Curve (p.ToVector3 (), p.bottom.ToVector3 (), p.randomSeed));
				if (isCoroutine) {
					yield return null;
				}
				var vert2 = Split (DENSITY - 1, Curve (p.right.ToVector3 (), p.right_bottom.ToVector3 (), p.randomSeed));
				if (isCoroutine) {
					yield return null;
				}
				// target_vertex[c] is row c, 30 points from vert[c] to vert2[c], giving a 30 by 30
				// grid whose corners are the four panel corners.
				var target_vertex = new Vector3[DENSITY][];
				for (int c = 0; c < DENSITY; c++) {
					var curve = Curve (vert [c], vert2 [c], p.randomSeed);
					if (isCoroutine) {
						yield return null;
					}
					target_vertex [c] = Split (DENSITY - 1, curve);
					if (isCoroutine) {
						yield return null;
					}
				}
                // Reset here before MakeRiver appends each river's sampled points.
                p.riverPoints = new ListX<Vector3>();

				// MakeRiver already loops over every river, so it runs only on the first pass of
				// this loop. Where rivers overlap, their carvings add up.
				for (int r = 0; r < p.riverStart.Length; r++) {
					if (r == 0) {
						target_vertex = MakeRiver (target_vertex, p);
					}
					if (isCoroutine) {
						yield return null;
					}
				}

				// Stored before any height lookup, because GetCell and GetVertex read p.vertex to
				// find terrain heights for roads, bridges and separators.
				p.vertex = target_vertex;
				var plane = new MeshPlane (target_vertex);
				if (isCoroutine) {
                    yield return null;
				}
				// Null when the panel has no second material or the separator endpoints are
				// unusable; the else branch then builds a single mesh.
				var sepalaters = GetSepalater(plane,p) ;
				if (isCoroutine) {
                    yield return null;
				}
				if (sepalaters != null) {
					// In coroutine mode the callbacks fill temp_dev and meshPanel later, and the
					// while loops wait frame by frame until they are set.
					ListX<MeshPlane> temp_dev = null;
					if (isCoroutine) {
						StartCoroutine (plane.Divide(sepalaters,(ListX<MeshPlane> ls) => {
							temp_dev = ls;
						} ));
					} else {
						temp_dev = plane.Divide (sepalaters);
					}
					if (isCoroutine) {
						while (temp_dev == null) {
							yield return null;
						}
					}
					GameObject meshPanel = null;
					if (isCoroutine) {
						StartCoroutine (CreateMesh (temp_dev [0],p,(GameObject g) => {
							meshPanel = g;
						} ));
					} else {
						meshPanel = CreateMesh (temp_dev [0],p);
					}
					if (isCoroutine) {
						while (meshPanel == null) {
							yield return null;
						}
					}
					// The main mesh gets the main material and is registered by name so that a
					// later MakePolygon call skips this panel.
					meshPanel.renderer.material = MaterialManager.GetMaterial(new DiffuseMaterialInfo(materialDomein+p.mainMaterialName,GetMaterialScale()));
					MapManager.alreadyRenderedMesh.Add(meshPanel);
					meshPanel.name = "" + p.indexX + "_" + p.indexY;
					meshPanel.tag = "Terrain";
					p.meshPanel = meshPanel;
					p.mainMeshPlane = temp_dev[0];
					if (isCoroutine) {
						yield return null;
					}
					// Cleared first so the wait loop below waits for this panel's own sub-mesh
					// rather than one left from an earlier run.
					p.otherMeshPanel = null;
					if (isCoroutine) {
						StartCoroutine( CreateMesh (temp_dev [1], p,(GameObject g) => {
							p.otherMeshPanel = g;
						} ));
					} else {
						p.otherMeshPanel = CreateMesh (temp_dev [1], p);
					}
					if (isCoroutine) {
						while (p.otherMeshPanel == null) {
							yield return null;
						}
					}
					p.otherMeshPanel.renderer.material = MaterialManager.GetMaterial(new DiffuseMaterialInfo(materialDomein + p.otherMaterialName,GetMaterialScale()));
					p.otherMeshPanel.tag = "Terrain";
					p.otherMeshPanel.name = "SubMesh";
					// Parenting to the main mesh makes the sub-mesh move and be destroyed with it.
					p.otherMeshPanel.transform.parent = p.meshPanel.transform;
					if (isCoroutine) {
						yield return null;
					}

					//部品用meshパネルの生成
					var Smooter_side = temp_dev [0].Vertexes.Filter(v => {
						// Vertices of the main plane that share grid x and y with some vertex of
						// the other plane form the seam between the two materials; Unique then
						// drops repeats by their string form.
						return !(temp_dev [1].Vertexes.Find (v2 => v.x == v2.x && v.y == v2.y) == null);
					}).Unique (v => v.ToString());
					if (isCoroutine) {
						yield return null;
					}
					// The walk below starts from a seam vertex on the grid border, where x or y is
					// 0 or DENSITY-1.
					var Smooter_border = Smooter_side.Find (v => {
                        return v.x == 0 || v.y == 0 || v.x == CreatePolygon.DENSITY-1 || v.y == CreatePolygon.DENSITY-1;
					});
					// Depth-first search for a path that visits every seam vertex once, stepping
					// only between 4-neighbours in the seam; it returns the ordered path, or null
					// when none exists from the given start. Example: a straight seam of 5
					// vertices is returned end to end once l holds 4.
					System.Func<ListX<Vertex>,Vertex,ListX<Vertex>> Search = null;
					Search = (ListX<Vertex> l, Vertex v) => {
						if (l.Count == Smooter_side.Count - 1) return l.Append(v);
						Vertex[] list = { v.right, v.up, v.down, v.left };
						for (int k = 0; k < 4; k++) {
							if (list [k] != null && !l.Contains (list [k]) && Smooter_side.Contains (list [k])) {
								var dev = Search (l.Append (v), list [k]);
								if (dev != null) {
									return dev;
								}
							}
						}
						return null;
					};
					if (isCoroutine) {
						yield return null;
					}
					// Smooter_side becomes the ordered seam, which SmootherPanel receives with
					// both materials at one thirtieth of the default tiling, (20, 20).
					Smooter_side = Search (new ListX<Vertex> (),Smooter_border);
					if (isCoroutine) {
						yield return null;
					}


					var smoother = new SmootherPanel(p,Smooter_side,materialDomein + p.otherMaterialName,GetMaterialScale(1f/30f),materialDomein+p.mainMaterialName,GetMaterialScale(1f/30f));
					if (isCoroutine) {
						yield return null;
					}
					// The smoother is started but not awaited, so the loop goes on while it
					// builds.
					StartCoroutine (smoother.MakePlane (p));
				} else {
					GameObject meshPanel = null;
					if (isCoroutine) {
						StartCoroutine (CreateMesh (plane, p,(GameObject g) => {
							meshPanel = g;
						} ));
					} else {
						meshPanel = CreateMesh (plane, p);
					}
					if (isCoroutine) {
						while (meshPanel == null) {
							yield return null;
						}
					}
					meshPanel.renderer.material = MaterialManager.GetMaterial(new DiffuseMaterialInfo(materialDomein + p.mainMaterialName,GetMaterialScale()));
					MapManager.alreadyRenderedMesh.Add(meshPanel);
					meshPanel.name = "" + p.indexX + "_" + p.indexY;
					meshPanel.tag = "Terrain";
					p.meshPanel = meshPanel;
				}

				if (isCoroutine) {
					yield return null;
				}
				// Each road index d pairs pathStart, pathEnd and pathId; an index past the end of
				// pathEnd or pathId throws while the arguments are read, and the catch logs the
				// three lengths.
				for (int d = 0; d < p.pathStart.Length; d++) {
					try{
				StartCoroutine(MakeRoad(p.pathStart[d],p.pathEnd[d],p,p.pathWidth,p.pathId[d],false));
					} catch {
						Debug.LogError("length:"+p.pathStart.Length+" "+p.pathEnd.Length+" "+p.pathId.Length+"  ["+ p.indexX+","+p.indexY+"]" );
					}
					if (isCoroutine) {
						yield return null;
					}
				}
				{
					// Seeding with 10000 times randomSeed gives the same random sequence for a
					// panel on each build (randomSeed 0.1234 gives seed 1234); yielding after
					// every 51 props keeps a frame short.
					var random = new System.Random((int)(10000*p.randomSeed));
					var count = p.propModel.Count;
					var ecount = 0;
					for (int i3 = 0; i3 < count; i3++) {
						PropManager.props.Add(p.propModel[i3].Make(p,random));
						ecount++;
						if (ecount > 50) {
							ecount = 0;
							if (isCoroutine) {
								yield return null;	
							}
						} 
					}
				}
				if (isCoroutine) {
					yield return null;
				}

				MakeBridge (p);
				if (isCoroutine) {
					yield return null;
				}
				{
					//壁を横呼び出し.
					ListX<Vector3> wallCross = new ListX<Vector3>();
					Vector3 dev;
					if((dev = GetWallCrossPoint(p.ToVector3(),p.bottom.ToVector3())) != Vector3.zero) wallCross.Add(dev);
					if((dev = GetWallCrossPoint(p.ToVector3(),p.right.ToVector3())) != Vector3.zero) wallCross.Add(dev);
					if((dev = GetWallCrossPoint(p.right.ToVector3(),p.right_bottom.ToVector3())) != Vector3.zero) wallCross.Add(dev);
					if((dev = GetWallCrossPoint(p.bottom.ToVector3(),p.right_bottom.ToVector3())) != Vector3.zero) wallCross.Add(dev);
					if (wallCross.Count == 0) {
						//illegal.
					} else if(wallCross.Count == 2){
						StartCoroutine(MakeRoad(wallCross[0],wallCross[1],p,WALL_ROAD_WIDTH,0,true));
					} else {
						Debug.LogWarning("[CreatePolygon] invalid wall collision count : " + wallCross.Count);
					}

					// Panels without rivers get one dropped item at a random spot in the panel
					// rectangle, kept only when that spot is more than 10100 from (3000, 3000),
					// that is, outside the circle; UnityEngine.Random is used, so unlike props the
					// spot does not follow randomSeed.
					if (p.riverStart.Length == 0) {
						var dis = (p.right_bottom.ToVector3 () - p.ToVector3 ());
						Vector3 pos = p.ToVector3 () + new Vector3 (Random.value * dis.x, 0, Random.value * dis.z);
						if ((ScreenUtil.ConvertVec (pos) - new Vector2 (3000, 3000)).magnitude > 10100f) {
							var item = DroppedItemManager.Instantiate (p.levelBand, pos);
							if (item != null) {
								item.transform.parent = p.meshPanel.transform;
							}
						}
					}
				}
				if (isCoroutine) {
					yield return null;
				}
			}
		}
		if (OnFinished != null) {
			OnFinished ();
			OnFinished = null;
		}
	}

	/// <summary>
	/// Intersects the segment start to end with the circle of radius 10100 centred at x=3000,
	/// z=3000: with x = b + a·t and z = d + c·t the circle gives h·t² + i·t + k = 0. A root
	/// strictly between 0 and 1 is the crossing, t1 checked first; Vector3.zero means no crossing.
	/// Example: (3000,0,3000) to (3000,0,23200) gives i = 0, t1 = 10100/20200 = 0.5, point
	/// (3000,0,13100).
	/// </summary>
	static Vector3 GetWallCrossPoint(Vector3 start,Vector3 end){
		var a = (end - start).x;
		var b = start.x;
		var c = (end - start).z;
		var d = start.z;
		var e = b - 3000;
		var f = d - 3000;
		var g = 10100f;
		var h = a*a + c*c;
		var i = 2*(c*f + a*e);
		var k = f*f + e*e - g*g;
		var l = i*i - 4*h*k;
		if(l < 0) {
			return Vector3.zero;
		}
		var t1 = (-i + Mathf.Sqrt(l)) / (2*h);
		var t2 = (-i - Mathf.Sqrt(l)) / (2*h);
		if (t1 > 0 && t1 < 1) {
			return t1 * (end - start) + start; 
		}
		if (t2 > 0 && t2 < 1) {
			return t2 * (end - start) + start; 
		}
		return Vector3.zero;
	}
	/// <summary>
	/// Gets the sepalater.
	/// </summary>
	/// <returns>The sepalater.</returns>
	/// <param name="plane">Plane.</param>
	/// <param name="p">P.</param>
	ListX<Vertex> GetSepalater(MeshPlane plane,Panel p){
		// Returns the grid vertices along the separator curve, or null when otherMaterialName is
		// "-" or either endpoint is missing or not an edge vertex of the plane.
		var anotherMater = p.otherMaterialName;
		var densaty = WALL_ROAD_DEST;
		if (anotherMater == "-") {
			return null;
		}
		var Start = GetPlaneVertex (p.sepalatorStart,p,plane);
		var End = GetPlaneVertex (p.sepalatorEnd,p,plane);
		if (Start == null || End == null) {
			Debug.LogError ("[GetSepalator] start or end is not in Panel.("+p.indexX+","+p.indexY+")");
			return null;
		}
		if (!(Start.isEdge && End.isEdge)) {
			Debug.LogWarning("[GetSepalator] start or end is not in Edge.("+p.indexX+","+p.indexY+")");
			var raw = new ListX<Vertex>(new Vertex[]{GetPlaneVertex(p.sepalatorStart,p,plane),GetPlaneVertex(p.sepalatorEnd,p,plane)});
			Debug.LogWarning(new MeshPlane(raw).ToString());
			return null;
		}
		// GetEdge returns forward for an endpoint on a line of constant x, which makes isAxisX
		// true; the quarter-circle shape is chosen when start and end lie on different kinds of
		// edge.
		var isAxisX = GetEdge (p,p.sepalatorStart).z > 0.5f; 
		var func = RoadCurve (p.sepalatorStart, p.sepalatorEnd, isAxisX, GetEdge (p, p.sepalatorStart) != GetEdge (p, p.sepalatorEnd));
		var points = XZSplit (densaty * 2 - 1, func, isAxisX);
		var local_pos = p.ToVector3 ();
		ListX<Vertex> result = new ListX<Vertex>();
		int x, y;
		// Each sample is offset from the panel corner, divided by the cell size and floored to
		// pick a grid vertex, with the second component of the 2D offset choosing the first index,
		// as in GetPlaneVertex. Samples landing on an already chosen x and y add nothing.
		foreach (var vector in points) {
			var convertVec = (vector - local_pos).ToVector2();
			float nowDensity = 134.33333f;
			x = Mathf.FloorToInt (convertVec.y / nowDensity);
			y = Mathf.FloorToInt (convertVec.x / nowDensity);
			var res = plane.Get (x, y);
			if (res != null && result.Find(vertex => vertex.x == res.x && vertex.y == res.y) == null) {
				result.Add (res);
			}
		}
		// A vertex with exactly one neighbour in the set is a loose end; the neighbour opposite
		// its one link is added, extending the line by a step. The loop runs over a snapshot, so
		// added vertices are not checked again, and Start and End stay as the ends.
		foreach (var vertex in result.ToArray()) {
			if (vertex == Start || vertex == End) {
				continue;
			}
			var list = new ListX<Vertex> (new Vertex[]{ vertex.right,vertex.left, vertex.down,vertex.up});
			if (list.Map(_v => {
				return result.Contains(_v) ? 1 : 0;
			}).ReduceLeft((_a,_b) => _a + _b) == 1) {
				if (result.Contains (vertex.left)) {
					result.Add (vertex.right);
				}
				if (result.Contains (vertex.right)) {
					result.Add (vertex.left);
				}
				if (result.Contains (vertex.up)) {
					result.Add (vertex.down);
				}
				if (result.Contains (vertex.down)) {
					result.Add (vertex.up);
				}
			}
		}
		return result;
	}


	/// <summary>
	/// Same lookup GetSepalater applies to curve samples, so an endpoint maps to the vertex the
	/// sampled curve begins from.
	/// </summary>
	Vertex GetPlaneVertex(Vector3 vector,Panel p,MeshPlane plane){
		var nowDensity = 134.33333f;
		var convertVec = (vector - p.ToVector3 ()).ToVector2();
		return plane.Get (Mathf.FloorToInt (convertVec.y / nowDensity), Mathf.FloorToInt(convertVec.x / nowDensity));
	}

	/// <summary>
	/// Places a copy of the Outdoor/Cube resource at each point, under parent and with the given
	/// name, to show points in the scene.
	/// </summary>
	public static void DebugPlot(ListX<Vector3> points,Transform parent = null,string name = "DebugPlot"){
		points.ForEach (s => {
			var gobj = (GameObject)Instantiate(Resources.Load ("Outdoor/Cube"), s, Quaternion.identity);
			gobj.transform.parent = parent;
			gobj.name = name;
		});
	}
	/// <summary>
	/// Same as above for any item type, with position and name taken from the given functions and
	/// the height forced to 0.
	/// </summary>
	void DebugPlot<T>(ListX<T> objects,System.Func<T,Vector3> vec,System.Func<T,string> name,Transform parent = null){
		objects.ForEach (o => {
			var gobj = (GameObject)Instantiate(Resources.Load ("Outdoor/Cube"), ScreenUtil.ChangeY(vec(o),0), Quaternion.identity);
			gobj.transform.parent = parent;
			gobj.name = name(o);
		});
	}

	/// <summary>
	/// Checks the devision.
	/// </summary>
	/// <returns>The devision.</returns>
	/// <param name="raw">Raw.</param>
	/// <param name="res">Res.</param>
	/// <param name="now">Now.</param>
	/// <param name="start">Start.</param>
	ListX<Vertex> CheckDevision(ListX<Vertex> raw,ListX<Vertex> res,Vertex now,Vertex start){
		// Depth-first walk through raw from now, never revisiting a vertex already in res, that
		// ends at the first edge vertex differing from start in both x and y; returns the path
		// ending with that vertex, or null.
		if (now == null) {
			return null;
		}
		if (res.Contains (now)) {
			return null;
		}
		if (!raw.Contains (now)) {
			return null;
		}
		if (now.isEdge && now.x != start.x && now.y != start.y) {
			return res.Append (now);
		}
		Vertex[] n = {now.right,now.left,now.down,now.up};
		for (int i = 0; i < 4; i++) {
			var r = CheckDevision (raw, res.Append (now), n [i], start);
			if (r != null) {
				return r;
			}
		}
		if (res.Count == 0) {
            Debug.LogWarning ("[CheckDevision] No Result Found.");
		}
		return null;
	}


	/// <summary>
	/// For each parameter in p.riverBridge, finds a point on river 0, steps across the river one
	/// unit at a time until the terrain rises above BRIDGE_Y_THRESHOLD on one bank, then steps back
	/// over the water by one bridge length per segment at BRIDGE_Y until land is reached again.
	/// Segments reach PropManager.props only when both banks are found inside the panel.
	/// </summary>
	void MakeBridge(Panel p) {
		var t = new GameObject ();
		var trans = t.transform;
		// The prefab is instantiated only to measure the distance between its head and tail
		// children, which becomes the step between segments, and then destroyed.
		var bridge = (GameObject)(Instantiate (Resources.Load ("Outdoor/Bridge")));
		var width = (bridge.transform.FindChild ("head").position - bridge.transform.FindChild ("tail").position).magnitude;
		Destroy (bridge);
		foreach(var riverPos in p.riverBridge) {
			var func = RiverCurve(p, 0);
			var point = func(riverPos);
			// Sampling the curve ROAD_Y_OFFSET before and after the bridge parameter estimates the
			// river's direction; turning it by (−z, 0, x) gives vec, pointing across the river.
			var side1 = func (riverPos - ROAD_Y_OFFSET);
			var side2 = func (riverPos + ROAD_Y_OFFSET);
			var vec = (side2 - side1).normalized;
			vec = new Vector3 (-vec.z, 0, vec.x);
			int forceBreak = 0;
			// forceBreak caps the bank search at 1000 one-unit steps.
			while(p.isInside(point) && forceBreak < 1000) {
				if (GetMeshPosition (p, point).y > BRIDGE_Y_THRESHOLD) {
					break;
				}
				point -= vec;
				forceBreak++;
			}
			if (forceBreak == 1000) {
				Debug.LogError ("[MakeBrigde] Brigde is Too Long. (" + p.ToString() + ")");
				continue;
			}
			if (!p.isInside (point)) {
				Debug.LogError ("[MakeBrigde] start point is not found. (" + p.ToString() + ")");
				continue;
			}
			// One step back from the bank, so the first segment starts over the last low point.
			point += vec;
			forceBreak = 0;
			var props = new ListX<PropManager.Prop> ();
			while (p.isInside(point) && forceBreak < 1000) {
				point = ScreenUtil.ChangeY (point,BRIDGE_Y);
				// t is a scratch object whose LookAt gives the rotation facing along vec for every
				// segment.
				t.transform.position = point;
				t.transform.LookAt (t.transform.position + vec);
				props.Add(new PropManager.Prop ("Outdoor/Bridge", point, t.transform.rotation, "Bridge"));
				if (GetMeshPosition (p, point).y > BRIDGE_Y_THRESHOLD) {
					break;
				}
				point += vec * width;
			}
			if (forceBreak == 1000) {
				Debug.LogError ("[MakeBrigde] Brigde is Too Long. (" + p.ToString() + ")");
				continue;
			}
			if (!p.isInside (point)) {
				Debug.LogError ("[MakeBrigde] end point is not found. (" + p.ToString() + ")");
				continue;
			}
			PropManager.props += props;
		}
		Destroy (t.gameObject);
	}

	/// <summary>
	/// For each river, samples 100 points along its curve, appends them to p.riverPoints and shifts
	/// every grid vertex's height by GetRiverDepth. The arrays passed in are changed in place and
	/// then returned.
	/// </summary>
	Vector3[][] MakeRiver(Vector3[][] vertex,Panel p){
		if (p.riverStart.Length == 0) {
			return vertex;
		}
		for (int i = 0; i < p.riverStart.Length; i++) {
			var density = WALL_ROAD_DEST;
			var func = RiverCurve (p, i);
			var rivers = XZSplit(density - 1,func,GetEdge(p,p.riverStart[i]).z > 0.5f);
			p.riverPoints += new ListX<Vector3>(rivers);
			for (int j = 0; j < vertex.Length; j++) {
				for (int k = 0; k < vertex.Length; k++) {
					var depth = GetRiverDepth (vertex [j] [k], p, i, rivers);
					vertex [j] [k] = ScreenUtil.ChangeY (vertex [j] [k], vertex [j] [k].y + depth);
				}
			}
		}
		return vertex;
	}

	/// <summary>
	/// Finds the nearest river sample; its index i gives the fraction i/l along the river, which
	/// interpolates depth and width between the river's start and end values. Within width the
	/// shift is depth·(1 − √(2M − M²)) with M = distance/width: M=0 gives full depth, M=0.5 about
	/// 0.134·depth, M=1 zero, a rounded bank. Farther points get 0.
	/// </summary>
	float GetRiverDepth(Vector3 pos,Panel p,int riverIndex,Vector3[] rivers){
		float min = 100000;
		float depth = 0;
		float width = 0;
		float l = rivers.Length;
		for (int i = 0; i < l; i++) {
			var vec = rivers [i];
			if (min > ScreenUtil.ConvertVec (vec - pos).magnitude) {
				min = ScreenUtil.ConvertVec (vec - pos).magnitude;
				depth = i / l * (p.riverDepthEnd [riverIndex] - p.riverDepthStart [riverIndex]) + p.riverDepthStart [riverIndex];
				width = i / l * (p.riverWidthEnd [riverIndex] - p.riverWidthStart [riverIndex]) + p.riverWidthStart [riverIndex];
			}
		}
		if (min < width) {
			var M = min / width;
			return depth * (1 - Mathf.Sqrt (2 * M - M*M));
		} else {
			return 0;
		}
	}

	/// <summary>
	/// The curve's axis is chosen from the kind of edge the river's start lies on.
	/// </summary>
	System.Func<float,Vector3> RiverCurve(Panel p,int riverIndex){
		var isAxisX = GetEdge (p,p.riverStart[riverIndex]).z > 0.5f;
		return RoadCurve (p.riverStart[riverIndex], p.riverEnd[riverIndex], isAxisX, GetEdge(p,p.riverStart[riverIndex]) != GetEdge(p,p.riverEnd[riverIndex]));
	}

	/// <summary>
	/// Pipeline: build a curve, sample 150 points, make two side rails, add points where the rails
	/// cross terrain cell lines, compute UVs, then make a mesh under the panel's main mesh with the
	/// Outdoor/Road material. Boundary roads use EdgeCurve sampled evenly by parameter; others use
	/// RoadCurve through XZSplit. It yields between stages, so p.meshPanel must be set by the time
	/// the last step runs.
	/// </summary>
	IEnumerator MakeRoad(Vector3 RoadStart,Vector3 RoadEnd,Panel p,float width,int roadId,bool isWallRoad = false){
		var isAxisX = GetEdge (p,RoadStart).z > 0.5f; 
		var temp = new Vector3[300];
		System.Func<float,Vector3> curve = null;
		if (isWallRoad) {
			curve = EdgeCurve (RoadStart, RoadEnd);
		} else {
			curve = RoadCurve (RoadStart, RoadEnd, isAxisX, GetEdge(p,RoadStart) != GetEdge(p,RoadEnd));
		}

		Vector3[] roads;
		if (isWallRoad) {
			roads = Split (ROAD_DENSITY - 1 , curve);
		} else {
			roads = XZSplit (ROAD_DENSITY - 1, curve,isAxisX);
		}
		yield return null;
		var temp2 = MakeRoadMesh (p, roads, width,ROAD_Y_OFFSET);
		var temp3 = MakeRoadFrexible (p, temp2,ROAD_Y_OFFSET);
		yield return null;
		var newUV = MakeRoadUV (temp3,0.25f / width);
		yield return null;

		var plane = new MeshPlane (temp3);
		yield return null;
		var meshPanelRoad = CreateMesh (plane.vertexArray, newUV, plane.triangles,p);
		yield return null;
		if (isWallRoad) {
			meshPanelRoad.name = "road";
		} else {
			meshPanelRoad.name = "road_" + roadId;
		}
		meshPanelRoad.transform.parent = p.meshPanel.transform;
		meshPanelRoad.tag = "Terrain";
		meshPanelRoad.renderer.material = (Material)Resources.Load ("Outdoor/Road");
	}
	/// <summary>
	/// u grows with j/ROAD_DENSITY times the length of the first rail times const_repeat, so the
	/// texture repeats by road length; v is the rail index when there are two rails. Example: a
	/// 3000-long rail with width 30 gives u = 0.5·3000·(0.25/30) = 12.5 at j = 75.
	/// </summary>
	Vector2[] MakeRoadUV(Vector3[][] roads ,float const_repeat){
		float distance = 0;
		int count_per_line = roads[0].Length;
		for (int j = 1; j < count_per_line; j++) {
			distance += (roads [0][j] - roads [0][j - 1]).magnitude;
		}
		var res = new Vector2[count_per_line * roads.Length];
		for (int i = 0; i < roads.Length; i++) {
			for (int j = 0; j < count_per_line; j++) {
				//各長さがたが違うので、対に合わせている.
				var value1 = j / (float)ROAD_DENSITY * distance * const_repeat;
				var value2 = ((float)i / (float)roads.Length)-1 ;
				if (roads.Length == 2) {
					res [i * count_per_line + j] = new Vector2 (value1, i);
				} else {
					res [i * count_per_line + j] = new Vector2 (value1, value2);
				}
			}
		}
		return res;
	}

	/// <summary>
	/// At each centre point, the direction from the previous to the next point, turned 90 degrees,
	/// is the sideways vector; the rails sit at −width/2 and +width/2 along it, clamped into the
	/// panel by VectorMax and set to terrain height plus Yoffset. At the first and last point the
	/// missing neighbour is built from the one real neighbour and ScreenUtil.GetShadow against the
	/// edge from GetEdge. forcemat 1 swaps the rails.
	/// </summary>
	Vector3[][] MakeRoadMesh(Panel p,Vector3[] roads,float width,float Yoffset,int forcemat = -1){
		var res = new Vector3[2][];
		res [0] = new Vector3[roads.Length];
		res [1] = new Vector3[roads.Length];

		for (int j = 0; j < roads.Length; j++) {
			Vector2 prev,next;
			if (j == 0) {
				var edge = ScreenUtil.ConvertVec (GetEdge (p, roads [j]));
				next = ScreenUtil.ConvertVec (roads [1]);
				var toNeighbour = next - ScreenUtil.ConvertVec (roads [j]);
				prev = next - 2 * (toNeighbour - ScreenUtil.GetShadow (toNeighbour, edge));
			} else if (j == roads.Length - 1) {
				var edge = ScreenUtil.ConvertVec (GetEdge (p, roads [j]));
				prev = ScreenUtil.ConvertVec (roads [roads.Length - 2]);
				var toNeighbour = prev - ScreenUtil.ConvertVec (roads [j]);
				next = prev - 2 * (toNeighbour - ScreenUtil.GetShadow (toNeighbour, edge));
			} else {
				prev = ScreenUtil.ConvertVec (roads [j - 1]);
				next = ScreenUtil.ConvertVec (roads [j + 1]);
			}
			var side = (ScreenUtil.ConvertVec (next) - ScreenUtil.ConvertVec (prev)).normalized;
			side = new Vector3 (side.z, 0, -side.x);
			bool isReverseMat = false;
			if (forcemat != -1) {
				isReverseMat = forcemat == 1;
			}
			for (int i = 0; i < 2; i++) {
				var index = i;
				if (isReverseMat) {
					index = 1 - i;
				}
				var corner = VectorMax (p, roads [j] + side * (width * index - width / 2));
				res [i] [j] = ScreenUtil.ChangeY (corner, GetMeshPosition (p, corner).y + Yoffset);
			}
		}
		return res;
	}

	/// <summary>
	/// For each rail segment it collects where the segment crosses the terrain grid: the cell's
	/// diagonal when both ends share a cell, else the shared side, or four axis-aligned lines at
	/// the corner when cells meet at one corner, plus both diagonals. Heights come from
	/// GetMeshPosition, so the road follows the triangle breaks. Only these crossings plus each
	/// rail's first and last points are kept.
	/// </summary>
	Vector3[][] MakeRoadFrexible(Panel p,Vector3[][] res,float offsetY){
		var inner = new ListX<Vector3>[2];
		for (int p2 = 0; p2 < 2; p2++) {
			inner[p2] = new ListX<Vector3>();
		}
		//交点を検出する
		for (int j = 1; j < res[0].Length; j++) {
			for (int p2 = 0; p2 < 2; p2++) {
				Cell c1 = GetCell (p,res [p2] [j - 1]);
				Cell c2 = GetCell (p,res [p2] [j]);
				ListX<VectorSet> sides;
				if (c1.Equals (c2)) {
					sides = new ListX<VectorSet>(new VectorSet[]{c1.Diagonal});
				} else {
					ListX<Cell.Vertex> vertice = c1.GetSharedVertexes (c2);
					if (vertice.Count == 1) {
						var shortness = 137.93103f;
						sides = new ListX<VectorSet>(new VectorSet[]{new VectorSet(Vector3.right * shortness, vertice[0].position), new VectorSet(Vector3.right * -shortness, vertice[0].position),
							new VectorSet(Vector3.forward * shortness, vertice[0].position), new VectorSet(Vector3.forward * -shortness, vertice[0].position)});
					} else {
						if (c1.GetSharedSide (c2) == null) {
							Debug.LogWarning ("shared is null : "+c1.leftup+"/"+c2.leftup);
						}
						sides = new ListX<VectorSet> (new VectorSet[]{ c1.GetSharedSide (c2) });
					}
					sides = sides.Append(c1.Diagonal).Append(c2.Diagonal);
				}
				sides.ForEach (vec => {
					var temp = ScreenUtil.VectorCross (new VectorSet (res [p2] [j]- res [p2] [j - 1], res [p2] [j - 1]), vec);
					if (temp != null && temp.IsInside) {
						inner [p2].Add (GetMeshPosition (p,temp.position,offsetY));
					}	
				});
			}
		}
		for (int i = 0; i < 2; i++) {
			inner [i] = inner [i].Cons (res [i] [0]).Append (res [i] [res [i].Length - 1]);
		}
		// The shorter rail is padded by repeating its last point so both rows have the same count.
		if (inner [0].Count != inner [1].Count) {
			for (int h = 0; h < 2; h++) {
				var negativeP = Mathf.Abs (h - 1);
				while (inner [h].Count < inner [negativeP].Count) {
					inner [h].Add (inner [h].Last);
				}
			}
		}
		var finalRes = new Vector3[2][];
		finalRes [0] = inner [0].ToArray ();
		finalRes [1] = inner [1].ToArray ();
		return finalRes;
	}

	/// <summary>
	/// Clamps x and z into the rectangle spanned by the panel's corner and its right-bottom
	/// neighbour, keeping y. Example: with corners at x=0 and x=100, x=−5 becomes 0.
	/// </summary>
	Vector3 VectorMax(Panel p,Vector3 vec){
		return new Vector3 (Mathf.Max (p.ToVector3 ().x, Mathf.Min (p.right_bottom.ToVector3().x, vec.x)), vec.y, Mathf.Max (p.ToVector3 ().z, Mathf.Min (p.right_bottom.ToVector3().z, vec.z)));
	}

	/// <summary>
	/// Classifies a point by its rounded coordinates: x a multiple of 4000 gives forward, else z a
	/// multiple of 4000 gives right, else a warning and Vector3.zero. Example: (8000, 0, 1234)
	/// gives forward. Callers test z &gt; 0.5, so zero is treated like right.
	/// </summary>
	public static Vector3 GetEdge(Panel p,Vector3 pos) {
		if (Mathf.RoundToInt (pos.x) % 4000 == 0) {
			return Vector3.forward;
		}
		if (Mathf.RoundToInt (pos.z) % 4000 == 0) {
			return Vector3.right;
		}
		Debug.LogWarning ("[GetEdge] road-edge of ["+p.indexX+","+p.indexY+"] "+ pos + "is not in Edge!");
		return Vector3.zero;
	}

	/// <summary>
	/// Uses the plane's own triangles, unlike the coroutine overload below.
	/// </summary>
	public static GameObject CreateMesh(MeshPlane plane,Panel p){
		return CreateMesh(plane.vertexArray,plane.uv,plane.triangles,p);
	}

	/// <summary>
	/// Builds the triangle list while yielding: it walks the plane row by row and, for each quad
	/// whose four corners are not all isFromOther, adds the triangles (right-down, down, here) and
	/// (here, right, right-down), then moves right. At a row's end it jumps to the first existing
	/// vertex of the next row; the walk stops at a vertex with no right, no down and no next row.
	/// </summary>
	public static IEnumerator CreateMesh(MeshPlane plane,Panel p,System.Action<GameObject> callback){
		var arr = plane.vertexArray;
		yield return null;
		var uv = plane.uv;
		yield return null;
		ListX<Vertex> res = new ListX<Vertex> ();
		Vertex now = plane.Vertexes.Head;
		int dev = 0;
		while (true) {
			if (now.right == null && now.down == null && plane.Vertexes.Find(v => v.y == now.y + 1) == null) {
				break;
			}
			if (now.right == null) {
				int a = 0;
				while(plane.Get(a, now.y + 1) == null && a <= DENSITY) {
					a++;
				}
				// No vertex in the next row within DENSITY+1 columns ends the walk with an error.
				if (a > DENSITY) {
					Debug.LogError ("Irrigal Break. ( right is null )");
					break;
				}
				now = plane.Get(a, now.y + 1);
				continue;
			}
			if (now.down == null) {
				now = now.right;
				continue;
			}
			if (now.right.down == null) {
				int a = 0;
				while(plane.Get(a, now.y + 1) == null && a <= DENSITY) {
					a++;
				}
				if (a > DENSITY) {
					Debug.LogError ("Irrigal Break. ( rightdown is null )");
					break;
				}
				now = plane.Get (a, now.y + 1);
				continue;
			}
			if (now.isFromOther && now.down.isFromOther && now.right.isFromOther && now.right.down.isFromOther) {
				now = now.right;
				continue;
			}
			now = now.right.down;
			res.Add (now);
			now = now.left;
			res.Add (now);
			now = now.up;
			res.Add (now);
			res.Add (now);
			now = now.right;
			res.Add (now);
			now = now.down;
			res.Add (now);
			now = now.up;
			dev++;
			if (dev > 10) {
				dev = 0;
				yield return null;
			}
		}
		// Indices are positions in plane.Vertexes but are used with plane.vertexArray, so both
		// must list the vertices in the same order.
		ListX<int> result = new ListX<int> ();
		dev = 0;
		foreach (var vertex in res) {
			result.Add (plane.Vertexes.IndexOf (vertex));
			dev++;
			if (dev > 50) {
				dev = 0;
				yield return null;
			}
		}
		callback (CreateMesh (arr,uv,result.ToArray(),p));
	}

	/// <summary>
	/// Creates the mesh.
	/// </summary>
	/// <returns>The mesh.</returns>
	/// <param name="varr">Varr.</param>
	/// <param name="newUV">New U.</param>
	/// <param name="p">P.</param>
	public static GameObject CreateMesh(Vector3[] varr, Vector2[] newUV ,int[] tarr, Panel p){
		// Vertices are assigned before triangles because Unity checks triangle indices against the
		// current vertex count. One Mesh is shared by collider and filter, so the raycasts in
		// GetMeshPosition hit the surface that is drawn.
		var mesh = new Mesh();
		mesh.vertices = varr;
		mesh.uv = newUV;
		mesh.triangles = tarr;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		var gobj = (GameObject)(Instantiate (self.meshPrehab));
		gobj.GetComponent<MapMesh> ().panel = p;
		gobj.transform.position = Vector3.zero;
		gobj.transform.parent = self.transform;
		gobj.GetComponent<MeshCollider> ().sharedMesh = mesh;
		gobj.GetComponent<MeshFilter> ().sharedMesh = mesh;
		gobj.GetComponent<MeshFilter> ().sharedMesh.name = "myMesh";
		gobj.isStatic = true;
		return gobj;
	}

	/// <summary>
	/// Starts from the height interpolated from p.vertex, then casts a ray from 1 unit above that
	/// point straight down for up to 10 units; a hit on any collider, roads included, gives the
	/// height, otherwise the interpolated height is used. Only y changes, plus offsetY.
	/// </summary>
	public static Vector3 GetMeshPosition(Panel p,Vector3 pos, float offsetY = 0){
		RaycastHit hit;
		var vec2 = _GetMeshPosition (p, pos);
		if(Physics.Raycast (vec2 + Vector3.up * 1, Vector3.down,out hit, 10f)) {
			return ScreenUtil.ChangeY (pos, hit.point.y + offsetY);
		} else {
			return ScreenUtil.ChangeY (pos, vec2.y + offsetY);
		}
	}

	/// <summary>
	/// Gets the mesh position.
	/// </summary>
	/// <returns>The mesh position.</returns>
	/// <param name="p">P.</param>
	/// <param name="pos">Position.</param>
	/// <param name="offset">Offset.</param>
	public static Vector3 _GetMeshPosition(Panel p,Vector3 pos,float offset = 0){
		// Splits the cell holding pos along its leftdown to rightup diagonal into two triangles
		// and takes the height from whichever contains pos; if neither does, y becomes 0 plus
		// offset and a warning is logged. A result more than 20 away horizontally from pos is also
		// logged.
		if (!p.isInside (pos)) {
			Debug.LogWarning("[GetMeshPosition] position "+pos+" is not in Panel. "+p.Size);
		}
		var gain = 137.93103f;
		var cell = GetCell(p,pos);
		var triangleA = new Triangle (cell.leftup.position,cell.rightup.position,cell.leftdown.position);
		var triangleB = new Triangle (cell.rightdown.position,cell.rightup.position,cell.leftdown.position);

		Vector3 res;
		if (triangleA.IsIn (pos)) {
			res = triangleA.GetPositionY (pos, 0);
		} else if (triangleB.IsIn (pos)) {
			res = triangleB.GetPositionY (pos,0);
		} else {
			res = Vector3.zero;
			Debug.LogWarning ("pos -- " + pos + " // " + cell.ToString());
		}
		if ((ScreenUtil.ChangeY (pos, 0) - ScreenUtil.ChangeY (res, 0)).magnitude > 20) {
			Debug.LogWarning ("[GetMeshPosition] position calclation is maybe wrong! \nConversion is " +pos+ " -> "+res+" (amount:"+(ScreenUtil.ChangeY (pos, 0) - ScreenUtil.ChangeY (res, 0)).magnitude+")");
		}
		return ScreenUtil.ChangeY (pos, res.y + offset);
	}

	/// <summary>
	/// Gets the cell.
	/// </summary>
	/// <returns>The cell.</returns>
	/// <param name="p">P.</param>
	/// <param name="pos">Position.</param>
	public static Cell GetCell(Panel p,Vector3 pos) {
		var gain = 137.93103f;
		// Indices are the offset from the panel corner divided by the cell size and floored,
		// capped at DENSITY-2 (28) so that x+1 and y+1 stay within 30 vertices; negative offsets
		// are not raised, and GetVertex then returns null for them.
		int x = Mathf.Min(CreatePolygon.DENSITY-2, Mathf.FloorToInt ((pos.x - p.ToVector3 ().x)/ gain));
		int y = Mathf.Min(CreatePolygon.DENSITY-2,Mathf.FloorToInt ((pos.z - p.ToVector3 ().z)/ gain));
		return new Cell(GetVertex (p,x,y),GetVertex (p,x + 1,y),GetVertex (p,x,y + 1),GetVertex (p,x + 1,y + 1));
	}

	static Cell.Vertex GetVertex(Panel p,int x,int y) {
		try{
			// Cell.Vertex receives the indices as y then x; any exception, such as an index out of
			// range, is logged and gives null.
			return new Cell.Vertex(p.vertex[x][y],y,x);
		} catch {
			Debug.LogWarning("[GetVertexPos] "+y+","+x+" is Out of range. range is " + p.vertex.Length);
		}
		return null;
	}

	/// <summary>
	/// Splits space into the specified num.
	/// </summary>
	/// <param name="num">Number.</param>
	/// <param name="curve">Curve.</param>
	public Vector3[] Split (int num,System.Func<float,Vector3> curve) {
		// Samples num+1 points at evenly spaced parameters 0, 1/num, … 1. Example: num 29 gives 30
		// points, the 15th at t = 14/29.
		var res = new Vector3[num + 1];
		for (int i = 0; i <= num; i++) {
			var t = (float)i / num;
			res [i] = curve (t);
		}
		return res;
	}
	public Vector3[] XZSplit (int num,System.Func<float,Vector3> curve,bool isAxisX) {
		// Samples num+1 points spaced evenly in the plane rather than by parameter. Points 0, 1
		// and num come from parameters 0, 1/num and 1. Each later point looks ahead from the one
		// before, in the direction of the last step, by the remaining planar distance divided by
		// the remaining steps, and turns that position's coordinate on the chosen axis into a
		// parameter by its share of the total change. This works for RoadCurve, whose coordinate
		// on that axis is linear in the parameter.
		var res = new Vector3[num + 1];
		res [0] = curve (0);
		res [1] = curve (1f / num);
		res [num] = curve (1);
		System.Func<Vector3,float> fx;
		if (isAxisX) {
			fx = v => {
				return v.x;
			};
		} else {
			fx = v => {
				return v.z;
			};
		}
		float diffX = fx(res [num] - res [0]);
		if (ScreenUtil.isInvalidValue (res [0])) {
			Debug.LogError ("[CreatePolygon] curve is wrong. (res[0] is " + res[0] + ")");
			return null;
		}
		if (ScreenUtil.isInvalidValue (res [num])) {
			Debug.LogError ("[CreatePolygon] curve is wrong. (res[num] is " + res[num] + ")");
			return null;
		}
		// Example: x running from 0 to 1000 with a look-ahead landing at x = 250 gives par = 0.25
		// and the point curve(0.25). Values from −0.1 to 1.1 are clamped to 0..1; others leave
		// Vector3.zero in that slot.
		for (int i = 2; i < num; i++) {
			var df = ScreenUtil.ConvertVec (res [num] - res [i - 1]).magnitude / (num - i+1);
			var j = ScreenUtil.ChangeY (res [i - 1] - res [i-2], 0).normalized;
			var par = (fx(res[i-1] + j * df) - fx(res[0])) / diffX;
			if (par > -0.1 && par < 1.1) {
				res [i] = curve (Mathf.Max (0f, Mathf.Min (1f, par)));
			} else {
				Debug.LogWarning("[XZSplit] Invalid Value :" + fx(res[i-1] + j * df));
				res[i] = Vector3.zero;
			}

		}
		return res;
	}

	/// <summary>
	/// x and z move linearly with a while height follows (1 − cos πa)/2, flat at both ends.
	/// Example: a = 0.5 gives the midpoint in x and z and the mean of the two heights; a = 0.25
	/// gives about 14.6% of the height change.
	/// </summary>
	public static System.Func<float,Vector3> Curve(Vector3 start,Vector3 end,float randomSeed) {
		return a => {
			var cos = (1f - Mathf.Cos(a * Mathf.PI)) / 2f;
			var pos = (end - start) * a + start;
			var h = (end.y - start.y) * cos + start.y;

			return new Vector3(pos.x,h,pos.z);
		};
	}

	public static System.Func<float,Vector3> Linear(Vector3 start,Vector3 end) {
		return a => {
			return (end - start) * a + start;
		};
	}

	/// <summary>
	/// The coordinate on the chosen axis (x when IsAxisX) and y move linearly; the other coordinate
	/// eases with (1 − cos πa)/2, or with IsSideAttach follows 1 − √(1 − a²), a quarter circle
	/// leaving start along the axis and bending towards end. Example: a = 0.5 gives 0.5 of that
	/// offset normally and about 0.134 with IsSideAttach.
	/// </summary>
	public static System.Func<float,Vector3> RoadCurve(Vector3 start,Vector3 end,bool IsAxisX,bool IsSideAttach) {
		return a => {
			var cos = (1f - Mathf.Cos(a * Mathf.PI)) / 2f;
			if (IsSideAttach) {
				cos = 1f - Mathf.Sqrt(1 - a * a);
			}
			var pos = (end - start) * a + start;
			if (IsAxisX) {
				return new Vector3(pos.x,pos.y,(end.z - start.z) * cos + start.z);
			} else {
				return new Vector3((end.x - start.x) * cos + start.x,pos.y,pos.z);
			}
		};
	}

	public static System.Func<float,float> SinCurve() {
		return a => {
			return Mathf.Sin(a * Mathf.PI);
		};
	}

	/// <summary>
	/// For parameter a, takes the point at a on the chord from start to end, draws a line through
	/// it perpendicular to the chord reaching 8000 each way, and returns where it meets the
	/// boundary circle via GetWallCrossPoint, so samples follow the arc between the two crossings;
	/// Vector3.zero is returned where the line misses.
	/// </summary>
	public static System.Func<float,Vector3> EdgeCurve(Vector3 start,Vector3 end) {
		return a => {
			var pos = (end - start) * a + start;
			var vec = (end - start);
			vec = new Vector3(vec.z,0,-vec.x);
			return GetWallCrossPoint(pos + vec.normalized * 2 * 4000f,pos - vec.normalized * 2 * 4000f);
		};
	}

	/// <summary>
	/// Example: the default gives (600, 600); a multiplier of 1/30 gives (20, 20).
	/// </summary>
	public static Vector2 GetMaterialScale(float multiplier = 1) {
		return new Vector2 (1, 1) * DEFAULT_TEXTURE_REPEAT * multiplier;
	}
	
}
