/// <summary>Available logging levels for PhotonNetwork.logLevel. Control how verbose PUN is.</summary>
public enum PhotonLogLevel
{
	/// <summary>
	/// Values rise with verbosity, from ErrorsOnly at 0 to Full at 2.
	/// </summary>
	ErrorsOnly,
	Informational,
	Full
}
