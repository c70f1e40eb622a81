/*
 * Chat panel for the outdoor scene. Show creates the panel once, and Send routes text either to
 * room members or to nearby players. The static Receive methods display incoming lines, fetching
 * and caching the account of any battle sender not seen before.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OutdoorChat : MonoBehaviour {

    /// <summary>
    /// Account cache keyed by player id for battle messages; Start replaces it with an empty one
    /// each time a panel is created.
    /// </summary>
    public static Dictionary<string, GuildAccount.Account> accounts = new Dictionary<string, GuildAccount.Account>();
    public static OutdoorChat instance;
    System.Action dismissed;
	/// <summary>
	/// Does nothing while a panel exists; instance is set only when the new panel's Start runs. A
	/// depth of -1 leaves the prefab's widget depths as they are.
	/// </summary>
	public static void Show(Action Dismissed, int depth = -1)
	{
		if(instance == null)
		{
			GameObject g = (GameObject)Instantiate(Resources.Load("Outdoor/OutdoorChat"));
			ScreenUtil.moveUI(g, new Vector2(0, 0.2f), 0.4f, ScreenUtil.CURVEMODE_EASEOUT, false, 0, true);
			ScreenUtil.fadeUI(g, 0.4f, 0, 0, 1f, true);
            g.GetComponent<OutdoorChat>().dismissed = Dismissed;
            if(depth != -1)
            {
                ScreenUtil.autoAdjustUIWidgetDepth(g, depth);
            }
		}
	}

	public static void Dismiss()
	{
		if(instance != null)
		{
			GameObject g = instance.gameObject;
			ScreenUtil.moveUI(g, new Vector2(0, -0.2f), 0.4f, ScreenUtil.CURVEMODE_EASEIN, false, 0, false);
			SimpleTimer.setTimer(0.4f, () =>
			                     {
				Destroy (g);
			});
            // instance is cleared before the callback runs so the callback can open a new panel;
            // the old object is destroyed after the 0.4 s slide-out.
            OutdoorChat o = instance;
            instance = null;
            o.dismissed();
		}
	}

    void Start()
    {
        instance = this;
        accounts = new Dictionary<string, GuildAccount.Account>();
    }

    void Update()
    {

    }

    public void Send()
    {
        string message = transform.FindChild("back").FindChild("input").GetComponent<UIInput>().value;
        
        if (message == string.Empty || message == null)
        {
            return;
        }
        // Replaces each ASCII space with a full-width space before sending.
        message = message.Replace(" ", "　");
        // Inside a room the message goes to room members, otherwise to neighbours.
        if(MMONetwork.Room != null)
        {
            SendToBattle(message);
        }
        else
        {
            SendToNeighbor(message);
        }
        transform.FindChild("back").FindChild("input").GetComponent<UIInput>().value = string.Empty;
        Player.myPlayer.marker.ShowAntena();
    }

    public void Close()
    {
        Dismiss();
    }

    void SendToNeighbor(string message)
    {
        Player.myPlayer.mmoObject.RPC("ReceiveMessage", message);
        // The sender's own line is displayed locally as well as sent by RPC.
        ReceiveFromNeighbor(Player.myPlayer, message);
    }

    void SendToBattle(string message)
    {
        // Sends the text with a "[Message]:" prefix to each id produced by combining the server's
        // user ids with the room's members.
        MMONetwork.GetAllUsersList((list) => 
        {
			(list.Map(l => l.id) & MMONetwork.Room.AllMembers)
				.ForEach(userId => {
					MMONetwork.SendMessage(userId, "[Message]:" + message);
				});
		});
    }

    public static void ReceiveFromNeighbor(Player player, string sentence)
    {
        DisplayMessage(player.playerInfo,sentence, OutdoorMessageManager.MessageTag.Neighbor);
    }

    public static void ReceiveFromBattle(string playerId, string sentence)
    {
        if (accounts.ContainsKey(playerId))
        {
            DisplayMessage(accounts[playerId],sentence, OutdoorMessageManager.MessageTag.Battle);
        }
        else
        {
            // Messages that arrive while an account fetch is pending for the same id start another
            // fetch, and its result overwrites the cached entry.
            GuildAccount.Get(playerId, info => 
            {
                accounts[playerId] = info;
                DisplayMessage(info,sentence, OutdoorMessageManager.MessageTag.Battle);
            });
        }
    }

    private static void DisplayMessage(GuildAccount.Account data, string sentence, OutdoorMessageManager.MessageTag tag)
    {
        OutdoorMessageManager.Add(data.name, sentence, tag);
    }
}
