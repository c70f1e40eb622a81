using UnityEngine;

/// <summary>
/// One square of terrain as sent by the map server, plus the meshes built for it.
/// </summary>
public class Panel {
	/// <summary>
	/// x座標
	/// </summary>
	public int x { get; set; }
	
	/// <summary>
	/// y座標
	/// </summary>
	public int y { get; set; }
	
	/// <summary>
	/// z座標
	/// </summary>
	public int height { get; set; }
	
	/// <summary>
	/// X方向のインデックス
	/// </summary>
	public int indexX { get; set; }
	
	/// <summary>
	/// Y方向のインデックス
	/// </summary>
	public int indexY { get; set; }
	
	public int riverId { get; set; }
	
	/// <summary>
	/// 川の開始位置座標
	/// </summary>
	public Vector3[] riverStart { get; set; }
	
	/// <summary>
	/// 川の終点位置座標
	/// </summary>
	public Vector3[] riverEnd { get; set; }
	
	/// <summary>
	/// 川の始点深さ
	/// </summary>
	public float[] riverDepthStart { get; set; }

	/// <summary>
	/// 川の終点深さ
	/// </summary>
	public float[] riverDepthEnd { get; set; }

	/// <summary>
	/// 川の始点幅
	/// </summary>
	public float[] riverWidthStart { get; set; }

	/// <summary>
	/// 川の終点幅
	/// </summary>
	public float[] riverWidthEnd { get; set; }

	/// <summary>
	/// 川の橋
	/// </summary>
	public float[] riverBridge { get; set; }

	/// <summary>
	/// 道の幅
	/// </summary>
	public float pathWidth { get; set; }

	/// <summary>
	/// 道の番号
	/// </summary>
	public int[] pathId { get; set; }

	/// <summary>
	/// 道のスタート
	/// </summary>
	public Vector3[] pathStart { get; set; }

	/// <summary>
	/// 道のエンド
	/// </summary>
	public Vector3[] pathEnd { get; set; }

	public Vector3 sepalatorStart { get; set; }
	public Vector3 sepalatorEnd { get; set; }
	
	/// <summary>
	/// 材質名
	/// </summary>
	public string mainMaterialName { get; set; }
	/// <summary>
	/// その他の材質名
	/// </summary>
	public string otherMaterialName { get; set; }

	/// <summary>
	/// 領域番号
	/// </summary>
	public int RegionId{ get; set; }

	public int SubRegionId{ get; set; }

	/// <summary>
	/// 領域の中心
	/// </summary>
	public Vector3 RegionCenter{ get; set; }

	public Vector3 SubRegionCenter{ get; set; }

	public float randomSeed { get; set; }
	
	/// <summary>
	/// レベル帯
	/// </summary>
	public int levelBand { get; set; }

	public ListX<Vector3> riverPoints;

	public ListX<PropManager.PropModel> propModel;

	public Vector3[][] vertex;

	public Vector3 ToVector3(){
		return new Vector3 (x,height,y);
	}

	public Panel right;
	public Panel bottom;
	public Panel right_bottom;
	public Panel left;
	public Panel up;


	public GameObject meshPanel;
	public GameObject otherMeshPanel;
	public MeshPlane mainMeshPlane;

	public override string ToString ()
	{
		return "[ Panel:("+indexX+","+indexY+") ]";
	}

	/// <summary>
	/// Square from (x, y) in world x/z, with the side PANEL_SIZE.
	/// </summary>
	public Rect Size {
		get {
			return new Rect(ToVector3().x,ToVector3().z,MapManager.PANEL_SIZE,MapManager.PANEL_SIZE);
		}
	}

	/// <summary>
	/// ある座標がこのPanelの主の範囲内ならtrue
	/// </summary>
	public bool isOnMain(Vector3 v){
		// Errors in the cell lookup count as on main.
		Cell cell = CreatePolygon.GetCell (this, v);
		if(cell.rightup == null || cell.leftdown == null || cell.rightdown == null || cell.leftup == null){
			Debug.LogError("[isOnMain] cell contains null.");
			return true;
		}
		// Checks the four corners (0,0),(0,1),(1,0),(1,1) from the cell's top-left; all must lie
		// in the main plane.
		for (int i=0;i<4;i++) {
			if (mainMeshPlane.Vertexes
				.Find (vs => vs.x == cell.leftup.x + i / 2 && vs.y == cell.leftup.y + i % 2) == null) {
				return false;
			}
		}
		return true;
	}

	public bool isInside(Vector3 pos){
		return ScreenUtil.VecInRect (ScreenUtil.ConvertVec (pos), Size);
	}
}
