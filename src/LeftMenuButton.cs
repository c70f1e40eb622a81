/*
 * Drives one shop menu entry. Init finds the level bar, three level pips and quantity label, hides
 * them all and points button messages at this object. Init must run before setQuantity or
 * setLevel, because those methods use the objects it finds; they then show the parts that apply
 * and pick the background sprite.
 */
using UnityEngine;

public class LeftMenuButton : MonoBehaviour {

	GameObject bar;
	GameObject[] level;
	GameObject quantity;

	// Use this for initialization
	void Start () {

	}

	public LeftMenuButton Init () {
		
		GetComponent<UIButtonMessage>().target = gameObject;

		bar = Player.findObject (transform.gameObject.transform, "LevelBar");
		level = new GameObject[3];
		level [0] = Player.findObject (transform.gameObject.transform, "LevelItem1");
		level [1] = Player.findObject (transform.gameObject.transform, "LevelItem2");
		level [2] = Player.findObject (transform.gameObject.transform, "LevelItem3");

		quantity = Player.findObject (transform.gameObject.transform, "BladeAmount");

		bar.SetActive (false);
		level [0].SetActive (false);
		level [1].SetActive (false);
		level [2].SetActive (false);
		quantity.SetActive (false);

		return this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMenuLeft()
	{

		// The object's name must be a plain integer, or int.Parse throws.
		ShopManager.manager.OnLeftMenu(int.Parse(gameObject.name));
	}

	public void setQuantity(int quantity){
		
		this.quantity.SetActive (true);
		this.quantity.GetComponent<UILabel> ().text = "x"+quantity;

		if (quantity > 0) {

			gameObject.GetComponent<UISprite> ().spriteName = "shop_normal";

		} else {
			
			gameObject.GetComponent<UISprite> ().spriteName = "shop_none";

		}

	}

	public void setLevel(int level){

		// Example: level 2 shows the bar, uses "shop_normal" and lights pips 0 and 1. Level 3 uses
		// "shop_max" and lights all three. Zero or below returns with nothing shown.
		if (level > 0 && level != 3) {
			bar.SetActive (true);

			gameObject.GetComponent<UISprite> ().spriteName = "shop_normal";

		} else if(level == 3){
			bar.SetActive (true);
			
			gameObject.GetComponent<UISprite> ().spriteName = "shop_max";
			
		}else{
			return;
		}


		for (int i = 0; i < level; i++) {
			
			this.level [i].SetActive (true);

		}

	}

}
