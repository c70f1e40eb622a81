/*
 * Fills one row of a player list. Start hides the guild widgets and asks GuildAccount for the
 * account of playerId. When the account arrives, it is added to the shared allPlayers list and Set
 * runs. Set writes the name, level and rating, tints the row by team, reveals the guild line if
 * the player has a guild, and starts downloads for the profile and guild pictures. Clicked opens a
 * player dialog showing the row's current picture.
 */
using UnityEngine;
using System.Collections;

public class PlayerListComponent : MonoBehaviour {

    public MMORoom room;
    public string playerId;
    /// <summary>
    /// Shared with other rows. It must be assigned before Start, since each arriving account is
    /// appended to it.
    /// </summary>
    public ListX<GuildAccount.Account> allPlayers;
    private GuildAccount.Account info;

	// Use this for initialization
	void Start () {
        transform.FindChild("guild").gameObject.SetActive(false);
        transform.FindChild("g_pic").gameObject.SetActive(false);

        GuildAccount.Get(playerId, (i) =>
        {
            allPlayers.Add(i);
            info = i;
            Set();
        });
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    void Set()
    {

        Color color = Color.white;

        if (room.mode != "FREE")
        {
            // Outside FREE, blue team members get light blue and everyone else light red; in FREE
            // the row stays white.
            color = room.blueTeam.IsTeamMate(playerId) ? new Color(.5f, .5f, 1f) : new Color(1f, .5f, .5f);
        }

        if (info.sync == null)
        {
            Debug.LogError("[PlayerListComponent] "+info.name + " does not have SyncObject");
            gameObject.GetComponent<UILabel>().text = info.name + " [" + info.rating + "]";
        }
        else
        {
            try
            {
                gameObject.GetComponent<UILabel>().text = info.name
                    + " lv." + info.sync.level + " [" + info.rating + "]";
            }
            catch
            {
                Debug.LogWarning("[PlayerListComponent] destination label is already destroyed.");
                // If the label cannot be written, the row is left as it is, and the pictures,
                // guild line and colours are all skipped.
                return;
            }
        }

        if (info.profilePic != null)
        {
            StartCoroutine(loadProfileImage());
        }

        if (info.guild != null)
        {
            transform.FindChild("guild").gameObject.SetActive(true);
            transform.FindChild("g_pic").gameObject.SetActive(true);
            transform.FindChild("guild").gameObject.GetComponent<UILabel>().text = info.guildObj.name + " [" + info.guildObj.rating + "]";

            if (info.guildObj.profilePic != null)
            {
                StartCoroutine(loadGuildImage());
            }

        }



        
        gameObject.GetComponent<UIWidget>().color = color;
        transform.FindChild("guild").gameObject.GetComponent<UIWidget>().color = color;
    }

    public void Clicked()
    {
        var prefab = (GameObject)Instantiate(Resources.Load("player_dialog"));
        ScreenUtil.shakeUI(prefab, 0.3f);
        prefab.GetComponent<PlayerDialog>().info = info;
        // Passes whatever texture the pic widget holds right now, which is the downloaded picture
        // only if loadProfileImage has finished.
        prefab.GetComponent<PlayerDialog>().texSrc = transform.FindChild("pic").gameObject.GetComponent<UITexture>().mainTexture;
        
        ScreenUtil.autoAdjustUIWidgetDepth(prefab, 100);
    }


    IEnumerator loadProfileImage()
    {
        WWW www = new WWW(info.profilePic);
        yield return www;
        transform.FindChild("pic").gameObject.GetComponent<UITexture>().mainTexture = www.texture;
        yield break;
    }

    IEnumerator loadGuildImage()
    {
        WWW www = new WWW(info.guildObj.profilePic);
        yield return www;
        transform.FindChild("g_pic").gameObject.GetComponent<UITexture>().mainTexture = www.texture;
        yield break;
    }

}
