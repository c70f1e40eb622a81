/*
 * Builds Photon room properties from a mission. The custom properties hold only the mission id,
 * and are used both to create a room and to filter random joins.
 */
using System.Collections;
using UnityEngine;

public class RoomProperty {
	private Mission.MissionData missionData;

	public RoomProperty(Mission.MissionData md) {
		missionData = md;
	}

	public ExitGames.Client.Photon.Hashtable CustomRoomProperties {
		get {		
		ExitGames.Client.Photon.Hashtable myCustomRoomProperties = new ExitGames.Client.Photon.Hashtable();
	
		myCustomRoomProperties.Add("missionId", missionData.Id);		

		return myCustomRoomProperties;
		}	
	}


	public string[] PropsToListInLobby
	{
		get
		{
			return new string[] {"missionid", "isWaiting", "missionId"};
		}
	}
}
