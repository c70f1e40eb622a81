/*
 * Watches a titan each frame. Whenever a condition holds, the titan's nowState is listed in
 * fromIds (or fromIds contains Any), and nowState is not in fromIdsWithout, it runs a callback and
 * queues a target state.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class StateObserver : MonoBehaviour {

	public BasicEnemy titan;

	public delegate bool ObserveFunc();
	public delegate void OnFinishedDel();

	public static StateObserver Create(BasicEnemy basicEnemy) {
		StateObserver o = basicEnemy.gameObject.AddComponent<StateObserver> ();
		o.titan = basicEnemy;
		return o;
	}

	/// <summary>
	/// The coroutine never ends, so each observation runs for the component's lifetime.
	/// </summary>
	public void Observe(ObserveFunc f, OnFinishedDel del, StateIds[] fromIds, StateIds[] fromIdsWithout, StateIds toId = StateIds.Null) {
		StartCoroutine (ObserveCoroutine (f, del, fromIds, fromIdsWithout, toId));
	}
	
	private IEnumerator ObserveCoroutine(ObserveFunc f, OnFinishedDel del, StateIds[] fromIds, StateIds[] fromIdsWithout, StateIds toId) {
		while (true) {
			var ids = fromIds;
			var idsWithout = fromIdsWithout;
			// f is polled every frame, so a consuming function such as SceneTrigger's flag is
			// cleared even when the state check below fails.
			if (f ()) {
				if (ids.Contains (titan.nowState) || ids.Contains (StateIds.Any)) {
					if (!idsWithout.Contains (titan.nowState)) {
						if (del != null) {
							del.Invoke ();
						}
						if (toId != StateIds.Null) {
							titan.SetNextState (toId);
						}
					}
				}
			}
			yield return null;
		}

	}


}
