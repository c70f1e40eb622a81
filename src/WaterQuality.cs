using UnityEngine;
using ExitGames.Client.Photon;

/// <summary>
/// Water FX quality.
/// </summary>
public enum WaterQuality
{
	/// <summary>
	/// Declared high to low, but Low is 0 and High is 2.
	/// </summary>
	High	= 2,
	Medium	= 1,
	Low		= 0,
}
