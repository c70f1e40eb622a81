/*
 * Declares a DoAnimation hook; its one subclass leaves it empty.
 */
using UnityEngine;

public abstract class ItemGatyaAnimation {

	public abstract void DoAnimation ();
}

public class ItemGatyaAnimation1 : ItemGatyaAnimation {

	public override void DoAnimation ()
	{

	}
}
