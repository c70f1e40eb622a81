using System.Linq;
using UnityEngine;
using Xunit;

// Job 18: the field's result groups the report's items, sends their coins to the guild API and goes back to the street.
public class OutdoorResultTests : OutdoorTest
{
	static string text(Transform item, string label)
	{
		return item.FindChild(label).GetComponent<UILabel>().text;
	}

	[Fact]
	public void OutdoorResult()
	{
		me("alice", "Alice");
		Assert.Equal(LanguageManager.LANG_JA, LanguageManager.nowLanguage);
		OutdoorReport report = new OutdoorReport();
		foreach (int id in new[] { 1, 2, 1 }) {
			ItemRecord item = servers.items.items.First(i => i.id == id);
			report.droppedItem.Add(new DroppedItemData { id = item.id, name = item.name, englishName = item.englishName, coinValue = item.coinValue });
		}
		report.killedTitans.Add(new MMOTitan { name = "巨人", englishName = "Titan", level = 3 });
		OutdoorResultManager.report = report;
		Engine.RegisterScene("Result", _ =>
			Object.Instantiate(((GameObject)Resources.Load("Scenes/Result")).transform.Find("scene").gameObject));
		string street = null;
		Engine.RegisterScene("Street", name => street = name);
		Application.LoadLevel("Result");
		Engine.Step();

		Assert.Equal(LanguageManager.getString(335) + " 40枚", GameObject.Find("UI Root").transform.FindChild("coin").GetComponent<UILabel>().text);
		Transform list = GameObject.Find("list").transform;
		Assert.Equal(new[] { "薬草 x2 20枚", "木の実 x1 20枚" }, new[] { "item_0", "item_1" }.Select(n => list.FindChild(n))
			.Select(i => text(i, "title") + " " + text(i, "num") + " " + text(i, "coin")).ToArray());
		Assert.True(waitFor(() => servers.guild.users["alice"].coins == 40));

		OutdoorResultManager result = GameObject.Find("OutdoorResultManager").GetComponent<OutdoorResultManager>();
		Engine.Run(1f);
		result.OnTitan();
		Engine.Step();
		Assert.Equal("x1", text(list.FindChild("item_0"), "num"));
		Assert.Null(list.FindChild("item_1"));
		Engine.Run(1f);
		result.OnGo();
		Assert.True(waitFor(() => street == "Street"));
	}
}
