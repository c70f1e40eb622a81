/*
 * Draws a minimap: the local player's marker moves every frame, while other users get cloned
 * markers placed once in Start, blue for guild members. Each placement picks a zoom from the
 * player's distance to (3000, 3000), swaps the field sprite, offsets the marker from the center
 * anchor and rewrites the bearing and distance label. The static list both holds the clones and
 * tells late lookups whether the map is still open; Dismiss destroys the clones and nulls it.
 */
using UnityEngine;
using System;
using System.Linq;

public class OIMap : OIComponent {
	
	Transform	center;
	Transform	player;
	Transform	field;

	static ListX<Tuple<MMONetwork.MMOUser, Transform>> characters;

	// Use this for initialization
	void Start () {
		player	= transform.FindChild("field").FindChild("player");
		center	= transform.FindChild("field").FindChild("center");
		field	= transform.FindChild("field");
		
		player.gameObject.SetActive(true);

		characters = new ListX<Tuple<MMONetwork.MMOUser, Transform>>();

		MMONetwork.GetAllUsersList(list => {
			list.Filter(s => s.id != GuildAccount.PlayerId).ForEach(l => {
				GuildAccount.Get(l.id, info => {
					// Account lookups can finish after Dismiss has nulled the list, and then no
					// marker is cloned.
					if (characters != null) {
						var kobito	= MonoBehaviour.Instantiate(player.gameObject) as GameObject;
						kobito.name	= l.id;
						kobito.GetComponent<UIWidget>().color = Color.white;
						if (GuildAccount.Me.guild != null && GuildAccount.Me.guildObj.users.Contains(l.id)) {
							kobito.GetComponent<UIWidget>().color = Color.blue;
						}
						
						SetPoint(l.position, kobito.transform, info.name);
						
						characters.Add(new Tuple<MMONetwork.MMOUser, Transform>(l, kobito.transform));
					}
				});
			});
		});
	}

	public override void Dismiss() {
		if (characters != null) {
			characters.ForEach(t => {
				UnityEngine.Object.Destroy(t.Item2.gameObject);
			});
		}
		characters = null;
	}
	
	// Update is called once per frame
	void Update () {
		SetPoint(Player.myPlayer.transform.position.ToVector2(), player, GuildAccount.Me.name);
	}


	void SetPoint(Vector2 position, Transform point, string name) {
		int i	= Type();

		var pos	= position - new Vector2(3000, 3000);

		float mag	= MAGNIFY_MAP[i];
		
		field.GetComponent<UISprite>().spriteName = "map_" + i;
		
		point.GetComponent<UIAnchor>().relativeOffset = center.GetComponent<UIAnchor>().relativeOffset + (pos) * mag;
		point.FindChild("Label").GetComponent<UILabel>().text = name;
		
		{
			// Adding pi when x is negative gives a full-circle angle; the next line turns it into
			// degrees clockwise from +y, so pos (0,1) gives 0 and (1,0) gives 90.
			var kakudo	= Mathf.Atan(pos.y / pos.x) + (pos.x < 0f ? Mathf.PI : 0f);
			var angle	= (360 - (kakudo / Mathf.PI * 180 - 90)) % 360;
			
			transform.FindChild("position").GetComponent<UILabel>().text = LanguageManager.getString(319) + angle.ToString("F1") + "° " + LanguageManager.getString(320) + ((pos.magnitude - 10000) / 884f).ToString("F1") + "km " + RegionNamesManager.RegionName;
		}
		
		// Markers whose scaled offset passes 0.45 are hidden, the same limit Type uses.
		point.gameObject.SetActive(!((pos.magnitude) * mag > 0.45f));
	}
	
	static float[] MAGNIFY_MAP	= { 0.000026f, 0.0000126f, 0.00000595f, 0.0000032f };
	int Type() {
		int i	= 0;
		var pos	= Player.myPlayer.transform.position.ToVector2() - new Vector2(3000, 3000);

		float mag	= MAGNIFY_MAP[i];

		// Moves to smaller scales until the player's scaled distance fits in 0.45, stopping at
		// index 3; a distance of 20000 gives 0.52 at index 0 and 0.252 at index 1, so map_1 is
		// used.
		while (pos.magnitude * mag > 0.45f && i < 3) {
			i++;

			mag	= MAGNIFY_MAP[i];
		}
		
		return i;
	}
}
