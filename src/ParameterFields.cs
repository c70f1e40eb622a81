using System;

/// <summary>
/// The eleven stats of a player, a character, a VMG, a blade or an item, in the order of the
/// string table (177 + index) and of ParameterManager's fields.
/// </summary>
public class ParameterFields
{
	public float walkSpeed;
	public float attackPoint;
	public float guardPoint;
	public float life;
	public float flySpeed;
	public float turnFlexibility;
	public float fuelEfficiency;
	public float anchorRange;
	public float attackRange;
	public float gasCapacity;
	public float bladeDurability;

	public ParameterFields ()
	{
	}

	public float[] toArray ()
	{
		return new float[]{walkSpeed, attackPoint, guardPoint, life, flySpeed, turnFlexibility,
			fuelEfficiency, anchorRange, attackRange, gasCapacity, bladeDurability};
	}

	public void Set (float[] p)
	{
		walkSpeed = p [0];
		attackPoint = p [1];
		guardPoint = p [2];
		life = p [3];
		flySpeed = p [4];
		turnFlexibility = p [5];
		fuelEfficiency = p [6];
		anchorRange = p [7];
		attackRange = p [8];
		gasCapacity = p [9];
		bladeDurability = p [10];
	}

	/// <summary>
	/// Reads what ToString writes: the values joined by ",".
	/// </summary>
	public void Set (string str)
	{
		Set (Array.ConvertAll (str.Split (",".ToCharArray ()), s => float.Parse (s)));
	}

	public override string ToString ()
	{
		return string.Join (",", toArray ());
	}

	/// <summary>
	/// The stats that are not zero, as (index, value).
	/// </summary>
	public ListX<Tuple<int, float>> toTupleList ()
	{
		ListX<Tuple<int, float>> list = new ListX<Tuple<int, float>> ();
		float[] values = toArray ();
		for (int i = 0; i < values.Length; i++) {
			if (values [i] != 0) {
				list.Add (new Tuple<int, float> (i, values [i]));
			}
		}
		return list;
	}

	public static ParameterFields operator + (ParameterFields a, ParameterFields b)
	{
		float[] x = a.toArray ();
		float[] y = b.toArray ();
		for (int i = 0; i < x.Length; i++) {
			x [i] += y [i];
		}
		ParameterFields sum = new ParameterFields ();
		sum.Set (x);
		return sum;
	}
}
