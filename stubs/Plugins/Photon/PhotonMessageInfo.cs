// Stand-in for Photon PUN's PhotonMessageInfo: when and through which view a message came.
public class PhotonMessageInfo
{
	public double timestamp;
	public PhotonView photonView;

	public PhotonMessageInfo (double timestamp, PhotonView view)
	{
		this.timestamp = timestamp;
		photonView = view;
	}
}
