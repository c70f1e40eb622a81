using UnityEngine;

public static partial class ScreenUtil {

	/// <summary>
	/// The object named by a network id: an MMO object id in MMO mode, else a Photon view id.
	/// </summary>
	public static GameObject findWithNetworkId(string id){
		if (OnlineManager.isMMOMode) return MMONetwork.findByObjId(id);
		int viewId = int.Parse(id);
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(PhotonView))) {
			if (((PhotonView)o).viewID == viewId) return ((PhotonView)o).gameObject;
		}
		return null;
	}
}
