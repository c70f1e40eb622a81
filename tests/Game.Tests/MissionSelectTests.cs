using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Job 6: mission select in the street: the missions of mission_<n>_<lang> with their open and clear flags, the quests of getQuest;
// an offline mission goes to its story, an online quest checks stamina and goes to the online room.
public class MissionSelectTests : ServersTest
{
	static MissionChoice row(int missionId)
	{
		return UnityEngine.Object.FindObjectsOfType<MissionChoice>().First(c => c.MyMission.Data.Id == missionId);
	}

	// Taps the row, the mode in the select window and accept in the detail window.
	static void choose(int missionId, string mode)
	{
		row(missionId).OnClick();
		Engine.Step();
		GameObject.Find("SelectWindow").transform.Find("Two/" + mode).GetComponent<UIButton>().OnClick();
		Assert.True(waitFor(() => GameObject.Find("DetailWindow") != null));
		Engine.Step();
		GameObject.Find("DetailWindow").GetComponent<DetailWindow>().OnClickAccept();
	}

	static StreetManager missionSelect()
	{
		StreetManager street = StreetTests.street();
		StreetTests.enter(street, "Door_Mission");
		Assert.True(waitFor(() => UnityEngine.Object.FindObjectOfType<ScrollManager>() != null));
		MSManager.manager.questionPrehab = (GameObject)Resources.Load("SimpleDialog/Question");
		MSManager.manager.informPrehab = (GameObject)Resources.Load("SimpleDialog/Inform");
		return street;
	}

	[Fact]
	public void MissionSelect()
	{
		player("p6", "Armin");
		SecurePrefs.SetInt("CLEAR_FLAG_m_1", 100);
		string[] m2 = ((TextAsset)Resources.Load("mission_2_ja")).text.Split(',');
		servers.game.quests.Add(new QuestRecord { id = 101, stamina = 5, name = "Night Raid", stageNo = 3, rewardItems = "1:2", titanNum = 2,
			gameData = m2[17], story = m2[18], start = DateTime.Now.AddDays(-1), end = DateTime.Now.AddDays(1) });
		StreetTests.guildAccount(servers);
		Engine.RegisterScene("Story", _ => { });
		Engine.RegisterScene("OnlineRoom", _ => { });

		missionSelect();
		Assert.Equal(10, UnityEngine.Object.FindObjectsOfType<MissionChoice>().Length);
		Assert.Equal("南門の防衛", row(2).transform.Find("MissionName").GetComponent<UILabel>().text);
		Assert.True(row(1).transform.Find("clear").gameObject.activeSelf);
		Assert.False(row(2).transform.Find("clear").gameObject.activeSelf);
		Assert.Equal(1f, row(2).transform.Find("MissionName").GetComponent<UILabel>().alpha);
		Assert.Equal(0.3f, row(3).transform.Find("MissionName").GetComponent<UILabel>().alpha);
		choose(2, "Offline");
		Assert.True(waitFor(() => Application.loadedLevelName == "Story"));
		Assert.Equal(2, Mission.selectedData.Id);

		missionSelect();
		MSManager.manager.OnClickQuest();
		Assert.True(waitFor(() => UnityEngine.Object.FindObjectsOfType<MissionChoice>().Any(c => c.MyMission.Data.isQuest)));
		Assert.Equal("Night Raid", row(101).transform.Find("MissionName").GetComponent<UILabel>().text);
		servers.game.players["p6"].stamina_prev_num = 3;
		choose(101, "Online");
		SimpleDialog question = GameObject.Find("Question(Clone)").GetComponent<SimpleDialog>();
		question.okButton.OnClick();
		Assert.True(waitFor(() => GameObject.Find("Inform(Clone)") != null));
		Assert.Equal(LanguageManager.getString(37), GameObject.Find("Inform(Clone)").GetComponent<SimpleDialog>().message.text);
		GameObject.Find("Inform(Clone)").GetComponent<SimpleDialog>().okButton.OnClick();

		servers.game.players["p6"].stamina_prev_num = 20;
		GameObject.Find("DetailWindow").GetComponent<DetailWindow>().OnClickAccept();
		GameObject.Find("Question(Clone)").GetComponent<SimpleDialog>().okButton.OnClick();
		Assert.True(waitFor(() => Application.loadedLevelName == "OnlineRoom"));
		Assert.True(Mission.isOnlineMode);
		Assert.Equal(101, Mission.selectedData.Id);
	}
}
