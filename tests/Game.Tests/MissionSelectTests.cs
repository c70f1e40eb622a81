using System.Linq;
using UnityEngine;
using Xunit;

// Mission select in the street: the missions of mission_<n>_<lang> with their open and clear flags, the quests of getQuest
// (the servers' starting quests); an offline mission goes to its story, an online quest checks stamina and goes to the online room.
public class MissionSelectTests : ServersTest
{
	static MissionChoice row(int missionId)
	{
		return UnityEngine.Object.FindObjectsOfType<MissionChoice>().First(c => c.MyMission.Data.Id == missionId);
	}

	// The street's mission door and its list.
	internal static void missionSelect()
	{
		StreetTests.enter(StreetTests.street(), "Door_Mission");
		Assert.True(waitFor(() => UnityEngine.Object.FindObjectOfType<ScrollManager>() != null));
	}

	// Taps the K-th row, the mode in the select window and accept in the detail window.
	internal static void choose(int k, string mode)
	{
		input("click MissionChoice(Clone)#" + k);
		Engine.Step();
		input("click " + mode);
		Assert.True(waitFor(() => GameObject.Find("DetailWindow") != null));
		Engine.Step();
		input("click accept");
	}

	static SimpleDialog dialog(string name)
	{
		Assert.True(waitFor(() => GameObject.Find(name + "(Clone)") != null));
		return GameObject.Find(name + "(Clone)").GetComponent<SimpleDialog>();
	}

	[Fact]
	public void MissionSelect()
	{
		player("p6", "Kaito");
		StreetTests.guildAccount(servers);
		missionSelect();
		Assert.Equal(10, UnityEngine.Object.FindObjectsOfType<MissionChoice>().Length);
		Assert.Equal("南門の防衛", row(2).transform.Find("MissionName").GetComponent<UILabel>().text);
		Assert.Equal(1f, row(1).transform.Find("MissionName").GetComponent<UILabel>().alpha);
		Assert.Equal(0.3f, row(2).transform.Find("MissionName").GetComponent<UILabel>().alpha);
		Assert.False(row(1).transform.Find("clear").gameObject.activeSelf);
		choose(2, "Offline");
		Assert.True(waitFor(() => Application.loadedLevelName == "Story"));
		Assert.Equal(1, Mission.selectedData.Id);

		Mission.selectedData.clear();
		missionSelect();
		Assert.True(row(1).transform.Find("clear").gameObject.activeSelf);
		Assert.Equal(1f, row(2).transform.Find("MissionName").GetComponent<UILabel>().alpha);
		input("click Quest");
		Assert.True(waitFor(() => UnityEngine.Object.FindObjectsOfType<MissionChoice>().Any(c => c.MyMission.Data.isQuest)));
		Assert.Equal(new[] { "Night Raid", "Gate Guard" }, UnityEngine.Object.FindObjectsOfType<MissionChoice>().Select(c => c.MyMission.Data.MissionName));
		servers.game.players["p6"].stamina_prev_num = 3;
		choose(1, "Online");
		dialog("Question");
		input("click Question(Clone)/okButton");
		Assert.Equal(LanguageManager.getString(37), dialog("Inform").message.text);
		input("click Inform(Clone)/okButton");

		servers.game.players["p6"].stamina_prev_num = 20;
		Engine.Step();
		input("click accept");
		dialog("Question");
		input("click Question(Clone)/okButton");
		Assert.True(waitFor(() => Application.loadedLevelName == "OnlineRoom"));
		Assert.True(Mission.isOnlineMode);
		Assert.Equal(101, Mission.selectedData.Id);
	}

	// With no quest open the servers answer nothing, and the quest tab says so and goes back to the missions.
	[Fact]
	public void QuestTab_WithNoQuests_SaysSo()
	{
		player("p6", "Kaito");
		StreetTests.guildAccount(servers);
		servers.game.quests.Clear();
		missionSelect();
		input("click Quest");
		Assert.Equal(LanguageManager.getString(34), dialog("Inform").message.text);
		input("click Inform(Clone)/okButton");
		Assert.True(waitFor(() => UnityEngine.Object.FindObjectsOfType<MissionChoice>().Length == 10));
	}

	// With the Photon cloud down, the quest tab still lists the quests, without their player counts.
	[Fact]
	public void QuestTab_WithTheCloudDown_ListsTheQuests()
	{
		player("p6", "Kaito");
		StreetTests.guildAccount(servers);
		servers.photon.Stop();
		missionSelect();
		input("click Quest");
		Assert.True(waitFor(() => UnityEngine.Object.FindObjectsOfType<MissionChoice>().Any(c => c.MyMission.Data.isQuest)));
	}
}
