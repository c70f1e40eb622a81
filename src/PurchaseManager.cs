/*
 * Opens the gold purchase window on click by passing the assigned prefab to PurchaseWindow.Show.
 */
using UnityEngine;

public class PurchaseManager : MonoBehaviour {

	public GameObject PurchaseWindowPrehab;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void OnClickShow()
	{
		PurchaseWindow.Show(PurchaseWindowPrehab);
	}
}
