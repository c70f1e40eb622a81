/*
 * Builds and fills a two-column parameter readout and drives the orbiting camera of the status
 * screen. StatusAnalyzer clones one prefab per parameter into a left column named p_l_i and a
 * right column named p_r_i. Its static setParams and setEmpty find those rows by name in any
 * container, writing localized labels on the left and integer values on the right, optionally with
 * a signed difference. StatusCameraManager turns mouse drags into a view angle and places the
 * camera on a circle of radius viewDistance around the static character transform. Each frame it
 * eases toward that point, sliding sideways while a StatusManager tray mode is active.
 */
using UnityEngine;
using System;

public class StatusAnalyzer : MonoBehaviour
{
	/// <summary>
	/// Prefab cloned twice per parameter, once for each column.
	/// </summary>
	public GameObject paramPrehab;

	// Use this for initialization
	void Start ()
	{
		Vector2 origin = new Vector2 (-0.44f, 0.07f);
		Vector2 right_offset = new Vector2 (-0.22f, 0.07f);
		
		for (int i = 0; i < PlayerParameters.PLAYER_PARAMS_LENGTH; i++) {
			var param = (GameObject)Instantiate (paramPrehab);
			// Rows step down by 0.05. For example, row 2 of the left column sits at y 0.07 - 0.1 =
			// -0.03, and the right column starts 0.22 further right.
			param.GetComponent<UIAnchor> ().relativeOffset = origin - Vector2.up * 0.05f * i;
			param.transform.parent = gameObject.transform;
			param.name = "p_l_" + i;
			
			var param2 = (GameObject)Instantiate (paramPrehab);
			param2.GetComponent<UIAnchor> ().relativeOffset = right_offset - Vector2.up * 0.05f * i;
			param2.transform.parent = gameObject.transform;
			param2.name = "p_r_" + i;
		}
		// The first fill shows the player's own parameters without differences.
		setParams (gameObject,
		           PlayerParameters.myParam (), false);
	}

	/// <summary>
	/// Moves the rows that Start created to a new origin, with the right column 0.16 to the right.
	/// </summary>
	public void setTexts (Vector2 origin)
	{
		Vector2 right_offset = origin + new Vector2 (0.16f, 0);
		for (int i = 0; i < PlayerParameters.PLAYER_PARAMS_LENGTH; i++) {
			Player.findObject (transform, "p_l_" + i).GetComponent<UIAnchor> ().relativeOffset = origin - Vector2.up * 0.05f * i;
			Player.findObject (transform, "p_r_" + i).GetComponent<UIAnchor> ().relativeOffset = right_offset - Vector2.up * 0.05f * i;
		}
	}

	// Update is called once per frame
	void Update ()
	{
	}

	public static void setParams (GameObject paramContainer, ParameterFields param1 = null, bool needsCompare = true, ParameterFields param2 = null)
	{
		// One localized label per row, indexed by the parameter position i.
		string[] str = { LanguageManager.getString (177),
			LanguageManager.getString (178),
			LanguageManager.getString (179),
			LanguageManager.getString (180),
			LanguageManager.getString (181),
			LanguageManager.getString (182),
			LanguageManager.getString (183),
			LanguageManager.getString (184),
			LanguageManager.getString (185),
			LanguageManager.getString (186),
			LanguageManager.getString (187)
		};
		
		var first = param1.toArray ();
		float[] second;
		// A null param2 throws on toArray. The catch substitutes the player's own parameters as
		// the comparison base.
		try {
			second = param2.toArray ();
		} catch (NullReferenceException) {
			param2 = PlayerParameters.myParam ();
			second = param2.toArray ();
		}

		for (int i = 0; i < PlayerParameters.PLAYER_PARAMS_LENGTH; i++) {
			Player.findObject (paramContainer.transform, "p_l_" + i).GetComponent<UILabel> ().text = str [i];
			var param = Player.findObject (paramContainer.transform, "p_r_" + i).GetComponent<UILabel> ();
			var val = "" + (int)first [i];
			// Values are truncated to int before subtracting. For example, 12.8 against 10.3 gives
			// 12 - 10 = 2 and shows 12(▲2) in a bluish colour. A drop shows ▼ with the absolute
			// value in a reddish colour, and no difference stays white.
			var diff = (int)first [i] - (int)second [i];
			param.color = Color.white;
			if (needsCompare && diff != 0) {
				val += diff > 0 ? ("(▲" + diff + ")") : ("(▼" + Mathf.Abs (diff) + ")");
				param.color = diff > 0 ? new Color (0.5f, 0.5f, 1) : new Color (1, 0.5f, 0.5f);
			}
			param.text = val;
		}
	}

	/// <summary>
	/// Blanks both columns but leaves the row objects in place.
	/// </summary>
	public static void setEmpty (GameObject paramContainer)
	{
		for (int i = 0; i < PlayerParameters.PLAYER_PARAMS_LENGTH; i++) {
			Player.findObject (paramContainer.transform, "p_l_" + i).GetComponent<UILabel> ().text = string.Empty;
			var param = Player.findObject (paramContainer.transform, "p_r_" + i).GetComponent<UILabel> ();
			param.text = string.Empty;
		}
	}
}




public class StatusCameraManager : MonoBehaviour
{
	/// <summary>
	/// Orbit radius, set by StatusManager from the character-to-camera distance. Below 0.01 Update
	/// returns at once, so the camera stays put until it is set.
	/// </summary>
	static public float viewDistance = 0;
	
	/// <summary>
	/// Horizontal drag gain: a drag across the full screen width adds 5 to the view angle in
	/// radians.
	/// </summary>
	Vector2 RIGHTFINGER_X_SPEED = new Vector2 (5f, 0f);
	Vector2 prevScreenPoint;
	Vector2 prev;
	bool isPress = false;
	public Vector2 viewRotation;
	Quaternion destRotation;
	/// <summary>
	/// Helper transform found by name. It is moved to the camera each frame and turned to the look
	/// point, and its rotation becomes the rotation target.
	/// </summary>
	Transform Dammy;
	
	public Transform[] positions;
	
	/// <summary>
	/// Sideways slide factor, clamped to 0..1 and changing by 0.7 per second, so a full slide takes
	/// about 1.4 s.
	/// </summary>
	float right_offset = 0;
	
	// Use this for initialization
	void Start ()
	{
		destRotation = positions [0].rotation;
		Dammy = GameObject.Find ("Dammy").transform;
		// Starting angle of about minus a quarter turn.
		viewRotation = new Vector2 (-1.57075f, 0);
	}
	
	
	
	// Update is called once per frame
	Vector3 prevPosition;
	Quaternion prevRotation;

	void Update ()
	{
		if (viewDistance < 0.01f) {
			return;
		}

		// A press records the start point and angle, and a release zeroes the point. A point with
		// magnitude under 0.01 means no drag is active.
		if (Input.GetMouseButtonDown (0)) {
			prevScreenPoint = Input.mousePosition;
			prev = viewRotation;
		}
		if (Input.GetMouseButtonUp (0)) {
			prevScreenPoint = Vector3.zero;
		}
		
		if (prevScreenPoint.magnitude > 0.01f) {
			var subVec = new Vector2 (((Vector2)Input.mousePosition).x - prevScreenPoint.x, 
			                          ((Vector2)Input.mousePosition).y - prevScreenPoint.y);
			// The angle is the press angle plus the total drag offset, not an accumulated delta.
			// Vertical drag is inverted and scaled by 2.3, but calcDestination reads only x.
			var vel = new Vector2 (((float)subVec.x / Screen.width) * RIGHTFINGER_X_SPEED.x,
			                       -((float)subVec.y / Screen.height) * 2.3f);
			viewRotation = prev + vel;
		}
		
		
		// -1 is StatusManager's no-tray mode: the slide retracts then and extends in any tray
		// mode.
		if (StatusManager.nowType == -1) {
			right_offset -= 0.7f * Time.deltaTime;
		} else {
			right_offset += 0.7f * Time.deltaTime;

		}
		
		right_offset = Mathf.Max (0, Mathf.Min (1, right_offset));
		
		Dammy.position = transform.position;
		Vector3 dest = Vector3.zero;
		dest = calcDestination ();

		Dammy.LookAt (
			Player.vecConvert (Player.vecConvert (StatusManager.character.position))
		              + Vector3.up * 0.7f
		              + right_offset * transform.right * 0.7f);
		destRotation = Dammy.rotation;

		
		// Covers 60% of the remaining distance each frame regardless of frame time, so 1 unit away
		// becomes 0.4, then 0.16. Rotation slerps at a rate scaled by frame time.
		prevPosition = (dest - prevPosition) * 0.6f + prevPosition;
		prevRotation = Quaternion.Slerp (prevRotation, destRotation, Time.deltaTime * 20);
		
		// The slide is added after smoothing. At full slide it shifts the camera 0.7 units along
		// its right axis, the same shift added to the look point.
		transform.position = prevPosition + right_offset * transform.right * 0.7f;
		transform.rotation = prevRotation;
	}

	Vector3 calcDestination ()
	{
		Vector3 dest;
		// Point on a circle from the angle's cosine and sine, scaled by viewDistance around the
		// character. It is raised to the height of the first configured position.
		Vector2 vec = new Vector2 (Mathf.Cos (viewRotation.x), Mathf.Sin (viewRotation.x));
		dest = Player.vecConvert (Player.vecConvert (StatusManager.character.position + (Player.vecConvert (vec)) * viewDistance)) + ((Vector3.up) * positions [0].position.y);
		return dest;
	}
}
