// Stand-in for HUD Text's HUDRoot: the object under which the HUD labels are made.
using UnityEngine;

public class HUDRoot : MonoBehaviour
{
	public static GameObject go;

	void Awake () { go = gameObject; }

	void OnDestroy () { if (go == gameObject) go = null; }
}
