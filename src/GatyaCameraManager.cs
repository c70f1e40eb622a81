using UnityEngine;

/// <summary>
/// The equipment gacha's camera in Street, on the main camera and enabled while the gacha is open.
/// changeCamera moves the camera to one of its shots (0 the street, 1 the gacha stage); startMovie
/// shows the drawn character, VMG or blade on the stage for the movie's length and then hands the
/// gacha back its result with takeDone.
/// </summary>
public class GatyaCameraManager : MonoBehaviour, GatyaMovieManager {

	public static GameObject BackGround;

	public GameObject backGround;
	public Transform[] shots;
	public Transform stage;
	public float movieTime = 4f;

	public GameObject CharaPrehab;
	public GameObject VMGPrehab;
	public GameObject bladePrehab;

	WeaponGatyaManager manager;
	GameObject content;
	int star;

	void Awake() {
		BackGround = backGround;
	}

	public void SetManager(WeaponGatyaManager manager) {
		this.manager = manager;
	}

	public void initCamera() {
		Destroy(content);
		BackGround.SetActive(false);
		changeCamera(0);
	}

	public void changeCamera(int no) {
		transform.position = shots[no].position;
		transform.rotation = shots[no].rotation;
		BackGround.SetActive(no != 0);
	}

	public void setStar(int star) {
		this.star = star;
		Debug.Log("[GatyaCameraManager] " + star + " stars");
	}

	/// <summary>
	/// Each draw sets one of the three prefabs; it is taken and the three are cleared for the next.
	/// </summary>
	public void startMovie() {
		GameObject prehab = CharaPrehab ?? VMGPrehab ?? bladePrehab;
		CharaPrehab = VMGPrehab = bladePrehab = null;
		content = (GameObject)Instantiate(prehab, stage.position, stage.rotation);
		Debug.Log("[GatyaCameraManager] movie of " + prehab.name);
		SimpleTimer.setTimer(movieTime, manager.takeDone);
	}
}
