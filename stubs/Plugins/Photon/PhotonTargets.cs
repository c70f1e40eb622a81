// Stand-in for Photon PUN's PhotonTargets: who receives an RPC.
public enum PhotonTargets
{
	All,
	Others,
	MasterClient
}
