// Stand-in for iTween: Hash builds the argument table; FadeTo jumps the object's alpha to the end value at once.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public static Hashtable Hash (params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		// An odd trailing argument is dropped in this stub, unlike iTween, whose Hash logs an
		// error and returns null.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void FadeTo (GameObject target, Hashtable args)
	{
		if (target == null || !args.ContainsKey("alpha")) return;
		float alpha = System.Convert.ToSingle(args["alpha"]);
		bool children = !args.ContainsKey("includechildren") || (bool)args["includechildren"];
		Fade(target.transform, alpha, children);
	}

	static void Fade (Transform t, float alpha, bool children)
	{
		Renderer r = t.gameObject.renderer;
		if (r != null && r.material != null)
		{
			Color c = r.material.color;
			c.a = alpha;
			r.material.color = c;
		}
		if (!children) return;
		for (int i = 0; i < t.childCount; i++) Fade(t.GetChild(i), alpha, true);
	}
}
