/// <summary>
/// The items a mission gives on clear: rolled for offline missions, listed for quests.
/// </summary>
public abstract class MissionReward
{
	public abstract ItemParameter.ItemList rewards { get; }
}
