/*
 * Builds player parameters from a slash-separated string and checks that the live parameter is the
 * per-slot sum of character, VMG, blade and item fields. It also checks how ItemList adds and
 * subtracts counts by index, and that mission 9's reward stays within its ranges. The constructor
 * saves a player under OBJECT_SERVER_PLAYER, so each test starts with one in the prefs.
 */
using System.Linq;
using Xunit;

// The player's parameters and items: stats summed from the equipment, item counts, rewards.
public class ParameterTests : EngineTest
{
	public ParameterTests()
	{
		SecurePrefs.SetString(FlagManager.OBJECT_SERVER_PLAYER, Server.toJson(new Server.Player("p1", "me")));
	}

	[Fact]
	public void PlayerParameters_AddUpCharacterVMGBladeAndItems()
	{
		// The form another player's parameters arrive in: id/name/level/chara/vmg/blade/items/item effects.
		var item = new ParameterFields();
		// Eleven values fill the item effect fields; their text form is what is appended to the
		// string below.
		item.Set(new float[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 });
		// Trace: "2,10,1,0" gives character id 2 at level 10, "1,0,2,0" VMG id 1 and "3,0,0,5"
		// blade id 3, as the asserts below check.
		var p = new PlayerParameters("p2/other/3/2,10,1,0/1,0,2,0/3,0,0,5/cap_red/" + item);
		var live = new LivePlayerParameter(p);
		live.initialize();

		var parts = new ParameterFields[] { p.character, p.vmg, p.blade, item };
		// Slot i of the expected array adds slot i of all four parts.
		float[] expected = Enumerable.Range(0, PlayerParameters.PLAYER_PARAMS_LENGTH).Select(i => parts.Sum(f => f.toArray()[i])).ToArray();
		Assert.Equal(expected, live.toArray());
		Assert.Equal(live.life, live.hp);
		// Character, VMG and blade each give at least one non-zero slot, so the sum check is not
		// passed by zeros alone.
		Assert.All(parts.Take(3), f => Assert.Contains(f.toArray(), v => v != 0));
		Assert.Equal(new[] { 2, 1, 3 }, new[] { p.character.id, p.vmg.id, p.blade.id });
		Assert.Equal(10, p.character.level);
		Assert.Equal(new[] { "cap_red" }, p.items.ToArray());
	}

	[Fact]
	public void ItemList_AddsAndSubtractsCountsById()
	{
		var owned = new ItemParameter.ItemList(new[] { 3, 1, 0, 2 });
		// Lists of different length add by index: [3,1,0,2] + [1,0,5] gives [4,1,5,2,0].
		var sum = owned + new ItemParameter.ItemList(new[] { 1, 0, 5 });
		Assert.Equal(new[] { 4, 1, 5, 2, 0 }, sum.list.Take(5).ToArray());

		var left = owned - new ItemParameter.ItemList(new[] { 1, 2 });
		// Subtraction may go negative (1 - 2 = -1 at index 1); removeMisusElement turns that -1
		// into 0.
		Assert.Equal(new[] { 2, -1, 0, 2 }, left.list.Take(4).ToArray());
		Assert.Equal(new[] { 2, 0, 0, 2 }, left.removeMisusElement().list.Take(4).ToArray());
		// The result is ITEM_NUM_MAX long whatever the operands' lengths.
		Assert.Equal(BasicParameter.ITEM_NUM_MAX, left.list.Length);
	}

	[Fact]
	public void RewardItems_GetRewardStaysWithinItsRangesAndKeepsItsRoll()
	{
		// A fixed seed makes the 300 draws repeat from run to run.
		UnityEngine.Random.InitState(7);
		// Mission 9 gives item 7 from 3 to 12, item 8 from 2 to 6 and item 9 from 1 to 2; the items shown are the items given.
		var seen = new System.Collections.Generic.HashSet<int>();
		for (int n = 0; n < 300; n++) {
			MissionReward reward = OfflineReward.GetRewardWithMissionCode(9);
			int[] got = reward.rewards.list;
			// Reading the list again must give the same counts: the roll is kept, not drawn again.
			Assert.Equal(got, reward.rewards.list);
			Assert.InRange(got[7], 3, 12);
			Assert.InRange(got[8], 2, 6);
			Assert.InRange(got[9], 1, 2);
			// The sum check shows no item other than 7, 8 and 9 is given.
			Assert.Equal(got[7] + got[8] + got[9], got.Sum());
			seen.Add(got[7]);
		}
		// Over 300 draws both ends of item 7's range must come up.
		Assert.Contains(3, seen);
		Assert.Contains(12, seen);
	}
}
