/*
 * Shows ready status for four player slots; each slot pairs a label in Labels with a background in
 * Backgrounds at the same index. CreateAndShow instantiates the prefab, blanks all four slots and
 * fades it in. SetPreparing, SetReady and SetNone then switch one slot between not ready, ready
 * and empty.
 */
using System;
using UnityEngine;
using Connecter;


public class ShortStatus : MonoBehaviour {
	public static Color RED = new Color(255,0,0);
	public static Color GREEN = new Color(0, 255, 255);
	public static Color YELLOW= new Color(255,255,130);
	public GameObject[] Labels;
	public GameObject[] Backgrounds;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// クラスメソッド　作って出す
	/// </summary>
	/// <returns>The and show.</returns>
	/// <param name="ssPrehab">Ss prehab.</param>
	public static GameObject CreateAndShow(GameObject ssPrehab)
	{
		var SS = (GameObject)Instantiate (ssPrehab);
		// Indices 0 to 3 are cleared, so both arrays need at least four entries.
		SS.GetComponent<ShortStatus>().SetNone(0);
		SS.GetComponent<ShortStatus>().SetNone(1);
		SS.GetComponent<ShortStatus>().SetNone(2);
		SS.GetComponent<ShortStatus>().SetNone(3);
		ScreenUtil.fadeUI(SS, 0.3f, 0f, 0f, 1f);
		return SS;
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void SetLabel(int no, Color color, String text)
	{
		Labels [no].GetComponent<UILabel>().color = color;
		Labels [no].GetComponent<UILabel> ().text = text;
	}
	

	/// <summary>
	/// Both set states make the background fully visible again after SetNone hid it.
	/// </summary>
	public void SetPreparing(int no)
	{
		SetLabel (no, RED, LanguageManager.getString(LanguageManager.StringTableIndex.COLUMN_NOT_READY));
		Backgrounds [no].GetComponent<UISprite> ().spriteName = "online_room_off";
		Backgrounds [no].GetComponent<UIWidget> ().alpha = 1f;
	}
	
	public void SetReady(int no)
	{
		SetLabel (no, GREEN, LanguageManager.getString(LanguageManager.StringTableIndex.COLUMN_READY));
		Backgrounds [no].GetComponent<UISprite> ().spriteName = "online_room_on";
		Backgrounds [no].GetComponent<UIWidget> ().alpha = 1f;
	}
	
	public void SetNone(int no)
	{
		SetLabel (no, YELLOW, String.Empty);
		// An empty slot keeps its label object but hides its background completely.
		Backgrounds [no].GetComponent<UIWidget> ().alpha = 0f;
	}

	public void Destroy()
	{
		// Destroys the whole GameObject, not just this component.
		Destroy (gameObject);
	}
}
