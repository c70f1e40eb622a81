/*
 * Cell holds the four corner Vertexes of one grid square, and its nested Vertex type compares
 * equal by integer grid index alone. Because of that, cells built from separate Vertex objects can
 * still be matched corner by corner, which GetSharedVertexes and GetSharedSide rely on.
 */
using UnityEngine;

public class Cell
{
	public Vertex leftup;
	public Vertex rightup;
	public Vertex leftdown;
	public Vertex rightdown;

	public class Vertex
	{
		public Vector3 position;

		//index
		public int x;
		public int y;

		public Vertex (Vector3 position,int x,int y)
		{
			this.position = position;
			this.x = x;
			this.y = y;
		}

		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}

		public override bool Equals (object obj)
		{
			// Position is ignored: two vertexes with the same x and y index are equal even if
			// their positions differ.
			if (obj is Vertex) {
				return (this.x == ((Vertex)obj).x && this.y == ((Vertex)obj).y);
			} else {
				return false;
			}
		}

		public override string ToString ()
		{
			return x + "," + y;
		}
	}

	public Cell(Vertex leftup,Vertex rightup,Vertex leftdown,Vertex rightdown){
		this.leftup = leftup;
		this.rightup = rightup;
		this.leftdown = leftdown;
		this.rightdown = rightdown;
	}

	public override string ToString ()
	{
		return this.leftup.position + "   " + this.rightup.position + "\n" + this.leftdown.position + "   " + this.rightdown.position;
	}

	public ListX<Vertex> Vertexes{
		get{
			return new ListX<Vertex> (new Vertex[]{leftup,rightup,leftdown,rightdown});
		}
	}

	public VectorSet Diagonal{
		get{
			return new VectorSet ((rightdown.position - leftup.position), leftup.position);
		}
	}


	public override int GetHashCode ()
	{
		return base.GetHashCode ();
	}

	public override bool Equals (object obj)
	{
		if (obj is Cell) {
			// Cells are equal when their left-up corners share a grid index; the other three
			// corners are not compared.
			return this.leftup.Equals (((Cell)obj).leftup);
		} else {
			return false;
		}
	}

	public VectorSet GetSharedSide(Cell cell){
		ListX<Vertex> shared = GetSharedVertexes (cell);
		// Only a pair of shared corners forms a side, so cells touching at one corner give null.
		if (shared.Count != 2)
			return null;
		return new VectorSet (shared [1].position - shared [0].position, shared [0].position);
	}

	public ListX<Vertex> GetSharedVertexes(Cell cell){
		return Vertexes.Filter (v=>cell.Vertexes.Find(v2=>v2.Equals(v))!=null);
	}
}
