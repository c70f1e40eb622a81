/*
 * Rotates the shop's selected model. While the left button is held, the drag offset from the press
 * point sets the rotation. After release, a spin started by spinModel decays to a stop. The spin
 * speed is static, so every instance shares it.
 */
using UnityEngine;

public class ModelManuplater : MonoBehaviour
{
	Vector2 prev;
	Quaternion prevRotation;
	bool isPress = false;
	
	public float spin;
	static float spinVelocity = 0;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{

		this.spin = spinVelocity;

		if (ShopManager.manager.selectedModel == null) {
			return;
		}

		Transform trans = ShopManager.manager.selectedModel.transform;
		
		if (Input.GetMouseButtonUp (0)) {
			
			isPress = false;
			
		}
		
		if (Input.GetMouseButtonDown (0)) {
			
			isPress = true;
			
			prev = Input.mousePosition;
			prevRotation = trans.rotation;
			
		}
		
		if (isPress) {
			
			// Dividing by screen width keeps the result the same at any resolution: a drag across
			// the full width turns the model 400 degrees.
			Vector2 delta = (new Vector2 (Input.mousePosition.x, Input.mousePosition.y) - prev) / Screen.width * 400f;
			
			trans.rotation = Quaternion.Euler (prevRotation.eulerAngles + new Vector3 (-delta.y, -delta.x, 0));

			spinVelocity = 0;

		} else {
			
			if(spinVelocity > 0.01f){
				
				trans.rotation = Quaternion.Euler (trans.rotation.eulerAngles + new Vector3 (0, -spinVelocity * Time.deltaTime, 0));
				// The spin starts at 800 and loses 800 per second, so it stops after about one
				// second.
				spinVelocity -= 800.0f * Time.deltaTime;
				
			}
			
		}

	}


	public static void spinModel(){

		spinVelocity = 800.0f;

	}

}
