/// <summary>Defines which Transform properties are synchronized for a PhotonTransformView. Also used by PhotonTransformViewRotationControl and PhotonTransformViewPositionControl to define which values they control.</summary>
public enum OnSerializeTransform
{
	/// <summary>OnPhotonSerialize() will send (and receive) .position only.</summary>
	OnlyPosition = 0,
	
	/// <summary>OnPhotonSerialize() will send (and receive) .rotation only.</summary>
	OnlyRotation = 1,

	/// <summary>OnPhotonSerialize() will send (and receive) .localScale only.</summary>
	OnlyScale = 2,
	
	/// <summary>OnPhotonSerialize() will send (and receive) .position .rotation.</summary>
	PositionAndRotation = 3,

	/// <summary>OnPhotonSerialize() will send (and receive) .position .rotation and .localScale.</summary>
	All = 4
}
