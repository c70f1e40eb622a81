/// <summary>Options to synchronize the observed component of a PhotonView.</summary>
public enum ViewSynchronization
{
	/// <summary>PhotonView's ObservedComponent things only.</summary>
	Off,

	/// <summary>PhotonView's ObservedComponent things and regular updates on owner's change only.</summary>
	ReliableDeltaCompressed,

	/// <summary>PhotonView's ObservedComponent things and unreliable updates on owner's changes. Used rarely.</summary>
	Unreliable,

	/// <summary>Call OnPhotonSerializeView on owner change and after each PhotonNetwork.sendRate. Ideal for temporary objects.</summary>
	UnreliableOnChange,
}
