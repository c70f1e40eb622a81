/*
 * Holds a grid of Vertex objects addressed by integer x and y indexes and turns them into Unity
 * mesh arrays; the string dumps and the sort assume indexes below 30. Neighbours are not stored:
 * each Vertex searches its plane's list, so Recalclate has to run once vertexes move to a new
 * plane. Divide flood-fills from the head vertex up to a separator line, giving a main part and
 * the rest, with bordering vertexes shared into main and some copied in flagged isFromOther.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshPlane
{
	/// <summary>
	/// 回転角。
	/// </summary>
	public float rotation;

	private ListX<Vertex> vertexes;

	public MeshPlane(Vector3[][] vecs){
		vertexes = new ListX<Vertex>();
		for(int i=0;i<vecs.Length;i++){
			for(int j=0;j<vecs[i].Length;j++){
				Vertex v = new Vertex(this);
				v.position = vecs[i][j];
				v.x = j;
				v.y = i;
				vertexes.Add(v);
			}
		}
	}

	private MeshPlane(){
		vertexes = new ListX<Vertex>();
	}

	public MeshPlane(ListX<Vertex> v){
		vertexes = new ListX<Vertex>(v);
	}

	public ListX<Vertex> Vertexes{get{
			return vertexes;
	}}

	public ListX<Vertex> Edge {get{
			return vertexes;
		}}

	public override string ToString ()
	{
		string output = string.Empty;
		for(int i =0;i<30;i++){
			for(int j=0;j<30;j++){
				if(Get(j,i)==null){
					output += "-";
				}else if(Get(j,i).isFromOther){
					output += "+";
				}else if(Get(j,i).isEdge){
					output += "x";
				}else{
					output += "o";
				}
			}
			output += "\n";
		}
		output += "--MeshPlane--";
		return output;
	}

	public string ToEdgeString(){
		string output = string.Empty;
		for(int i =0;i<30;i++){
			for(int j=0;j<30;j++){
				if(Get(j,i)==null){
					output += " -- ";
				}else{
					output += " "+string.Format("{0:00}",vertexes.IndexOf(Get(j,i)))+" ";
				}
			}
			output += "\n";
		}
		output += "--MeshPlane--";
		return output;
	}

	public Vector2[] uv{get{
			Vector2[] newUV = new Vector2[vertexes.Count];
			vertexes.ForEach(v=>{
				// UVs assume a square grid: with 900 vertexes the divisor is 29, so index 29 maps
				// to 1 and index 0 to 0.
				float x = v.x / (Mathf.Sqrt(vertexes.Count)-1);
				float y = v.y / (Mathf.Sqrt(vertexes.Count)-1);
				newUV[vertexes.IndexOf(v)] = new Vector2(x,y);
			});
			return newUV;
		}}

	public int[] triangles{get{
			ListX<Vertex> temp = new ListX<Vertex>();
			Vertex head = vertexes.Head;

			// Walks quads row by row from the head; each quad whose head has right, down and
			// right-down neighbours emits triangles (right-down, down, head) and (head, right,
			// right-down). A missing neighbour jumps to the first vertex of the next row, and the
			// walk ends when head has no right or down neighbour and no next row exists.
			while(true){
				if(head.right == null && head.down==null && vertexes.Find(v=>v.y == head.y+1)==null){
					break;
				}
				if(head.right == null){
					int j=0;
					for(;Get(j,head.y+1)==null && j<=30;j++){

					}
					if(j>30){
						Debug.LogError("Irrigal Break. ( right is null )");
						break;
					}
					head = Get(j,head.y+1);
					continue;
				}
				if(head.down == null){
					head = head.right;
					continue;
				}
				if(head.right.down == null){
					int j=0;
					for(;Get(j,head.y+1)==null && j<=30;j++){
						
					}
					if(j>30){
						Debug.LogError("Irrigal Break. ( rightdown is null )");
						break;
					}
					head = Get(j,head.y+1);
					continue;
				}
				// Quads made only of vertexes borrowed from the other plane are skipped.
				if(head.isFromOther && head.down.isFromOther && head.right.isFromOther && head.right.down.isFromOther){
					head = head.right;
					continue;
				}
				head = head.right.down;
				temp.Add(head);
				head = head.left;
				temp.Add(head);
				head = head.up;
				temp.Add(head);
				temp.Add(head);
				head = head.right;
				temp.Add(head);
				head = head.down;
				temp.Add(head);
				// Stepping up from right-down leaves head on the old right neighbour, the next
				// quad's top-left corner.
				head = head.up;
			}

			return temp.Map(v=>vertexes.IndexOf(v)).ToArray();
	}}

	public Vector3[] vertexArray{get{
			return vertexes.Map (v=>v.position).ToArray ();
		}}

	public void Recalclate(){

		// Ownership is reset before copying, so the copies made next look up neighbours in this
		// plane rather than the one they came from.
		vertexes.ForEach(v=>v.plane=this);

		vertexes = vertexes.Map(v=>new Vertex(v));
		// Row-major order with a fixed row width of 30.
		vertexes.Sort ((v1, v2) => v1.x+v1.y*30 - (v2.x+v2.y*30));
	}

	public Vertex Get(int x,int y){
		Vertex result = null;
		result = vertexes.Find(s=>s.x == x && s.y == y);
		return result;
	}

	public System.Collections.IEnumerator Divide(ListX<Vertex>sepalator,System.Action<ListX<MeshPlane>> callback){
		ListX<MeshPlane> res = new ListX<MeshPlane>();

		// Vertexes reached from the head by right and down steps without crossing a separator
		// vertex form main; everything else is other.
		MeshPlane main = Cut (vertexes.Head,sepalator);
		// Yields between steps spread the split over several frames; the callback receives main
		// first, then other.
		yield return null;
		MeshPlane other = new MeshPlane(vertexes - main.vertexes);
		// Vertexes of other that touch main on any side are also added to main so the two meshes
		// meet.
		main.vertexes += other.vertexes.Filter (v => {
			Vertex[] vs = {v.right,v.left,v.down,v.up};
			for(int i = 0;i<vs.Length;i++){
				if(main.vertexes.Contains(vs[i])){
					return true;
				}
			} 
			return false;
		});
		yield return null;
		// Vertexes with at least two neighbours in the enlarged main are added again as copies
		// flagged isFromOther.
		ListX<Vertex> edge = other.vertexes.Filter(v=>{
			Vertex[] vs = {v.right,v.left,v.down,v.up};
			int on = 0;
			for(int i = 0;i<vs.Length;i++){
				if(main.vertexes.Contains(vs[i])){
					on++;
				}
			} 
			return on >= 2;
		});
		yield return null;
		main.vertexes += edge.Map (v => new Vertex (v) { isFromOther = true });
		yield return null;
		main.Recalclate ();

		yield return null;
		other.Recalclate ();
		yield return null;
		// Once both planes are rebuilt, other drops each vertex whose full 3×3 neighbourhood
		// exists in main.
		other.vertexes.RemoveAll(v=>{
			for(int i=0;i<3;i++){
				for(int j=0;j<3;j++){
					if(main.Get(v.x+i-1,v.y+j-1)==null){
						return false;
					}
				}
			}
			return true;
		});

		res.Add (main);
		res.Add (other);
		callback (res);
	}

	/// <summary>
	/// Same steps as the coroutine version, run in a single call.
	/// </summary>
	public ListX<MeshPlane> Divide(ListX<Vertex>sepalator){
		ListX<MeshPlane> result = new ListX<MeshPlane> ();
		
		MeshPlane main = Cut (vertexes.Head,sepalator);
		MeshPlane other = new MeshPlane(vertexes - main.vertexes);
		main.vertexes += other.vertexes.Filter (v => {
			Vertex[] vs = {v.right,v.left,v.down,v.up};
			for(int i = 0;i<vs.Length;i++){
			if(main.vertexes.Contains(vs[i])){
					return true;
				}
			} 
			return false;
		});
		ListX<Vertex> edge = other.vertexes.Filter (v => {
			Vertex[] vs = {v.right,v.left,v.down,v.up};
			int on = 0;
			for(int i = 0;i<vs.Length;i++){
				if(main.vertexes.Contains(vs[i])){
					on++;
				}
			} 
			return on >= 2;
		});
		main.vertexes += edge.Map (v => new Vertex (v) { isFromOther = true });

		main.Recalclate ();
		other.Recalclate ();
		other.vertexes.RemoveAll(v=>{
			for(int i=0;i<3;i++){
				for(int j=0;j<3;j++){
					if(main.Get(v.x+i-1,v.y+j-1)==null){
						return false;
					}
				}
			}
			return true;
			});
		
		result.Add (main);
		result.Add (other);

		return result;
	}

	private static MeshPlane Cut (Vertex vertex,ListX<Vertex> sepalator){

		MeshPlane newPlane = new MeshPlane ();
		Cut (vertex,sepalator,newPlane);
		return newPlane;
	}

	/// <summary>
	/// Recurses right and down only, so areas reachable just by left or up moves are not collected.
	/// </summary>
	private static void Cut(Vertex v,ListX<Vertex>sepalator, MeshPlane newPlane){
		if(((!sepalator.Contains(v)) && !newPlane.vertexes.Contains(v)) && v != null){
			newPlane.vertexes.Add(v);
			Cut(v.right,sepalator,newPlane);
			Cut(v.down,sepalator,newPlane);
		}
	}

	public static MeshPlane operator+(MeshPlane p1,MeshPlane p2){
		// Concatenates both vertex lists without Recalclate, so the vertexes keep pointing at
		// their old planes.
		return new MeshPlane (p1.vertexes + p2.vertexes);
	}
}
