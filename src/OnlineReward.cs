/*
 * Wraps a caller-supplied item array as a MissionReward, building a new ItemList around it on each
 * read of rewards.
 */
using UnityEngine;
public class OnlineReward :MissionReward {

    ItemParameter.AbstractItem[] items;

    public OnlineReward(ItemParameter.AbstractItem[] items){
        this.items = items;
    }

    public override ItemParameter.ItemList rewards {
        get {
            return new ItemParameter.ItemList(items);
        }
    }
}
