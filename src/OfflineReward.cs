/*
 * Builds a fixed reward table for a mission code and exposes it through the MissionReward rewards
 * property. GetRewardWithMissionCode is the only way to create one, since the constructor is
 * private. It fills the RewardItems table with item codes and Range bounds. Code 0, and any code
 * outside 1 to 9, leaves the table empty.
 */
using UnityEngine;

public class OfflineReward :MissionReward {

    ItemParameter.RewardItems items;

    /// <summary>
    /// Private so that callers go through GetRewardWithMissionCode; the table starts empty.
    /// </summary>
    private OfflineReward(){
        items = new ItemParameter.RewardItems ();
    }

    public override ItemParameter.ItemList rewards {
        // Nothing is stored here: GetReward is called again on every read of rewards.
        get {
            return items.GetReward();	
        }
    }

    public static OfflineReward GetRewardWithMissionCode(int code){
        OfflineReward reward = new OfflineReward ();

        // Higher codes raise or widen the ranges. For example, code 3 adds item 7 with Range(1, 5)
        // and item 8 with Range(1, 3). Item 9 is added only from code 6 upward, with float bounds.
        switch(code){
            case 0:
                break;
            case 1:
                reward.items.AddItem(7, new Range(1, 2));
                reward.items.AddItem(8, new Range(0, 1));
                break;
            case 2:
                reward.items.AddItem(7, new Range(1, 3));
                reward.items.AddItem(8, new Range(0, 2));
                break;
            case 3:
                reward.items.AddItem(7, new Range(1, 5));
                reward.items.AddItem(8, new Range(1, 3));
                break;
            case 4:
                reward.items.AddItem(7, new Range(2, 5));
                reward.items.AddItem(8, new Range(1, 3));
                break;
            case 5:
                reward.items.AddItem(7, new Range(2, 6));
                reward.items.AddItem(8, new Range(1, 3));
                break;
            case 6:
                reward.items.AddItem(7, new Range(3, 6));
                reward.items.AddItem(8, new Range(1, 3));
                reward.items.AddItem(9, new Range(0, 0.7f));
                break;
            case 7:
                reward.items.AddItem(7, new Range(3, 7));
                reward.items.AddItem(8, new Range(2, 4));
                reward.items.AddItem(9, new Range(0.3f, 1));
                break;
            case 8:
                reward.items.AddItem(7, new Range(3, 10));
                reward.items.AddItem(8, new Range(2, 5));
                reward.items.AddItem(9, new Range(0.8f, 1.7f));
                break;
            case 9:
                reward.items.AddItem(7, new Range(3, 12));
                reward.items.AddItem(8, new Range(2, 6));
                reward.items.AddItem(9, new Range(1, 2));
                break;
            default:
                break;
        }

        return reward;
    }
}
