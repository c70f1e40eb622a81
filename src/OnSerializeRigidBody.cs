/// <summary>Defines which values are sent in OnPhotonSerializeView() for a PhotonRigidbodyView.</summary>
public enum OnSerializeRigidBody
{
	/// <summary>OnPhotonSerialize() will send (and receive) .velocity only.</summary>
	OnlyVelocity = 0,

	/// <summary>OnPhotonSerialize() will send (and receive) .angularVelocity only.</summary>
	OnlyAngularVelocity = 1,

	/// <summary>OnPhotonSerialize() will send (and receive) .velocity and .angularVelocity.</summary>
	All = 2
}
