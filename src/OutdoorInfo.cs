/*
 * Tabbed outdoor menu kept as one static instance: Show instantiates the prefab only when none
 * exists, and Start gathers the panel and button children and opens the top tab. Each Show* method
 * sets the current menu name, with item and titan tabs first filling their list from the outdoor
 * report; Reflesh then activates the panel of that name, dismisses the rest, moves the mark onto
 * button btn_ plus the name and calls the panel's Show.
 */
using UnityEngine;
using System;

public class OutdoorInfo : MonoBehaviour {


	public static	OutdoorInfo							instance;
	
	Action												callback;

	public ListX<GameObject>							panels;
	public ListX<GameObject>							btns;

	string nowMenu;

	// Use this for initialization
	void Start () {
		panels		= gameObject.transform.FindChild("panels").gameObject.getChildren();
		btns		= gameObject.transform.FindChild("btns").gameObject.getChildren();

		gameObject.shakeUI(0.5f, 0f, 1f, 1f);

		ShowTop();
	}

	// Update is called once per frame
	void Update () {
				
	}

	public static void Show(Action onClosed) {
		if (instance != null) return;

		instance = (Instantiate(Resources.Load("Outdoor/OutdoorInfo")) as GameObject).GetComponent<OutdoorInfo>();

		instance.callback = onClosed;
	}

	public static void Dismiss(bool DoNotCallback = false) {
		if (instance == null) return;

		// Instance is cleared at once, so Show can build a new menu while this one plays its 0.7 s
		// close animation before the timer destroys it.
		if (!DoNotCallback)
			instance.callback();
		var temp_instance = instance;
		instance = null;

		temp_instance.gameObject.shakeUI(0.7f, 1f, 0f, 1f);
		SimpleTimer.setTimer(0.7f, () => {
			Destroy(temp_instance.gameObject);
		});

		temp_instance.panels.ForEach(g => {
			if (g.GetComponent<OIComponent>() != null) 
				g.GetComponent<OIComponent>().Dismiss ();
		});
	}

	public void OnClose() {
		Dismiss(false);
	}

	public void ShowTop() {
		nowMenu = "top";

		Reflesh();
	}

	public void ShowItem() {
		nowMenu = "item";

		// Items are grouped by name with a count, so three of one item become one entry with count
		// 3.
		GetPanel().GetComponent<OIList>().list = OutdoorReport.Report.droppedItem.UniqueWithCount<string>(g => g.name).Map<OIItemData>(m => {
			return new OIItemData(m.Item1.name, m.Item2);
		});

		Reflesh();
	}

	public void ShowTitan() {
		nowMenu = "titan";

		GetPanel().GetComponent<OIList>().list = OutdoorReport.Report.killedTitans.UniqueWithCount<string>(g => g.displayedName).Map<OIItemData>(m => {
			return new OIItemData(m.Item1.displayedName, m.Item2);
		});

		Reflesh();
	}

	public void ShowMap() {
		nowMenu = "map";

		Reflesh();
	}

	public void ShowGame() {
		nowMenu = "game";

		Reflesh();
	}

	public void ShowSetting() {
		nowMenu = "setting";

		Reflesh();
	}

	public void ShowQuit() {
		nowMenu = "quit";
		
		Reflesh();
	}
	
	void Reflesh() {
		panels.ForEach(g => {
			if (g.name == nowMenu)
				g.SetActive(true);
			else {
				g.SetActive(false);
				// A panel without an OIComponent throws here, and the empty catch lets the loop go
				// on.
				try {
					GetPanel(g.name).GetComponent<OIComponent>().Dismiss();
				} catch {}
			}
		});
		
		var selected		= btns.Find(g => g.name == "btn_" + nowMenu);
		
		var markInstance	= transform.FindChild("btns").FindChild("mark");
		
		markInstance	.gameObject.GetComponent<UIAnchor>()	.container	= selected;
		markInstance	.gameObject.GetComponent<UIStretch>().container	= selected;

		if (GetPanel() != null) {
			if (GetPanel().GetComponent<OIComponent>() != null)
				GetPanel().GetComponent<OIComponent>().Show();
			else
				Debug.LogWarning("[OutdoorInfo] " + nowMenu + " does not have OIComponent.");
		} else
			Debug.LogWarning("[OutdoorInfo] " + nowMenu + " does not exist.");
	}
	
	/// <summary>
	/// With no argument it returns the current menu's panel, or null when no panel has that name.
	/// </summary>
	GameObject GetPanel(string panelName = null) {
		if (panelName == null)
			panelName = nowMenu;
		
		return panels.Find(g => g.name == panelName);
	}
}
