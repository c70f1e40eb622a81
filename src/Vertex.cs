/*
 * A grid point of a MeshPlane whose left, right, up and down neighbours are looked up by index in
 * the plane it points to, so they follow that plane's current contents.
 */
using UnityEngine;

public class Vertex
{
	public bool isFromOther;

	public MeshPlane plane;

	public Vector3 position;

	public int x;
	public int y;

	public Vertex(MeshPlane p){
		plane = p;
		isFromOther = false;
	}

	public Vertex(Vertex v){
		this.plane = v.plane;
		this.position = v.position;
		this.x = v.x;
		this.y = v.y;
		this.isFromOther = v.isFromOther;
	}

	public Vertex left{get{ return plane.Get (x-1,y);}}
	public Vertex right{get{ return plane.Get (x+1,y);}}
	public Vertex up{get{ return plane.Get (x,y-1);}}
	public Vertex down{get{ return plane.Get (x,y+1);}}

	/// <summary>
	/// True when any of the four neighbours is missing from the plane.
	/// </summary>
	public bool isEdge{
		get{
			Vertex[] vers = {right,left,down,up};
			bool on = false;
			for(int i=0;i<4;i++){
				on = on || (vers[i] == null);
			}
			return on;
		}
	}

	public override string ToString ()
	{
		return " ["+x+","+y+"] ";
	}
}
