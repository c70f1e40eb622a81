using UnityEngine;

/// <summary>
/// The opening movie on the title. It plays for its length (or not at all when HomeManager.skipMode
/// asks to skip it), then hides and hands the title over with OpeningManager.OnfinishOpening().
/// </summary>
public class opmovie : MonoBehaviour {

	public float length = 8f;

	float startedTime;
	bool isEnd;

	void Start() {
		startedTime = Time.time;
		if (HomeManager.skipMode != HomeManager.MovieSkipMode.None) {
			HomeManager.skipMode = HomeManager.MovieSkipMode.None;
			startedTime -= length;
		}
	}

	void Update() {
		if (isEnd || Time.time - startedTime < length) return;
		isEnd = true;
		gameObject.SetActive(false);
		OpeningManager.OnfinishOpening();
	}
}
