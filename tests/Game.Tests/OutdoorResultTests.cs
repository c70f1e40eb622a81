using System.Linq;
using UnityEngine;
using Xunit;

// Job 18: a titan taken down on the field counts in the report and drops an item, which the player picks up; riding back
// inside the wall completes the field, and its result lists the items (their coins go to the guild API) and the titans;
// Go goes back to the street.
public class OutdoorResultTests : OutdoorTest
{
	[Fact]
	public void OutdoorResult()
	{
		string guildId = enterField();
		Assert.True(waitFor(() => EnemyManager.enemies != null && EnemyManager.enemies.Count > 0));
		BasicEnemy titan = EnemyManager.enemies[0];
		Vector2 fell = Player.vecConvert(titan.transform.position);
		titan.damageTo("marker_neck", 10, false, "Alice");
		Assert.Equal(titan.titanData.displayedName, OutdoorReport.Report.killedTitans.Single().displayedName);
		DroppedItem drop = null;
		Assert.True(waitFor(() => (drop = Object.FindObjectsOfType<DroppedItem>().FirstOrDefault(d => Vector2.Distance(Player.vecConvert(d.transform.position), fell) < 1)) != null, 5f));
		HorseScript.myHorse.transform.position = drop.transform.position;
		Assert.True(waitFor(() => OutdoorReport.Report.droppedItem.Count == 1, 5f));
		DroppedItemData item = OutdoorReport.Report.droppedItem[0];

		HorseScript.myHorse.transform.position = new Vector3(13000, 0, 3000);
		Assert.True(waitFor(() => GameObject.Find("Question(Clone)") != null, 5f));
		Assert.Equal(LanguageManager.getString(305), label("Question(Clone)/message"));
		input("click okButton");
		Assert.True(waitFor(() => Application.loadedLevelName == "Result"));
		Assert.False(OutdoorReport.isReportDataExisting);
		Assert.False(servers.mmo.users.ContainsKey(guildId));

		Engine.Step();
		Assert.Equal(LanguageManager.getString(335) + " " + item.coinValue + "枚", label("UI Root/coin"));
		Assert.Equal(item.name + " x1 " + item.coinValue + "枚", label("item_0/title") + " " + label("item_0/num") + " " + label("item_0/coin"));
		Assert.True(waitFor(() => servers.guild.users[guildId].coins == item.coinValue));
		Engine.Run(1f);
		input("click titan");
		Engine.Step();
		Assert.Equal(titan.titanData.displayedName + " x1", label("item_0/title") + " " + label("item_0/num"));
		Engine.Run(1f);
		input("click go");
		Assert.True(waitFor(() => Application.loadedLevelName == "Street"));
	}
}
