using UnityEngine;

public class itemComponent : MonoBehaviour {

 	public itemDialog parent = null;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void onClickItem()
	{
		// The slot index comes from the object name "i_item_<n>" that itemDialog.Set assigns.
		parent.onClickItem (int.Parse (gameObject.name.Replace ("i_item_", string.Empty)));
	}

}
