// Stand-in for Photon PUN's Extensions: GetPhotonView on a GameObject.
using UnityEngine;

public static class Extensions
{
	public static PhotonView GetPhotonView (this GameObject go)
	{
		return go.GetComponent<PhotonView>();
	}
}
