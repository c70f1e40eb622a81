/*
 * Reports gameplay events to the guild server. Each public method copies a few fields of its
 * argument into a KSParser.PSObject and passes it to Send with an event tag. Send adds that tag,
 * serializes the object to JSON and posts it with authentication as the form field "activity", to
 * a path ending in the player's ID. Success and failure are only logged, and nothing is returned
 * to the caller.
 */
using System;
using System.Collections.Generic;
using GAuth;
using UnityEngine;

public class ActivityLog : MonoBehaviour
{
    private static Action<string> ack;
    private static Action<Client.HTTPError> acl;

	void Start ()
	{

	}
	
	void Update ()
	{
	
	}

    public static void MissionClear(Mission.MissionData m)
    {
        KSParser.PSObject p = new KSParser.PSObject();
        p.Add("missionId", m.Id);
        p.Add("isQuest", m.isQuest);

        Send("MissionClear", p);
    }

    public static void TitanKill(MMOTitan titan)
    {
        KSParser.PSObject p = new KSParser.PSObject();
        p.Add("level", titan.level);
        p.Add("prefabPath", titan.prefabPath);
        p.Add("score", titan.score);

        Send("TitanKill", p);
    }

    public static void ItemGet(DroppedItemData item)
    {
        KSParser.PSObject p = new KSParser.PSObject();
        p.Add("itemId", item.id);
        p.Add("itemName", item.name);

        Send("ItemGet", p);
    }

    public static void MissionEnd(OutdoorReport report)
    {
        KSParser.PSObject p = new KSParser.PSObject();

        p.Add("time", report.time);

        Send("MissionEnd", p);
    }

    public static void GameEnd(MMORoom room)
    {
        KSParser.PSObject p = new KSParser.PSObject();
        // The room is added as its own JSON text, so it arrives as a string value inside the outer
        // JSON.
        p.Add("room", KSParser.ParseObj(room).ToJsonString());

        Send("GameEnd", p);
    }

    private static void Send(string tag, KSParser.PSObject obj)
    {
        obj.Add("tag", tag);

        var json = obj.ToJsonString();
        Debug.Log("[ActivityLog:" + tag + "] sending..");
        GuildConnecter.client.PostWithAuth("/activityLog/" + GuildAccount.PlayerId, new Dictionary<string, string>() { {"activity", json} }, (string s) => {
            Debug.Log("[ActivityLog] send succeed.");
        }, (Client.HTTPError e) => {
            Debug.LogWarning("[ActivityLog] send error.\n" + e.body);
        });
    }
}
