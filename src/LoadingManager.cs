/*
 * Shows and hides loading overlays built from two prefabs held in static fields, and fills their
 * label with a tip fetched from the server. ShowLoading creates the overlays once and refreshes
 * the tip, and HideLoading destroys them. While a component instance is enabled, it raises the
 * game's time scale and restores the previous value when disabled.
 */
using UnityEngine;

using GAuth;

public class LoadingManager : MonoBehaviour {

	private static ListX<string> sentences;
	private static GameObject prefab2D, prefab3D;

	public static void ShowLoading()
	{
        ThreadUtil.Initialize ();
		if (prefab2D == null)
		{
			prefab2D = (GameObject)(Instantiate(Resources.Load ("WebLoading/prefab2D")));
			prefab3D = (GameObject)(Instantiate(Resources.Load ("WebLoading/prefab3D")));

			SimpleTimer.setTimer (0.01f, delegate () {
				prefab2D.transform.FindChild("Mark").gameObject.SetActive (true);
			});
		}

		ChangeTipsStatement ();

	}

	public static void ChangeTipsStatement()
	{
		if (prefab2D != null)
		{
			if (sentences == null)
			{
				GuildConnecter.client.Get ("/tips", null, 
				                           delegate (string s) {
					Debug.Log ("[Tips] get:" + s.ToString());
					// Tips are cached in the static list, so later calls reuse them without
					// another request.
					sentences = KSParser.Parse (s).ToPrimeArray<string>();
					SetText ();
				},
				                           delegate (Client.HTTPError e) {
					Debug.LogError ("[Tips] error:" + e.body);
				}
				);		
			}
			else
			{
				SetText ();
			}
		}
	}

	public static void HideLoading()
	{
		if (prefab2D != null)
		{
			Destroy (prefab2D);
			Destroy (prefab3D);
		}
	}

	private static void SetText()
	{
		if (prefab2D != null)
		{
			// Only Japanese shows a random tip, and other languages get fixed text.
			if (LanguageManager.nowLanguage == LanguageManager.LANG_JA)
			{
				prefab2D.transform.FindChild ("Label").GetComponent<UILabel> ().text = sentences.Random;
			}
			else
			{
				prefab2D.transform.FindChild ("Label").GetComponent<UILabel> ().text = "Now Loading..";
			}
		}
	}

	private float savedTimeScale = 1f;

	private void OnEnable ()
	{
		savedTimeScale = Time.timeScale;
		Time.timeScale = 100;
	}

	private void OnDisable ()
	{
		Time.timeScale = savedTimeScale;
	}

	private void Start ()
	{
		ShowLoading ();
    }
}
