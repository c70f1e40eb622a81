using UnityEngine;

/// <summary>
/// The Home scene, where the language choice and the item gacha come back to: it leads on to the
/// title (Opening). skipMode tells the title's opening movie (opmovie) whether to play; the movie
/// reads it once and puts it back to None.
/// </summary>
public class HomeManager : MonoBehaviour {

	public enum MovieSkipMode {
		None,
		SkipAndShowGatya
	}

	public static MovieSkipMode skipMode = MovieSkipMode.None;

	void Start() {
		Debug.Log("[HomeManager] skip mode : " + skipMode);
		Application.LoadLevel("Opening");
	}
}
